using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>The engine stand-in and LeanTween driving first-commit behaviours through frames.</summary>
public class EngineTests
{
    [Fact]
    public void ATweenedScaleWaitsForItsDelayThenReachesItsTarget()
    {
        EngineLoop.Reset();
        GameLeanTweenScaleView view = null;
        SceneLoader.Scenes["tiny"] = () =>
        {
            view = new GameObject("pulse").AddComponent<GameLeanTweenScaleView>();
            view.initScale = new Vector3(0.5f, 0.5f, 0.5f);
            view.targetScale = new Vector3(2, 2, 2);
            view.time = 1f;
            view.delay = 0.5f;
            view.mLeanTweenType = LeanTweenType.linear;
        };
        SceneLoader.Load("tiny");
        EngineLoop.Run(0.4f);
        Assert.Equal(Vector3.one, view.transform.localScale);
        EngineLoop.Run(0.6f);
        Assert.InRange(view.transform.localScale.x, 1.1f, 1.4f);
        EngineLoop.Run(1f);
        Assert.Equal(new Vector3(2, 2, 2), view.transform.localScale);
    }

    [Fact]
    public void AnArrowHidesItselfWhenItsFadeCompletes()
    {
        EngineLoop.Reset();
        ArrowRotate arrow = null;
        SceneLoader.Scenes["tiny"] = () =>
        {
            arrow = new GameObject("arrow").AddComponent<ArrowRotate>();
            arrow.moveNum = 3;
            arrow.toAngel = new Vector3(0, 0, 90);
        };
        SceneLoader.Load("tiny");
        arrow.stopAfterADuration = true;
        EngineLoop.Run(0.5f);
        Assert.True(arrow.gameObject.activeSelf);
        Assert.InRange(arrow.transform.localEulerAngles.z, 30f, 60f);
        EngineLoop.Run(0.6f);
        Assert.False(arrow.gameObject.activeSelf);
    }

    [Fact]
    public void AHostDragReachesTheGameAsStartedUpdatedAndEndedGestures()
    {
        GameRun.BootToMap();
        var phases = new List<ContinuousGesturePhase>();
        TallenorSignals.DragGestureSignal.AddListener(g => phases.Add(g.Phase));
        GameRun.Do("drag screen 200 0");
        Assert.Equal(ContinuousGesturePhase.Started, phases[0]);
        Assert.Contains(ContinuousGesturePhase.Updated, phases);
        Assert.Equal(ContinuousGesturePhase.Ended, phases[phases.Count - 1]);
    }
}
