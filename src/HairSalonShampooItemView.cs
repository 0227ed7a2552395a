/*
 * Drags a shampoo item over the hair to spawn foam. While it is dragged, the item is enlarged,
 * tilted and moved to the pointer. CheckFoamOpen tests the Trigger object against the placeholders
 * under FoamParent and replaces each nearby invisible one with a new foam under the object named
 * Foam. Once formArr is large enough, the item resets, locks itself and its sibling buttons, and
 * dispatches the completion signals.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TabTale;

public class HairSalonShampooItemView : GameView, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [Inject]
    public SoundManager soundManager { get; set; }

    // Hook Items
    public GameObject Trigger = null;   
    public GameObject FoamParent = null;
    public Sprite[] sprites;  
    public GameObject dropObj;
    public GameObject hairObj;

    public float initScale = 1f;
    public float targetScale = 1.2f;
    Vector3 initPosition;
    Camera UICamera;
    /// <summary>
    /// Every Transform under FoamParent, FoamParent included, read once at registration; its length
    /// sets the completion threshold.
    /// </summary>
    Transform[] foamsTrans;
    
    /// <summary>
    /// Cleared at completion; afterwards every drag handler skips its work, except that OnEndDrag
    /// still stops the sound.
    /// </summary>
    bool isCanDrag = true;
    string formPerfabName = "UIPrefabs/little_foam";

    /// <summary>
    /// Holds the GameObjects found under Foam at drag start plus each spawned foam; its count
    /// decides completion.
    /// </summary>
    ArrayList formArr = new ArrayList();

    float DisTance = 0.35f;

    protected override void OnRegister()
    {
        base.OnRegister();

        initPosition = transform.localPosition;
        
        UICamera = GameObject.Find("Camera_UI").GetComponent<Camera>();

        foamsTrans = FoamParent.GetComponentsInChildren<Transform>();
       
        
    }

    protected override void OnUnRegister()
    {
        UICamera = null;

        base.OnUnRegister();
    }

    #region Button Interface
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (isCanDrag)
        {
            // Rebuilt only when its size differs from the Foam hierarchy, so foams already listed
            // are not added twice.
            if (formArr.Count != GameObject.Find("Foam").GetComponentsInChildren<Transform>().Length)
            {
                formArr.Clear();
                foreach (Transform form in GameObject.Find("Foam").GetComponentsInChildren<Transform>())
                {
                    formArr.Add(form.gameObject);
                }
            }
            TallenorSignals.SalonPlayIdleAniSignal.Dispatch(false);
            transform.localScale = new Vector3(targetScale, targetScale, transform.localScale.z);
            transform.localEulerAngles = new Vector3(0, 0, 30);
            soundManager.PlaySound(CustomSoundMapping.Map.SalonShampo, SoundLayer.Main, true);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (isCanDrag)
        {
            // The UI camera converts the screen point to world space, so the item follows the
            // pointer.
            transform.position = UICamera.ScreenToWorldPoint(eventData.position);
            
            CheckFoamOpen();
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isCanDrag)
        {
            // Skipped after completion, since CheckFoamOpen has already restored the pose.
            transform.localScale = new Vector3(initScale, initScale, transform.localScale.z);
            transform.localPosition = initPosition;
            transform.localEulerAngles = new Vector3(0, 0, 0);
        }
        soundManager.StopSound(CustomSoundMapping.Map.SalonShampo, SoundLayer.Main);

    }
    #endregion

    void CheckFoamOpen()
    {
        foreach (Transform form in foamsTrans)
        {           
            // Near means within DisTance on both axes, which is a square test: an offset of (0.3,
            // 0.3) matches, but (0.4, 0) does not.
            if (Mathf.Abs(form.position.x - Trigger.transform.position.x) < DisTance)
            {
                if (Mathf.Abs(form.position.y - Trigger.transform.position.y) < DisTance)
                {                    
                    if (form.GetComponent<Image>().enabled)
                    {
                        // Only a fully transparent placeholder spawns foam, and disabling its
                        // Image stops it from spawning again.
                        if (form.GetComponent<Image>().color.a < 0.01f)
                        {
                            form.GetComponent<Image>().enabled = false;
                            GameObject createForm = Instantiate(Resources.Load(formPerfabName, typeof(GameObject))) as GameObject;                                                                                  
                            createForm.transform.SetParent(GameObject.Find("Foam").transform);
                            createForm.transform.localPosition = form.localPosition;
                            createForm.GetComponent<Animation>().Play("Salon_Foam_Tobig");

                            int random = Random.Range(0, sprites.Length);
                            createForm.GetComponent<Image>().sprite = sprites[random];
                            createForm.GetComponent<Image>().SetNativeSize();                            
                            createForm.name = form.name;
                            createForm.transform.SetAsLastSibling();
                            formArr.Add(createForm);
                            LeanTween.color(createForm.GetComponent<RectTransform>(), new Color(1, 1, 1, 1), 0.5f); 

                            // With 21 entries in foamsTrans, the item finishes once formArr holds
                            // 16 objects, counting those taken from Foam at drag start.
                            if (formArr.Count >= foamsTrans.Length - 5) 
                            {
                                // Since OnEndDrag now skips its reset, the pose is restored here.
                                isCanDrag = false;
                               
                                transform.localScale = new Vector3(initScale, initScale, transform.localScale.z);
                                transform.localPosition = initPosition;
                                transform.localEulerAngles = new Vector3(0, 0, 0);

                                TallenorSignals.SalonPayItemAnimationSignal.Dispatch(true);
                                TallenorSignals.SalonChangeHairActiveSignal.Dispatch(false);
                                dropObj.SetActive(true);
                                hairObj.SetActive(true);

                                // Disables the touch-scale component on every child of the parent,
                                // this item included.
                                foreach (Transform itemTrans in transform.parent) 
                                {
                                    itemTrans.GetComponent<UIButtonTouchDownUpScaleView>().allowTouch = false;
                                    itemTrans.GetComponent<UIButtonTouchDownUpScaleView>().enabled = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Foams within 0.25 units of Trigger replay Salon_Foam_ScaleChange only when idle, so a
        // foam still running Salon_Foam_Tobig is not cut off.
        if (formArr.Count > 0)
        {
            foreach (GameObject form in formArr)
            {
                if (Mathf.Abs(form.transform.position.x - Trigger.transform.position.x) < 0.25f)
                {
                    if (Mathf.Abs(form.transform.position.y - Trigger.transform.position.y) < 0.25f)
                    {
                        if (form.GetComponent<Animation>().isPlaying == false)
                        {
                            form.GetComponent<Animation>().Play("Salon_Foam_ScaleChange");
                        }
                    }
                }
            }
            
        }
    }
}
