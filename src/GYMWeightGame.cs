/*
 * Runs the dumbbell stage. LaunchGame plays the enter clips on both animators. 2.44 s later
 * StartGame clears the fail state, opens button spawning and sets the DumbChange and DumbFail
 * bools for lifting. Update, gated by isEnd, starts EndGame once per fail. EndGame flips the bools
 * to the fail branch, stops the loop sound and hands over to CheckEnd. CheckEnd polls the dumbbell
 * animator until it reaches either end state, then restarts StartGame. TerminateGame runs
 * OverGame, which stops the named coroutines, plays the over clips, hides the dumbbell and calls
 * FinishGame.
 */
using System.Collections;
using UnityEngine;

public class GYMWeightGame : GYMBaseGame
{
    /// <summary>
    /// Cleared when a fail starts; only StartGame sets it back, so one fail cannot be handled twice
    /// before the stage restarts.
    /// </summary>
    bool isEnd = true;

    protected override void Awake()
    {
        base.Awake();
        type = GYMType.Weight;
    }

    #region public

    public override void LaunchGame()
    {
        base.LaunchGame();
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
        itemAnimator.gameObject.SetActive(true);
        // Both animators are reset to normal speed before the enter clips play.
        itemAnimator.speed = charaterAnimator.speed = 1f;
        charaterAnimator.Play("dumbbell_enter");
        itemAnimator.Play("dumbbell_enter");

        yield return new WaitForSeconds(2.44f);

        StartCoroutine("StartGame");
    }

    IEnumerator StartGame()
    {
        isGaming = true;
        // isEnd returns to true together with willShowFail cleared, so Update does not start
        // EndGame again on the next frame.
        isEnd = true;
        willShowFail = false;
        missCount = 0;
        gameData.isCanCreateGymBtn = true;
        charaterAnimator.SetBool("DumbChange", true);
        itemAnimator.SetBool("DumbChange", true);
        charaterAnimator.SetBool("DumbFail", false);
        itemAnimator.SetBool("DumbFail", false);

        yield return new WaitForSeconds(0.7f);
        soundManager.PlaySound(CustomSoundMapping.Map.GymWeight, TabTale.SoundLayer.Main, true);
    }

    IEnumerator EndGame()
    {
        isGaming = false;
        gameData.isCanCreateGymBtn = false;
        charaterAnimator.SetBool("DumbChange", false);
        itemAnimator.SetBool("DumbChange", false);
        charaterAnimator.SetBool("DumbFail", true);
        itemAnimator.SetBool("DumbFail", true);
        yield return new WaitForEndOfFrame();

        soundManager.StopSound(CustomSoundMapping.Map.GymWeight, TabTale.SoundLayer.Main);

        StartCoroutine(CheckEnd());
    }

    IEnumerator OverGame()
    {
        isGaming = false;
        gameData.isCanCreateGymBtn = false;
        willShowFail = false;
        missCount = 0;
        // Started by name, so these stop a start or fail sequence still waiting.
        StopCoroutine("EndGame");
        StopCoroutine("StartGame");

        soundManager.StopSound(CustomSoundMapping.Map.GymWeight, TabTale.SoundLayer.Main);
        // Speed is forced back to 1 so the over clips play at normal pace.
        itemAnimator.speed = charaterAnimator.speed = 1f;
        charaterAnimator.Play("dumbbell_over");
        itemAnimator.Play("dumbbell_over");
        yield return new WaitForSeconds(0.3f);
        itemAnimator.gameObject.SetActive(false);

        charaterAnimator.Play("Idle");
        FinishGame();

    }

    IEnumerator CheckEnd()
    {
        // Runs as long as willShowFail stays set, which in this class only StartGame and OverGame
        // clear. If OverGame clears it first, the loop ends without restarting the stage.
        while (willShowFail)
        {
            AnimatorStateInfo asi = itemAnimator.GetCurrentAnimatorStateInfo(0);

            if (asi.IsName("dumbbell_end_01") || asi.IsName("dumbbell_end_02"))
            {
                StopCoroutine(CheckEnd());
                StartCoroutine("StartGame");
                break;
            }
            else
                yield return new WaitForEndOfFrame();
        }

    }
    #endregion

    void Update()
    {
        if (willShowFail && isEnd)
        {
            isEnd = false;
            StartCoroutine("EndGame");
        }
    }

}
