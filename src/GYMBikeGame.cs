/*
 * Runs the bike gym mini-game as a chain of coroutines. LaunchGame mounts the bike and shifts the
 * camera, then StartGame plays the pedalling clip and sound. When the base class sets the fail
 * flag, Update starts EndGame, which plays the tired clip, clears the miss state and restarts
 * StartGame. TerminateGame runs OverGame, which stops any pending coroutine, moves the camera
 * back, dismounts and releases the animators. Both animators must be assigned before LaunchGame.
 */
using System.Collections;
using UnityEngine;

public class GYMBikeGame : GYMBaseGame
{
    /// <summary>
    /// Keeps Update to one EndGame per fail: it is cleared when EndGame starts and set again after
    /// its 1.4 s recovery.
    /// </summary>
    private bool isEnd = true;

    protected override void Awake()
    {
        base.Awake();

        type = GYMType.Bike;
    }

    protected override void OnRegister()
    {
        base.OnRegister();

    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();

    }

    //--------------------------------------- Public Method

    public override void LaunchGame()
    {
        base.LaunchGame();

        // Started by name so that OverGame can cancel it with StopCoroutine(string).
        StartCoroutine("OnBuildGame");
    }

    public override void TerminateGame()
    {
        base.TerminateGame();

        StartCoroutine(OverGame());
    }

    private IEnumerator OnBuildGame()
    {
        itemAnimator.gameObject.SetActive(true);

        // Both animators are held at speed 0 until the end of this frame, then both clips start
        // together from normalized time 0.
        charaterAnimator.speed = 0;
        itemAnimator.speed = 0;

        yield return new WaitForEndOfFrame();

        charaterAnimator.speed = 1;
        itemAnimator.speed = 1;

        itemAnimator.Play("bike_up", 0, 0);
        charaterAnimator.Play("bike_up", 0, 0);
        moveCamera(true);

        // Pedalling begins 2.7 s after the mount clip starts.
        yield return new WaitForSeconds(2.7f);
        StartCoroutine("StartGame");
    }

    private void moveCamera(bool isUp)
    {
        if (isUp)
        {
            // Moves the camera 0.19 right over 0.8 s after a 0.8 s delay. The other branch moves
            // it 0.19 back with no delay, so a launch and terminate pair returns it to the same x.
            LeanTween.moveLocalX(Camera.main.gameObject, Camera.main.transform.localPosition.x + 0.19f, 0.8f).setDelay(0.8f);
        }
        else
        {
            LeanTween.moveLocalX(Camera.main.gameObject, Camera.main.transform.localPosition.x - 0.19f, 0.8f);
        }
    }

    private IEnumerator StartGame()
    {
        isGaming = true;
        // Turns gym button creation back on after a third miss or a previous round turned it off.
        gameData.isCanCreateGymBtn = true;

        charaterAnimator.Play("tire_up", 0, 0);
        itemAnimator.Play("tire_up", 0, 0);

        yield return new WaitForEndOfFrame();

        soundManager.PlaySound(CustomSoundMapping.Map.GymBike, TabTale.SoundLayer.Main, false);
    }

    private IEnumerator EndGame()
    {
        isGaming = false;
        gameData.isCanCreateGymBtn = false;

        charaterAnimator.Play("tire_ing", 0, 0);
        itemAnimator.Play("tire_ing", 0, 0);

        yield return new WaitForSeconds(1.4f);

        // Clearing the fail flag and count here lets a fresh run of three misses trigger another
        // fail.
        willShowFail = false;
        missCount = 0;
        isEnd = true;
        StartCoroutine("StartGame");
    }

    private IEnumerator OverGame()
    {
        isGaming = false;
        gameData.isCanCreateGymBtn = false;

        soundManager.StopSound(CustomSoundMapping.Map.GymBike, TabTale.SoundLayer.Main);

        willShowFail = false;
        missCount = 0;

        // Started by name, so these stop a mount or fail recovery still waiting.
        StopCoroutine("OnBuildGame");
        StopCoroutine("EndGame");
        StopCoroutine("StartGame");

        charaterAnimator.speed = 1;
        itemAnimator.speed = 1;

        moveCamera(false);

        charaterAnimator.Play("down");
        itemAnimator.Play("down");
        gameData.isCanCreateGymBtn = false;

        yield return new WaitForSeconds(1.5f);

        gameData.isCanCreateGymBtn = false;

        charaterAnimator.Play("Idle");

        itemAnimator.gameObject.SetActive(false);

        FinishGame();
    }

    //--------------------------------------- INTERACTION

    private void Update()
    {
        // Polled each frame because the fail flag is set from the miss signal handler, not by this
        // class.
        if (willShowFail && isEnd)
        {
            isEnd = false;
            StartCoroutine("EndGame");
        }
    }
}
