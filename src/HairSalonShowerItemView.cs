/*
 * Drives a shower tool: pressing hides the tool's icon and shows TargetGameObject, which follows
 * the pointer while dragged. On each drag frame, CheckFoamOpen fades out opaque foams near
 * Trigger, and CheckRebound runs the rebound particles while Trigger is over center. When every
 * foam animation gathered at registration has been faded, the tool resets, locks itself and
 * dispatches the water and completion signals.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;


public class HairSalonShowerItemView : GameView, IDragHandler, IPointerDownHandler, IPointerUpHandler
{        
    [Inject]
    public SoundManager soundManager { get; set; }

    // Hook Items
    public GameObject TargetGameObject = null;
    public GameObject Trigger = null;

    public GameObject FoamParent = null;           
    public ParticleSystem rebound;
    public GameObject center;

    Vector3 initPosition;
    Camera UICamera;

    /// <summary>
    /// Collected once at registration; count is compared with this length to detect completion.
    /// </summary>
    Animation[] foamsAnim;
    int count;

    bool isCanDrag = true;

    protected override void OnRegister()
    {
        base.OnRegister();

        initPosition = TargetGameObject.transform.localPosition;

        UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();       

        foamsAnim = FoamParent.GetComponentsInChildren<Animation>();
    }

    protected override void OnUnRegister()
    {
        UICamera = null;

        base.OnUnRegister();
    }

    #region Button Interface
    public void OnPointerDown(PointerEventData eventData)
    {
        if (isCanDrag)
        {
            TallenorSignals.SalonPlayIdleAniSignal.Dispatch(false);
            GetComponent<Image>().enabled = false;
            TargetGameObject.SetActive(true);
            // With the Music layer muted, the first AudioSource under the shown object is muted as
            // well.
            if(soundManager.IsLayerMuted(SoundLayer.Music))
            {
                if(TargetGameObject.GetComponentInChildren<AudioSource>() != null)
                {
                    TargetGameObject.GetComponentInChildren<AudioSource>().mute = true;
                }

            }
            
            soundManager.PlaySound(CustomSoundMapping.Map.SalonShower, SoundLayer.Main, true);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isCanDrag)
        {
            TargetGameObject.transform.position = UICamera.ScreenToWorldPoint(eventData.position);
            
            CheckFoamOpen();
            CheckRebound();
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isCanDrag)
        {
            TargetGameObject.transform.localPosition = initPosition;
            TargetGameObject.SetActive(false);
            GetComponent<Image>().enabled = true;
        }

        // Runs on every release, locked or not, so the rebound particles and shower sound stop.
        PlayRebound(false);
        soundManager.StopSound(CustomSoundMapping.Map.SalonShower, SoundLayer.Main);

    }
    #endregion

    void CheckFoamOpen()
    {
        foreach (Animation foamAnim in foamsAnim)
        {            
            // The hit box reaches 0.3 units sideways and 0.4 vertically from Trigger: an offset of
            // (0.25, 0.35) matches.
            if (Mathf.Abs(foamAnim.transform.position.x - Trigger.transform.position.x) < 0.3f)
            {
                if (Mathf.Abs(foamAnim.transform.position.y - Trigger.transform.position.y) < 0.4f)
                {
                    if (foamAnim.isPlaying == false)
                    {                        
                        // Dropping alpha to 0.98 before the fade makes this test fail on later
                        // frames, so each foam is counted once while its tween runs; a foam still
                        // fading in is skipped until it reaches 1.
                        if (foamAnim.GetComponent<Image>().color.a == 1)
                        {
                            foamAnim.GetComponent<Image>().color = new Color(1, 1, 1, 0.98f); 
                            LeanTween.color(foamAnim.gameObject.GetComponent<RectTransform>(), new Color(1, 1, 1, 0), 0.5f); 
                            count++;
                            if (count == foamsAnim.Length)
                            {
                                TallenorSignals.SalonSetWaterActiveSignal.Dispatch(1);
                                TallenorSignals.SalonSetWaterActiveSignal.Dispatch(3);
                                TallenorSignals.SalonSetWaterActiveSignal.Dispatch(4);
                                TallenorSignals.SalonSetWaterActiveSignal.Dispatch(6);
                                TallenorSignals.SalonSetWaterActiveSignal.Dispatch(7);

                                // Locking makes OnPointerUp skip its reset, so the tool is put
                                // back and hidden here.
                                isCanDrag = false;                                

                                TargetGameObject.transform.localPosition = initPosition;
                                TargetGameObject.SetActive(false);
                                GetComponent<Image>().enabled = true;

                                TallenorSignals.SalonPayItemAnimationSignal.Dispatch(true);
                            }
                        }
                  
                    }
                }
            }
        }
    }

    void CheckRebound()
    {
        // The limits are in center's local units: a local point of (100, -180) plays the rebound,
        // while (160, 0) stops it.
        Vector3 localPos = center.transform.InverseTransformPoint(Trigger.transform.position);
        bool isPlay = false;
        if (Mathf.Abs(localPos.x) < 150f && Mathf.Abs(localPos.y) < 200f)
        {
            isPlay = true;
        }

        PlayRebound(isPlay);
    }

    void PlayRebound(bool isPlay)
    {
        // Play and Stop run only when the state changes, so repeated drag frames do not restart
        // the particles.
        if (isPlay && !rebound.isPlaying)
        {
            rebound.Play();
        }
        if (!isPlay && rebound.isPlaying)
        {
            rebound.Stop();
        }
    }
  
}
