/*
 * Base for a button that can be tapped or dragged and slides back to its place when released. A
 * shared static m_CurDrag lets only one instance own the pointer at a time: pointer-down claims it
 * if it is free, pointer-up releases it, and other instances ignore clicks and drags while it is
 * held. A drag drops the press scale, sets InDrag and calls SetTouchEnable(false), and moves keep
 * the button under the pointer. The drag end starts IMoveBack, which returns the button to
 * startPos, then calls SetTouchEnable(true) and MoveBackFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using TabTale;

public abstract class CommonDragButtonBase : GameView, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Shared by all instances; Clear resets it so that no button owns the pointer.
    /// </summary>
    public static CommonDragButtonBase m_CurDrag { get; set; }

    public static void Clear()
    {
        m_CurDrag = null;
    }

    /// <summary>
    /// The default empty delegates let onClick and onPress be invoked without null checks;
    /// assigning null to either would make those calls throw.
    /// </summary>
    public Action<CommonDragButtonBase> onClick = (t) => { };
    public Action<CommonDragButtonBase, bool> onPress = (CCDragButton, press) => { };

    public Vector3 dragOffset = Vector3.zero;
    public bool BackAnimation = true;
    protected Vector3 startPos;
    protected Vector3 startLocalPos;
    protected bool InDrag;
    protected bool InMoveBack;

    [SerializeField]
    protected Camera renderCamera;

    private Vector3 _localScale;

    public Vector3 LocalScale
    {
        get { return _localScale; }
        set { _localScale = value; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Taken at wake so that press scaling always multiplies the unpressed size.
        _localScale = transform.localScale;
    }

    protected override void Start()
    {
        InitCamera();
        base.Start();
        startPos = transform.position;
    }

    protected virtual void InitCamera()
    {
    }

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        if (m_CurDrag != null && m_CurDrag != this)
        {
            return;
        }
        OnButtonClick();
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        // A press is ignored while dragging, while returning, or while another instance owns
        // m_CurDrag; otherwise this instance claims ownership.
        if (InDrag)
        {
            return;
        }
        if (InMoveBack)
        {
            return;
        }
        if (m_CurDrag != null && m_CurDrag != this)
        {
            return;
        }
        if (m_CurDrag == null)
        {
            m_CurDrag = this;
        }
        OnButtonPress(true);
        // The return target is refreshed on each accepted press, so the button slides back to
        // where it stood when it was last pressed.
        startPos = transform.position;
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        // The scale is reset before the ownership check, so even an instance that does not own
        // m_CurDrag drops its press scale.
        transform.localScale = _localScale * 1f;
        if (m_CurDrag != null && m_CurDrag != this)
        {
            return;
        }
        m_CurDrag = null;
        OnButtonPress(false);
    }

    protected virtual void OnButtonPress(bool press)
    {
        if (InDrag)
        {
            return;
        }
        if (InMoveBack)
        {
            return;
        }
        float scale = press ? 1.1f : 1f;
        transform.localScale = _localScale * scale;
        onPress(this, press);
    }

    protected virtual void OnButtonClick()
    {
        if (m_CurDrag != null && m_CurDrag != this)
        {
            return;
        }
        if (InDrag)
        {
            return;
        }
        onClick(this);
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // Only the owner set in OnPointerDown may start a drag.
        if (m_CurDrag != this)
            return;

        OnCCDragStart(eventData);
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        if (m_CurDrag != this)
            return;

        OnCCDragMove(eventData);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        // The drag end is not gated on ownership; StopDrag returns early unless this instance is
        // actually in a drag.
        OnCCDragEnd(eventData);
    }

    protected virtual void OnCCDragStart(PointerEventData eventData)
    {
        if (InMoveBack)
        {
            return;
        }
        if (InDrag)
        {
            return;
        }
        // The press scale is dropped and onPress(false) raised once the drag starts; this runs
        // before InDrag is set, which would make OnButtonPress return early.
        OnButtonPress(false);
        InDrag = true;
        SetTouchEnable(false);
    }

    protected virtual void OnCCDragMove(PointerEventData eventData)
    {
        if (InMoveBack)
        {
            return;
        }
        if (!InDrag)
        {
            return;
        }
        // The button is first placed at the pointer's world position, then shifted by dragOffset,
        // which TransformPoint reads in the button's own local space, applying its rotation and
        // scale.
        transform.position = CommonKit.GetScreenToUIWorldPos(renderCamera, eventData.position);
        transform.position = transform.TransformPoint(dragOffset);
    }

    protected virtual void OnCCDragEnd(PointerEventData eventData)
    {
        StopDrag();
    }

    public virtual void StopDrag()
    {
        if (InMoveBack)
        {
            return;
        }
        if (!InDrag)
        {
            return;
        }
        InDrag = false;
        MoveBack();
    }

    protected void MoveBack()
    {
        StartCoroutine(IMoveBack());
    }

    protected IEnumerator IMoveBack()
    {
        if (BackAnimation)
        {
            InMoveBack = true;
            // The duration grows with distance at 30 world units per second; for example, a button
            // 15 units away takes 0.5 s to return.
            float time = Vector3.Distance(transform.position, startPos) / 30f;
            // The tween ignores time scale and the wait uses real time, so the return still
            // completes while the game is paused or slowed.
            LeanTween.move(gameObject, startPos, time).setIgnoreTimeScale(true);
            float pTimeDuration = Time.realtimeSinceStartup + time;
            // InMoveBack stays true for the whole tween, which blocks presses, drags and StopDrag
            // until the tween ends.
            while (Time.realtimeSinceStartup < pTimeDuration)
            {
                yield return new WaitForEndOfFrame();
            }
            InMoveBack = false;
        }
        else
        {
            // Without the animation the button jumps back at once, and touch is re-enabled in the
            // same frame.
            transform.position = startPos;
        }
        SetTouchEnable(true);
        MoveBackFinish();
    }

    public virtual void MoveBackFinish()
    {
    }

    protected virtual void SetTouchEnable(bool enable)
    {

    }
}
