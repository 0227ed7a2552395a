/*
 * Runs the skip-rope stage. LaunchGame triggers the character's start, shows the countdown object
 * and holds the rope animator at speed 0 for the countdown view's totalTime; StartGame then
 * releases the rope and opens button spawning. While isGaming is set, Update checks the rope state
 * each frame. In each skip_rope_ing cycle it starts either a one-second jump or, if willShowFail
 * is set, EndGame, which replays the stage after 2.7 s. TerminateGame runs OverGame to stop the
 * named coroutines, hide the rope and call FinishGame.
 */
using System.Collections;
using UnityEngine;

public class GYMRopeGame : GYMBaseGame
{
    /// <summary>
    /// Stays true for the 1 s an OnJump runs. Update sees the jump window for many frames, and this
    /// flag keeps it to one jump per cycle.
    /// </summary>
    bool isJumping = false;

    public GameObject countDown;

    protected override void Awake()
    {
        base.Awake();
        type = GYMType.Rope;
    }

    #region public

    public override void LaunchGame()
    {
        base.LaunchGame();
        charaterAnimator.SetTrigger("RopeStart");
        StartCoroutine(OnBuildGame());
    }

    public override void TerminateGame()
    {
        base.TerminateGame();
        StartCoroutine(OverGame());
    }
    #endregion

    #region game
    IEnumerator OnBuildGame()
    {
        countDown.SetActive(true);
        itemAnimator.gameObject.SetActive(true);
        // Speed 0 freezes the rope during the countdown; StartGame sets it back to 1.
        itemAnimator.speed = 0f;

        GYMCountDownView v = countDown.GetComponent<GYMCountDownView>();
        yield return new WaitForSeconds(v.totalTime);

        StartCoroutine("StartGame");
    }

    IEnumerator StartGame()
    {
        itemAnimator.speed = 1f;
        itemAnimator.Play("skip_rope_start");
        isGaming = true;
        gameData.isCanCreateGymBtn = true;
        yield return new WaitForEndOfFrame();
    }
    
    IEnumerator EndGame()
    {
        isGaming = false;
        gameData.isCanCreateGymBtn = false;
        charaterAnimator.SetTrigger("RopeFail");
        itemAnimator.SetTrigger("End");
        yield return new WaitForSeconds(2.7f);
        missCount = 0;
        willShowFail = false;

        StartCoroutine("StartGame");
    }

    IEnumerator OverGame()
    {
        // Started by name, so these stop a fail sequence still waiting.
        StopCoroutine("StartGame");
        StopCoroutine("EndGame");
        StopCoroutine("OnJump");

        gameData.isCanCreateGymBtn = false;
        isGaming = false;
        itemAnimator.Stop();
        itemAnimator.gameObject.SetActive(false);
        charaterAnimator.Play("Idle");
        yield return new WaitForEndOfFrame();
        FinishGame();

    }

    IEnumerator OnJump()
    {
        isJumping = true;
        int rdx = Random.Range(0, 3);
        charaterAnimator.SetFloat("JumpBlend", rdx * 0.5f);
        charaterAnimator.Play("gym_jump", 0, 0f);
        yield return new WaitForSeconds(1f);
        isJumping = false;
    }
    #endregion

    void Update()
    {
        if (!isGaming)
            return;
        AnimatorStateInfo a = itemAnimator.GetCurrentAnimatorStateInfo(0);

        if (a.IsName("skip_rope_ing"))
        {
            // Mathf.Repeat keeps only the fraction of the looping clip's normalizedTime, so 3.3
            // becomes 0.3, which lies inside the 0.25–0.5 window.
            float t = Mathf.Repeat(a.normalizedTime, 1f);

            if (t > 0.25f && t < 0.5f && !isJumping)
            {
                if (willShowFail)
                {
                    // EndGame clears isGaming before its first yield, so Update returns early from
                    // the next frame and does not start it twice.
                    StartCoroutine("EndGame");
                }
                else
                {
                    StartCoroutine("OnJump");
                }
            }

        }
    }
}
