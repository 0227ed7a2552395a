/*
 * Tests the map screen: panning against its soft edges, opening venues, tinting of locked venues,
 * the star bar, the place badge and the portrait, the tutorial and story dialogs, the daily timer
 * and the debug keys. ToMap is the shared entry, and the rank tests use it too. It boots with any
 * bought products, lets the test shape the saved record before the game leaves the cover page,
 * then runs three seconds for the intro slide. Because the setup runs between boot and start, its
 * values are in place when the map opens. GuideOver sets the guide index that marks the tutorial
 * as done.
 */
using System;
using System.IO;
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    static GameRecordStateModel Record { get { return GameRun.Record; } }
    static GameObject Buildings { get { return GameObject.Find("Map/mapBuildingParent"); } }
    /// <summary>
    /// Reads the text in a dialog under GameRoot. The side defaults to the mentor's left dialog;
    /// the story test passes the player's and the mentor's right-hand ones.
    /// </summary>
    static string Mentor(string side = "mentorDialogLeft") { return GameObject.Find("GameRoot/" + side).GetComponentInChildren<Text>().text; }

    /// <summary>Boots, lets the test set the saved record, goes to the map and waits out the intro slide.</summary>
    public static void ToMap(Action<GameRecordStateModel> setup, params GameProductId[] bought)
    {
        GameRun.Boot(null, bought);
        // Runs after boot and before the cover page is left; a null setup is skipped.
        setup?.Invoke(Record);
        GameRun.StartFromCoverPage();
        EngineLoop.Run(3f);
    }

    /// <summary>
    /// Index 3 is the value the tutorial test finds once the guide is over, so setting it skips the
    /// first-time tutorial.
    /// </summary>
    static void GuideOver(GameRecordStateModel r) { r.curGuideIndex = 3; }

    [Fact]
    public void DraggingPansTheMapAndItSpringsBackToTheSoftEdge()
    {
        ToMap(GuideOver);
        // After the intro slide the map rests on its right soft edge, 400 canvas units = 4 world units.
        Assert.Equal(4f, Buildings.transform.position.x, 2);
        GameRun.Do("drag screen -300 0");
        float moved = Buildings.transform.position.x;
        // A 300-unit drag to the left moves the map off 4 but not much past the left edge at -4.
        Assert.InRange(moved, -4.01f, 3f);
        // A second drag overshoots the left edge; after half a second the map has settled at -4,
        // the mirror of the right edge at 4.
        GameRun.Do("drag screen -300 0", "wait 0.5");
        Assert.Equal(-4f, Buildings.transform.position.x, 2);
        GameRun.Do("drag screen 100 0", "wait 0.5");
        // Dragging back to the right moves the map off the edge, and venue buttons are enabled
        // again once the motion has settled.
        Assert.True(Buildings.transform.position.x > -4f);
        Assert.True(Buildings.GetComponentInChildren<MapLevelButtonView>().enableButton);
    }

    [Fact]
    public void AShortDragOfTheMapReleasedOverAVenueDoesNotOpenIt()
    {
        ToMap(GuideOver);
        GameObject venue = GameObject.Find("Map_Dressup");
        // Down on the venue, a few drag steps (fewer than the button's own drag guard counts),
        // then up and the click the event system sends on release over the same button.
        Vector2 p = GameHost.ScreenPos(venue), step = new Vector2(-30f, 0f);
        // Touches and pointer events are fed by hand so the drag stays short: three steps of 30
        // units, 90 in all, with one engine step after each.
        Input.SetTouches(p);
        EventSystem.current.Send(venue, PointerEvent.Down, p);
        EngineLoop.Step();
        for (int i = 0; i < 3; i++)
        {
            p += step;
            Input.SetTouches(p);
            EventSystem.current.Send(venue, PointerEvent.Drag, p, step);
            EngineLoop.Step();
        }
        // The map has followed the finger even though the press started on the venue.
        Assert.True(Buildings.transform.position.x < 4f);
        Input.SetTouches();
        EventSystem.current.Send(venue, PointerEvent.Up, p);
        // The click comes after the up, as the event system sends it on release; the venue must
        // still not open.
        EventSystem.current.Send(venue, PointerEvent.Click, p);
        GameRun.Do("wait 2");
        Assert.Equal("Map", SceneLoader.CurrentScene);
        // A scale of 1 shows that no zoom-in started; a tap afterwards zooms the buildings past
        // 1.2.
        Assert.Equal(1f, Buildings.transform.localScale.x, 2);
        // Once the drag has coasted out the venue opens on a tap.
        Assert.True(venue.GetComponent<MapLevelButtonView>().enableButton);
        GameRun.Do("tap Map_Dressup");
        Assert.True(Buildings.transform.localScale.x > 1.2f);
    }

    [Fact]
    public void TappingAVenueZoomsInAndLoadsItsScene()
    {
        ToMap(GuideOver);
        GameRun.Do("tap Map_Dressup");
        Assert.True(Buildings.transform.localScale.x > 1.2f);
        // Allows ten seconds for the venue scene to load and its transition to end.
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Dressup" && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal("Dressup", SceneLoader.CurrentScene);
        // The recorded entry type shows the scene was opened by a click on the map.
        Assert.Equal(EnteySceneClickType.From_Map_Click, GameData.Instance.ClickEnteySceneType);

        GameRun.Enter(GameSceneID.Map);
        EngineLoop.Run(3f);
        // The cover page button leaves the map after a two-second wait.
        GameRun.Do("button Map_CoverPage", "wait 2");
        Assert.Equal("CoverPage", SceneLoader.CurrentScene);
    }

    [Fact]
    public void LockedVenuesAreGreyUntilBoughtAndOwningTheFullVersionFillsTheStars()
    {
        ToMap(GuideOver);
        // Locked venues are tinted grey (red channel 0.6 for the spa, 171/255 for the clinic sign)
        // and open ones are full white; the bar counts 0 of 1 stars.
        Assert.Equal(0.6f, GameObject.Find("Map_Spa").GetComponent<Image>().color.r, 2);
        Assert.Equal(171 / 255f, GameObject.Find("Clinic_Sign").GetComponent<Image>().color.r, 2);
        Assert.Equal(1f, GameObject.Find("Map_Dressup").GetComponent<Image>().color.r, 2);
        Assert.Equal("0 / 1", GameObject.Find("Map/txtStar").GetComponent<Text>().text);

        // A second boot with the full version owned removes the tint and fills the single star.
        ToMap(GuideOver, GameProductId.FullVersion);
        Assert.Equal(1f, GameObject.Find("Map_Spa").GetComponent<Image>().color.r, 2);
        Assert.Equal(1f, GameObject.Find("Clinic_Sign").GetComponent<Image>().color.r, 2);
        Assert.Equal("1 / 1", GameObject.Find("Map/txtStar").GetComponent<Text>().text);
    }

    [Fact]
    public void EarnedStarsFlyFromTheirVenueToTheBar()
    {
        // With one completed show the bar's total becomes 2.
        ToMap(r => { GuideOver(r); r.ShowCompleteTimes = 1; });
        Assert.Equal("0 / 2", GameObject.Find("Map/txtStar").GetComponent<Text>().text);
        // Gives the record a star and queues the dress scene as its source; the D key then sends
        // the star off.
        Record.currentStar = 1;
        GameData.Instance.GetStarSceneIDs.Add(GameSceneID.Dress);
        GameRun.Do("key D");
        // The flying star is created under the buildings, and the bar keeps its old count until
        // the star lands.
        GameObject star = GameObject.Find("Map/mapBuildingParent/MapStar(Clone)");
        Assert.NotNull(star);
        Assert.Equal("0 / 2", GameObject.Find("Map/txtStar").GetComponent<Text>().text);
        GameRun.Do("wait 2");
        Assert.Equal("1 / 2", GameObject.Find("Map/txtStar").GetComponent<Text>().text);
        // 1 of 2 stars fills half the bar.
        Assert.Equal(0.5f, GameObject.Find("Map/proStar").GetComponent<Image>().fillAmount, 2);
        Assert.Empty(GameData.Instance.GetStarSceneIDs);
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // detect.
        Assert.True(star == null);
    }

    [Fact]
    public void TheBadgeShowsThePlaceAndThePortraitIsSavedAndShown()
    {
        ToMap(GuideOver);
        // A fresh record shows 20th place and the first cup.
        Assert.Equal("20th", GameObject.Find("Map/LVText").GetComponent<Text>().text);
        Assert.Equal("ico_prize_01", GameObject.Find("Map/cupImage").GetComponent<Image>().sprite.name);
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "characterAvatarImageBig.png")));
        // The round portrait is read back from its file; outside its circle it is see-through.
        Assert.Equal(180, GameData.Instance.avatarImage.texture.width);
        // The corner pixel lies outside the round portrait, so its alpha is 0.
        Assert.Equal(0f, GameData.Instance.avatarImage.texture.GetPixel(0, 0).a);
    }

    [Fact]
    public void TheFirstTimeTutorialLeadsToTheDressShop()
    {
        // Without setup the guide index stays at its start, so the tutorial plays.
        ToMap(null);
        Assert.Equal(GameLocalization.Get("txt_story_1_mentor_1"), Mentor());
        // Each mentor line has given way to the next within nine seconds.
        GameRun.Do("wait 9");
        Assert.Equal(GameLocalization.Get("txt_story_1_mentor_2"), Mentor());
        GameRun.Do("wait 9");
        var focus = GameObject.Find("Map/focusUIParent").transform;
        // The focus ring sits on the dress building at double scale, and its button leads into the
        // dress shop.
        Assert.Equal(GameObject.Find("Map/duBuilding").transform.position, focus.position);
        Assert.Equal(2f, focus.localScale.x);
        GameRun.Do("tap FocusButton");
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Dressup", 10f);
        Assert.Equal("Dressup", SceneLoader.CurrentScene);
    }

    [Fact]
    public void AfterTheFirstShowTheTutorialsLastStepEndsTheGuide()
    {
        // Index 1 resumes the tutorial at the show building.
        ToMap(r => r.curGuideIndex = 1);
        Assert.Equal(GameObject.Find("Map/showBuilding").transform.position, GameObject.Find("Map/focusUIParent").transform.position);
        GameRun.Do("wait 1", "tap FocusButton");
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Show" && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal("Show", SceneLoader.CurrentScene);

        // Marking the show complete and returning to the map brings the last mentor line, after
        // which the guide index becomes 3 and the guide is over.
        Record.ShowCompleteTimes = 1;
        GameRun.Enter(GameSceneID.Map);
        EngineLoop.Run(4f);
        Assert.Equal(GameLocalization.Get("txt_story_1_mentor_7"), Mentor());
        GameRun.Do("wait 10");
        Assert.Equal(3, Record.curGuideIndex);
        Assert.True(GameMainController.Instance.isGuideOver);
    }

    [Fact]
    public void StoriesFollowTheCompletedShows()
    {
        ToMap(r => { GuideOver(r); r.ShowCompleteTimes = 2; });
        // Two completed shows mark the second story as seen and open it with the student's line on
        // the right.
        Assert.True(Record.HasKey("RecordSecondStory"));
        Assert.Equal(GameLocalization.Get("txt_story_2_student_1"), Mentor("playerDialogRight"));
        GameRun.Do("wait 9");
        Assert.Equal(GameLocalization.Get("txt_story_2_mentor_2"), Mentor());
        // The mentor's button leads to the gym.
        GameRun.Do("tap GameRoot/mentorDialogLeft/TxtParent/Image_Button", "wait 3");
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Gym", 10f);
        Assert.Equal("Gym", SceneLoader.CurrentScene);

        // Six shows bring the sixth story, and the map clears the flag saying a show scene has
        // just finished.
        ToMap(r => { GuideOver(r); r.ShowCompleteTimes = 6; GameData.Instance.showSceneComplete = true; });
        Assert.False(GameData.Instance.showSceneComplete);
        Assert.Equal(GameLocalization.Get("txt_story_6_menter_1"), Mentor("mentorDialogRight"));
    }

    [Fact]
    public void TheDailyTimerCountsDownAfterAShow()
    {
        ToMap(GuideOver);
        Transform timer = GameObject.Find("Map/DailyTimer").transform;
        // Before any show the badge is visible and the time text is empty.
        Assert.True(timer.Find("DailyBadge").gameObject.activeSelf);
        Assert.Equal("", timer.Find("TimeText").GetComponent<Text>().text);
        GameRun.Enter(GameSceneID.Show);
        GameRun.Enter(GameSceneID.Map);
        GameRun.Do("wait 1.5");
        timer = GameObject.Find("Map/DailyTimer").transform;
        // A show starts a six-hour countdown, so 1.5 s later it reads 05:59:xx and the badge is
        // hidden.
        Assert.StartsWith("05:59:", timer.Find("TimeText").GetComponent<Text>().text);
        Assert.False(timer.Find("DailyBadge").gameObject.activeSelf);
        // Setting the daily time seven hours back puts it past six hours, so the next update
        // empties the text and shows the badge again.
        Record.dailyTime = DateTime.Now.AddHours(-7);
        GameRun.Do("wait 1");
        Assert.Equal("", timer.Find("TimeText").GetComponent<Text>().text);
        Assert.True(timer.Find("DailyBadge").gameObject.activeSelf);
    }

    [Fact]
    public void DebugKeysFillTheStarsAndSkipToTheCoverPage()
    {
        ToMap(GuideOver);
        // R fills the stars to the maximum; O sets the guide index to 10 and returns to the cover
        // page.
        GameRun.Do("key R");
        Assert.Equal(Record.maxStar, Record.currentStar);
        GameRun.Do("key O", "wait 2");
        Assert.Equal(10, Record.curGuideIndex);
        Assert.Equal("CoverPage", SceneLoader.CurrentScene);
    }
}
