/*
 * Runs the hula-hoop stage of the workout on top of GYMBaseGame. It drives the character and hoop
 * animators in step and toggles gameData.isCanCreateGymBtn, so the scene spawns tap buttons only
 * while the stage is live. LaunchGame plays the ready clips; 3.06 s later it starts StartGame and
 * Loop, and Loop picks a random blend variant whenever the hoop is in its running state. Update
 * watches willShowFail and uses isEnd to start EndGame once per fail; EndGame then clears the miss
 * state and restarts the stage. TerminateGame runs OverGame, which stops the named coroutines,
 * plays the over clips and calls FinishGame.
 */
using System.Collections;
using UnityEngine;


public class GYMHulaGame : GYMBaseGame
{
    /// <summary>
    /// Gate for Update: while true, a set willShowFail starts EndGame; it goes false for the whole
    /// fail sequence and back to true only after EndGame's 2 s wait.
    /// </summary>
    bool isEnd = true;

    protected override void Awake()
    {
        base.Awake();
        type = GYMType.Hula;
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

    #region  build
    IEnumerator OnBuildGame()
    {
        itemAnimator.gameObject.SetActive(true);
        itemAnimator.Play("gym_hula_hoop_ready", 0, 0f);
        charaterAnimator.Play("gym_hula_hoop_ready", 0, 0f);

        yield return new WaitForSeconds(3.06f);

        // Order matters: StartGame runs to its first yield and sets isGaming before Loop's while
        // test runs, so Loop does not exit at once. Both are started by name so
        // StopCoroutine(string) can stop them later.
        StartCoroutine("StartGame");
        StartCoroutine("Loop");
    }

    IEnumerator Loop()
    {
        // Ends when isGaming goes false, as EndGame and OverGame do.
        while (isGaming)
        {
            AnimatorStateInfo asi = itemAnimator.GetCurrentAnimatorStateInfo(0);

            if (asi.IsName("gym_hula_hoop_ing"))
            {
                // rdx is 0, 1 or 2 because the int upper bound is excluded, which gives blends 0,
                // 0.5 or 1. The same value goes to both animators so body and hoop play the same
                // variant.
                int rdx = Random.Range(0, 3);
                charaterAnimator.SetFloat("HulaBlend", rdx * 0.5f);
                charaterAnimator.Play("gym_hula_hoop", 0, 0f);

                itemAnimator.SetFloat("HulaBlend", rdx * 0.5f);
                itemAnimator.Play("gym_hula_hoop", 0, 0f);

                // After playing a variant the loop holds for 3.5 s; outside the running state it
                // polls each frame.
                yield return new WaitForSeconds(3.5f);
            }
            else 
                yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator StartGame()
    {
        itemAnimator.Play("gym_hula_hoop_start", 0, 0f);
        charaterAnimator.Play("gym_hula_hoop_start", 0, 0f);
        // Opens button spawning for the scene manager's OnLoop.
        gameData.isCanCreateGymBtn = true;
        isGaming = true;
        yield return new WaitForSeconds(1.3f);
        soundManager.PlaySound(CustomSoundMapping.Map.GymHula, TabTale.SoundLayer.Main, true);
    }

    IEnumerator EndGame()
    {
        isGaming = false;
        gameData.isCanCreateGymBtn = false;
        soundManager.StopSound(CustomSoundMapping.Map.GymHula, TabTale.SoundLayer.Main);

        itemAnimator.Play("gym_hula_hoop_end", 0, 0f);
        charaterAnimator.Play("gym_hula_hoop_end", 0, 0f);

        yield return new WaitForSeconds(2f);

        // willShowFail is cleared before isEnd returns to true; in the other order Update could
        // start a second fail at once.
        missCount = 0;
        willShowFail = false;
        isEnd = true;
                
        StartCoroutine("StartGame");
        // The fail ended the variant loop (isGaming false); it starts again with the stage.
        StopCoroutine("Loop");
        StartCoroutine("Loop");
    }

    /// <summary>
    /// The fail sequence, start sequence and variant loop were started by name, so these calls stop
    /// them even while they wait; nothing restarts the stage or its loop sound afterwards.
    /// </summary>
    IEnumerator OverGame()
    {
        StopCoroutine("EndGame");
        StopCoroutine("StartGame");
        StopCoroutine("Loop");

        soundManager.StopSound(CustomSoundMapping.Map.GymHula, TabTale.SoundLayer.Main);
        willShowFail = false;
        missCount = 0;
        gameData.isCanCreateGymBtn = false;
        isGaming = false;

        itemAnimator.Play("gym_hula_hoop_over", 0, 0f);
        charaterAnimator.Play("gym_hula_hoop_over", 0, 0f);

        yield return new WaitForSeconds(2.26f);
        itemAnimator.Stop();
        charaterAnimator.Play("Idle");
        itemAnimator.gameObject.SetActive(false);

        FinishGame();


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
