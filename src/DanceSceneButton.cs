using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A timed tap of the gym game. After it appears, its beat comes when Life seconds have passed
/// (divided by the anim speed). A tap before that scores, a tap within the last quarter is on the
/// beat (perfect); a button not tapped by the end of the grace time is a miss.
/// </summary>
public class DanceSceneButton : MonoBehaviour, IPointerDownHandler
{
    const float Life = 1.6f, PerfectFrom = 0.75f, Grace = 0.25f;
    const int Score = 10, PerfectScore = 20;

    float mSpeed = 1f, mElapsed;
    bool mDone;
    Vector3 mScoreIconPos;
    internal DanceSceneDoubleButton owner;

    float Progress { get { return mElapsed * mSpeed / Life; } }

    public void SetButtonPosition(TallenorDanceOneButtonClickData data, bool popIn, Vector3 scoreIconPos)
    {
        if (data != null) transform.localPosition = new Vector3(data.ButtonPosX, data.ButtonPosY, 0f);
        mScoreIconPos = scoreIconPos;
        if (!popIn) return;
        transform.localScale = Vector3.zero;
        LeanTween.scale(gameObject, Vector3.one, 0.15f);
    }

    public void SetAnimSpeed(float speed) { mSpeed = Mathf.Max(0.01f, speed); }

    void Update()
    {
        if (mDone) return;
        mElapsed += Time.deltaTime;
        if (Progress < 1f + Grace) return;
        mDone = true;
        if (owner != null) { owner.PartMissed(); return; }
        TallenorSignals.GymMissSignal.Dispatch();
        Destroy(gameObject);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (mDone) return;
        mDone = true;
        bool perfect = Progress >= PerfectFrom;
        if (owner != null) { owner.PartTapped(perfect); return; }
        Hit(perfect, transform.position, mScoreIconPos, gameObject);
    }

    internal static void Hit(bool perfect, Vector3 pos, Vector3 scoreIconPos, GameObject go)
    {
        TallenorSignals.GymClickButtonSignal.Dispatch(perfect ? PerfectScore : Score, pos);
        if (perfect) TallenorSignals.GymClickPerfectSignal.Dispatch();
        // The button flies to the score and goes; then the score label counts up.
        LeanTween.move(go, scoreIconPos, 0.3f).setDestroyOnComplete(true)
            .setOnComplete(() => TallenorSignals.GymShowSendScoreSignal.Dispatch(perfect ? PerfectScore : Score));
    }
}

/// <summary>Two timed taps that count together: both must be tapped before the beat ends.</summary>
public class DanceSceneDoubleButton : MonoBehaviour
{
    DanceSceneButton[] mParts;
    int mTapped;
    bool mPerfect = true, mDone;
    Vector3 mScoreIconPos;

    public void setButtonPosition(TallenorDanceOneButtonClickData[] data, bool popIn, Vector3 scoreIconPos)
    {
        mScoreIconPos = scoreIconPos;
        int count = data != null ? data.Length : 0;
        mParts = new DanceSceneButton[count];
        for (int i = 0; i < count; i++)
        {
            // Each half is a child "Button_1", "Button_2" with its own timed tap.
            Transform child = transform.Find("Button_" + (i + 1));
            if (child == null)
            {
                child = new GameObject("Button_" + (i + 1)).transform;
                child.SetParent(transform);
                child.localScale = Vector3.one;
            }
            DanceSceneButton part = child.GetComponent<DanceSceneButton>();
            if (part == null) part = child.gameObject.AddComponent<DanceSceneButton>();
            part.owner = this;
            part.SetButtonPosition(data[i], popIn, scoreIconPos);
            mParts[i] = part;
        }
    }

    public void SetAnimSpeed(float speed)
    {
        if (mParts != null) foreach (DanceSceneButton p in mParts) p.SetAnimSpeed(speed);
    }

    internal void PartTapped(bool perfect)
    {
        if (mDone) return;
        mPerfect &= perfect;
        if (++mTapped < mParts.Length) return;
        mDone = true;
        DanceSceneButton.Hit(mPerfect, transform.position, mScoreIconPos, gameObject);
    }

    internal void PartMissed()
    {
        if (mDone) return;
        mDone = true;
        TallenorSignals.GymMissSignal.Dispatch();
        Destroy(gameObject);
    }
}
