/*
 * Plays the Clinic scene through GameRun. Each test boots to the Map, with or without the Clinic
 * product, enters the Clinic and records every grant raised on TallenorSignals.GenerateStarSingal.
 * Tools are dragged by name onto the patient or beside it. The recorded grants, the heart particle
 * and lock objects, and the alpha of the head's red materials are then checked against what the
 * treatment should do.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ClinicTests
{
    /// <summary>
    /// Order matters: once the first four (through Perspective) are done, the first test expects
    /// Injector, the fifth, to have come into view.
    /// </summary>
    static readonly string[] Tools = { "Corron", "IceBag", "Spray", "Perspective", "Injector", "Termomete", "Stethoscope", "Pill" };

    // Boots (Clinic bought or not), enters the Clinic from the map and counts the stars it grants.
    static List<int> EnterClinic(params GameProductId[] bought)
    {
        GameRun.BootToMap(null, bought);
        var stars = new List<int>();
        // Packs each grant into one number, count times 100 plus value, so a single equality
        // checks both; the expected 513 is a count of 5 with a value of 13.
        Action<int, int> onStar = (count, value) => stars.Add(count * 100 + value);
        TallenorSignals.GenerateStarSingal.AddListener(onStar); // cleared by the next boot
        GameRun.Do("wait 3", "button Map_Clinic", "wait 4");
        Assert.Equal("Clinic", SceneLoader.CurrentScene);
        return stars;
    }

    static void Leave(string button, string scene)
    {
        GameRun.Do("button " + button);
        GameRun.RunUntil(() => SceneLoader.CurrentScene == scene && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal(scene, SceneLoader.CurrentScene);
    }

    [Fact]
    public void EachOfTheEightToolsUsedOnceGrantsItsStarsAndWinsTheTreatment()
    {
        List<int> stars = EnterClinic(GameProductId.Clinic);
        Material[] head = GamePlayerDressController.Instance.mCurCharacterController
            .GetDressupStatusRef(AssetCategoryType.Basic_Head).targetSMRs[0].sharedMaterials;
        // The head's first skinned mesh's last two materials are taken as the red overlays; their
        // alpha starts at 1 and must be 0 or below once the treatment is won.
        Material faceRed = head[head.Length - 2], headRed = head[head.Length - 1];
        Assert.Equal(1f, faceRed.GetColor("_Color").a);
        Assert.NotNull(GameObject.Find("CharacterRoot/Stooge_Clinic/hospitalgown"));

        for (int i = 0; i < Tools.Length; i++)
        {
            // The -300 0 drop lands on the patient in these tests; the second test's -300 250
            // lands beside it and counts for nothing.
            GameRun.Do("drag " + Tools[i] + " -300 0", "wait 4");
            Assert.Equal(i + 1, stars.Count);
            // The first four tools done, the tray brings the other four down into view.
            if (i == 3) Assert.Equal(0f, GameObject.Find("Injector").transform.localPosition.y, 3);
        }
        GameRun.Do("wait 2");
        Assert.All(stars, s => Assert.Equal(513, s));
        Assert.NotNull(GameObject.Find("Particle_heart_start(Clone)"));
        Assert.True(faceRed.GetColor("_Color").a <= 0f && headRed.GetColor("_Color").a <= 0f);
    }

    [Fact]
    public void ARepeatedToolOrAToolDroppedBesideThePatientNeitherCountsNorWins()
    {
        List<int> stars = EnterClinic(GameProductId.Clinic);
        GameRun.Do("drag Perspective -300 250", "wait 3");
        Assert.Empty(stars);
        // Eight more on-target drags of the same tool add one grant in all and no win.
        for (int i = 0; i < Tools.Length; i++) GameRun.Do("drag Perspective -300 0", "wait 3");
        Assert.Single(stars);
        Assert.Null(GameObject.Find("Particle_heart_start(Clone)"));
    }

    [Fact]
    public void WithoutTheClinicItsLockShowsAndItsButtonsLeaveForTheMapOrTheShow()
    {
        List<int> stars = EnterClinic();
        Assert.NotNull(GameObject.Find("SceneLockMaskPerfab(Clone)"));
        GameRun.Do("drag Perspective -300 0", "wait 3");
        Assert.Empty(stars);
        Leave("ClinicHome", "Map");
        GameRun.Enter(GameSceneID.Clinic);
        Leave("ClinicShow", "Show");
    }
}
