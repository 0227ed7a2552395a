/*
 * Base class for the gym mini-games. While enabled, it counts misses broadcast on GymMissSignal.
 * On the third miss it stops new gym buttons from being created and sets a fail flag for the
 * subclass to act on. LaunchGame resets the count and turns counting on, TerminateGame turns
 * counting off, and FinishGame drops the animator references once a subclass has finished its
 * closing animation.
 */
using UnityEngine;

public class GYMBaseGame : TabTale.GameView
{
    protected GYMType type;

    public bool isEnbaleSelf;
    protected bool willShowFail = false;
    protected int missCount = 0;

    [HideInInspector] public Animator charaterAnimator;
    public Animator itemAnimator;

    protected bool isGaming = false;

    [Inject]
    public GamePlayerDressController dressController { get; set; }
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public TabTale.SoundManager soundManager { get; set; }

    protected override void OnRegister()
    {
        base.OnRegister();
        TallenorSignals.GymMissSignal.AddListener(OnMissHandler);
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        TallenorSignals.GymMissSignal.RemoveListener(OnMissHandler);
    }

    //--------------------------------------- Public Methd

    public virtual void LaunchGame()
    {
        missCount = 0;
        isEnbaleSelf = true;
    }

    public virtual void TerminateGame()
    {
        isEnbaleSelf = false;
    }

    protected void FinishGame()
    {
        charaterAnimator = null;
        itemAnimator = null;
    }

    //--------------------------------------- Private Method

    private void OnMissHandler()
    {
        // Misses that arrive before LaunchGame or after TerminateGame are ignored.
        if (!isEnbaleSelf)
        {
            return;
        }

        missCount++;
        // Counting from LaunchGame, misses take missCount to 1, 2, then 3, and the third sets the
        // fail flag; any later miss keeps the flag set.
        if (missCount >= 3)
        {
            gameData.isCanCreateGymBtn = false;
            willShowFail = true;
        }
    }
}
