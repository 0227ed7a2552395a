/*
 * Start-screen photo button that plays its child particle effect and a click sound, then reports
 * itself through onPhotoClick.
 */
using UnityEngine;
using System;
using TabTale;

public class CSStartItem : CCButton
{
    [SerializeField]
    CoverPhotoID m_PhotoID;
    public System.Action<CSStartItem> onPhotoClick = t => { };
    [Inject]
    public SoundManager soundManager { get; set; }

    protected override void OnButtonClick()
    {
        base.OnButtonClick();
        // Throws if no child or self object has a ParticleSystem.
        GetComponentInChildren<ParticleSystem>().Play();
        soundManager.PlaySound(CustomSoundMapping.Map.CommonButtonClick, SoundLayer.Main, false);
        onPhotoClick(this);
    }

    public CoverPhotoID PhotoID
    {
        get
        {
            return m_PhotoID;
        }
    }
}
