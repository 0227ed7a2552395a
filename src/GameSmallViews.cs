using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The spa's tool plate: it holds the selected treatment's tool (every tool again once perfume
/// reopens it), and a finished treatment category gives its stars once.
/// </summary>
public class GameSpaPlateToolView : MonoBehaviour
{
    readonly HashSet<AssetCategoryType> mScored = new HashSet<AssetCategoryType>();

    void Awake() { TallenorSignals.ShowOrHideSpaPlateSignal.AddListener(ShowOrHidePlate); }

    void OnDestroy() { TallenorSignals.ShowOrHideSpaPlateSignal.RemoveListener(ShowOrHidePlate); }

    void ShowOrHidePlate(bool reopen, AssetCategoryType category)
    {
        foreach (GameSpaDragItemView tool in gameObject.GetComponentsInChildren<GameSpaDragItemView>(true))
            tool.gameObject.SetActive(reopen || tool.targetCategoryType == category);
    }

    public void StarScore(AssetCategoryType category, int score)
    {
        if (!mScored.Add(category)) return;
        TallenorSignals.GenerateStarSingal.Dispatch(5, score);
    }
}

/// <summary>
/// A sticker of the photo popup. The first drag carries a template from the strip onto the photo
/// (endDragOnceCallBack gets it with the slot position it left, once); afterwards a drag moves the
/// placed sticker and a press selects it.
/// </summary>
public class DragStickerItem : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    Vector3 mStartPos;

    public Action<GameObject, Vector3> endDragOnceCallBack { get; set; }
    public Action StartDragCallBack { get; set; }
    public Transform mDragPanel { get; set; }
    public StagramPhotoManager mPhotoManager { get; set; }

    bool IsPlaced { get { return endDragOnceCallBack == null; } }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (IsPlaced && mPhotoManager != null) mPhotoManager.mCurSelectSticker = gameObject;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        mStartPos = transform.position;
        if (StartDragCallBack != null) StartDragCallBack();
        if (!IsPlaced && mDragPanel != null) transform.SetParent(mDragPanel);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Screen-space UI: the pointer's delta moves the sticker.
        transform.position += new Vector3(eventData.delta.x, eventData.delta.y, 0f);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        Action<GameObject, Vector3> callback = endDragOnceCallBack;
        if (callback == null) return;
        endDragOnceCallBack = null;
        callback(gameObject, mStartPos);
    }
}

/// <summary>The star effect of a finished photo: when shown, it plays and then reports OnAnimPlayOver.</summary>
public class GameFinishedStarView : MonoBehaviour
{
    public float animTime = 1.5f;
    int mRun;

    public Action OnAnimPlayOver { get; set; }

    void OnEnable()
    {
        StartCoroutine(Play(++mRun));
    }

    IEnumerator Play(int run)
    {
        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, animTime * 0.5f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(animTime);
        // Only the latest showing reports, and only while still shown.
        if (run == mRun && gameObject.activeSelf && OnAnimPlayOver != null) OnAnimPlayOver();
    }
}

/// <summary>Grows a little while pressed, when touch is allowed.</summary>
public class UIButtonTouchDownUpScaleView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    Vector3 mScale = Vector3.one;

    public bool allowTouch { get; set; } = true;

    void Awake() { mScale = transform.localScale; }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (allowTouch) transform.localScale = mScale * 1.1f;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.localScale = mScale;
    }
}

/// <summary>Spins its object around z (gift light rays).</summary>
public class UIAutoRotate : MonoBehaviour
{
    public float speed = 60f;

    void Update()
    {
        transform.Rotate(new Vector3(0f, 0f, -speed * Time.deltaTime));
    }
}
