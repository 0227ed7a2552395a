/*
 * Switches the cover screen between a selected cover image and the normal background, and swaps
 * the cover sprite and the textured backdrop. It reacts to two injected signals. A bool from
 * CSCoverShowSingal chooses which of the two views is visible. A CoverPhotoID from
 * CSStartSelectedSingal picks the matching sprite and background texture.
 */
using UnityEngine;
using TabTale;
using UnityEngine.UI;


public class CSCoverControl : GameView
{
    [SerializeField]
    Sprite[] m_PhotoCoverArray;

    [SerializeField]
    Texture[] m_PhotoBG;

    [Inject]
    public CSCoverShowSingal m_CoverShowSingal { get; set; }
    [Inject]
    public CSStartSelectedSingal m_SelectedSingal { get; set; }

    [SerializeField]
    GameObject m_Nomal_Bg;

    [SerializeField]
    Image m_SelectedCover;

    [SerializeField]
    MeshRenderer photo_bg;

    /// <summary>
    /// Both handlers are attached here and detached in RemoveListeners. The two methods must stay
    /// paired, or a destroyed view would still receive signals.
    /// </summary>
    protected override void AddListeners()
    {
        base.AddListeners();
        m_CoverShowSingal.AddListener(SetCoverEnable);
        m_SelectedSingal.AddListener(SetPhotoCover);
    }

    protected override void RemoveListeners()
    {
        base.RemoveListeners();
        m_CoverShowSingal.RemoveListener(SetCoverEnable);
        m_SelectedSingal.RemoveListener(SetPhotoCover);

    }

    protected override void Start()
    {
        base.Start();
    }
    /// <summary>
    /// The cover image and the normal background are always set to opposite states. If no cover
    /// image is assigned, only the background is toggled.
    /// </summary>
    public void SetCoverEnable(bool enable)
    {
        if (m_SelectedCover != null)
        {
            m_SelectedCover.gameObject.SetActive(enable);
        }
        m_Nomal_Bg.SetActive(!enable);
    }
    private void SetPhotoCover(CoverPhotoID ID)
    {

        // Covers 01 to 03 map to indices 0 to 2 in both arrays, so both arrays must keep the same
        // order. Other IDs leave the current cover unchanged; an unassigned cover image is skipped.
        switch (ID)
        {
            case CoverPhotoID.CS_Cover_01:
                if (m_SelectedCover != null)
                {
                    m_SelectedCover.sprite = m_PhotoCoverArray[0];
                }
                // Assigning through .material gives this renderer its own material instance, so
                // the texture change does not reach other renderers that share the original
                // material.
                photo_bg.material.mainTexture = m_PhotoBG[0];
                break;
            case CoverPhotoID.CS_Cover_02:
                if (m_SelectedCover != null)
                {
                    m_SelectedCover.sprite = m_PhotoCoverArray[1];
                }
                photo_bg.material.mainTexture = m_PhotoBG[1];

                break;
            case CoverPhotoID.CS_Cover_03:
                if (m_SelectedCover != null)
                {
                    m_SelectedCover.sprite = m_PhotoCoverArray[2];
                }
                photo_bg.material.mainTexture = m_PhotoBG[2];

                break;
            default:
                break;
        }

    }
}
