using System.Collections.Generic;
using strange.extensions.context.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class SpaTests
{
    static GameObject Client { get { return GameObject.Find("CharacterRoot/Stooge_0"); } }
    static Texture2D Face { get { return (Texture2D)Client.transform.Find("head").GetComponent<SkinnedMeshRenderer>().material.GetTexture("_DetailTex1"); } }
    static Color FaceAt(float u, float v) { return Face.GetPixelBilinear(u, v); }
    static TallenorMakeupPaintKit Kit { get { return MVCSContext.firstContext.injectionBinder.GetInstance<GameMakeupController>().mMainMakeupKit; } }
    // Whether a treatment layer of the client's face (GameSpaSetupCommand's layer ids) holds paint.
    static bool Layer(int id) { Kit.SetCurrentCanvasLayer(id); return Kit.HavePaint; }

    // The spa is bought here: on this machine it shows its lock.
    static void EnterSpa()
    {
        GameRun.Boot(null, GameProductId.Spa);
        GameRun.Enter(GameSceneID.Spa);
        GameRun.Do("wait 1");
    }

    static bool Selected(string category)
    {
        GameObject button = GameObject.Find(category);
        return button.GetComponent<Image>().sprite == button.GetComponent<GameSpaCategoryView>().selectSprite;
    }

    // The host's drag: presses a tool and carries it, over the given seconds, until its ray point (steam:
    // 100 units above the finger, the other tools: the finger) is over the client's face or dx beside it,
    // then lets go; about half of the way is over the face.
    static void HoldOverFace(string tool, float seconds, float above = 100f, float dx = 0f)
    {
        Vector3 f = Camera.main.WorldToScreenPoint(Client.transform.Find("head").position);
        Vector2 d = new Vector2(f.x + dx, f.y - above) - GameHost.ScreenPos(GameObject.Find(tool));
        GameRun.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", tool, d.x, d.y, seconds));
    }

    [Fact]
    public void TheClientComesWithPimplesAndTreatmentLayersAndTheFirstStepChosen()
    {
        EnterSpa();
        var worn = Client.GetComponent<GameCharacterController>();
        Assert.Equal("towel_001_1", worn.GetDressupStatusRef(AssetCategoryType.Spa_Towel).targetAssetId);
        Assert.Same(Kit.Canvas, Face);
        Vector2 pimple = GameData.Instance.mRandPimplePos[0];
        Assert.True(FaceAt(pimple.x, pimple.y).a > 0.5f);
        Assert.All(new[] { 1, 2, 3, 4, 5, 6, 7 }, id => Assert.True(Layer(id)));
        Assert.True(Selected("Spa_Cleanser"));
    }

    [Fact]
    public void TappingATreatmentSelectsItAndReleasesTheOther()
    {
        EnterSpa();
        GameRun.Do("tap Spa_Mask");
        Assert.True(Selected("Spa_Mask"));
        Assert.False(Selected("Spa_Cleanser"));
    }

    [Fact]
    public void SteamHeldOverTheFaceFinishesTheStepGivesItsStarsAndChoosesTheNext()
    {
        EnterSpa();
        var stars = new List<int>();
        System.Action<int, int> onStars = (count, value) => stars.Add(count * 100 + value);
        TallenorSignals.GenerateStarSingal.AddListener(onStars);
        GameRun.Do("tap Spa_Steam");
        HoldOverFace("Tool_Steam", 2f);
        Assert.DoesNotContain(AssetCategoryType.Spa_Steam, GameData.Instance.listSpaOverCategory);

        HoldOverFace("Tool_Steam", 8f);
        TallenorSignals.GenerateStarSingal.RemoveListener(onStars);
        Assert.Contains(AssetCategoryType.Spa_Steam, GameData.Instance.listSpaOverCategory);
        Assert.Equal(new List<int> { 513 }, stars);
        Assert.True(Selected("Spa_Pouch"));
    }

    [Fact]
    public void AFinishedTreatmentTakesOnlyItsOwnLayerOffTheFace()
    {
        EnterSpa();
        Color[] before = Face.GetPixels();
        GameRun.Do("tap Spa_Perfume");
        HoldOverFace("Tool_Perfume", 3f);
        Assert.Contains(AssetCategoryType.Spa_Perfume, GameData.Instance.listSpaOverCategory);
        Assert.Equal(before, Face.GetPixels());

        HoldOverFace("Tool_Steam", 8f);
        Assert.False(Layer(4));
        Assert.True(Layer(2) && Layer(3));
    }

    [Fact]
    public void EveryTreatmentAppliedInTurnBringsTheGiftTheNextButtonAndTheNextScene()
    {
        EnterSpa();
        bool gift = false;
        TallenorSignals.GameGenerGiftSignal.AddOnce(() => gift = true);
        // The plate holds the chosen step's tool only; dropped beside the face it finishes nothing.
        Assert.Null(GameObject.Find("Tool_Mask"));
        HoldOverFace("Tool_Cleanser", 0f, 0f, 300f);
        Assert.Empty(GameData.Instance.listSpaOverCategory);
        Assert.True(Selected("Spa_Cleanser") && Layer(7));

        string[] steps = { "Cleanser", "Mask", "Pimple", "Nosestrip", "Steam", "Pouch", "Concealer", "Perfume" };
        for (int i = 0; i < steps.Length; i++)
        {
            Assert.False(gift);
            if (steps[i] == "Steam") HoldOverFace("Tool_Steam", 8f);
            else HoldOverFace("Tool_" + steps[i], steps[i] == "Perfume" ? 3f : 0f, 0f);
            if (i + 1 < steps.Length) Assert.True(Selected("Spa_" + steps[i + 1]));
            // The pimple step takes the pimples (1) and their squeezed marks (101) off, nothing else.
            if (steps[i] == "Pimple") Assert.True(!Layer(1) && !Layer(101) && Layer(2) && Layer(4) && Layer(5) && Layer(6));
        }
        Assert.True(gift);
        Assert.Contains(AssetCategoryType.Spa_PimpleSwab, GameData.Instance.listSpaOverCategory);
        Assert.All(new[] { 1, 2, 3, 4, 5, 6, 7, 101 }, id => Assert.False(Layer(id)));
        GameSpaSceneManager manager = Object.FindObjectOfType<GameSpaSceneManager>();
        Assert.True(manager.nextButton.transform.localScale.x > 0.5f);

        GameRun.Do("wait 20", "button NextScene", "wait 5");
        Assert.Equal(manager.nextSceneId.GetSceneName(), SceneLoader.CurrentScene);
    }

    [Fact]
    public void DraggingBesideTheClientTurnsItAndLeavingTakesItAway()
    {
        EnterSpa();
        float yaw = Client.transform.localEulerAngles.y;
        GameRun.Do("drag screen 100 0");
        // Half a degree per pixel the other way (the gesture keeps its first pixels to recognise itself).
        Assert.InRange(yaw - Client.transform.localEulerAngles.y, 40f, 50.1f);

        GameRun.Enter(GameSceneID.Map);
        Assert.Null(Client);
        Assert.Null(MVCSContext.firstContext.injectionBinder.GetInstance<GameMakeupController>().mMainMakeupKit);
    }
}
