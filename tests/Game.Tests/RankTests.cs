/*
 * Tests the leaderboard popup opened from the map: where the player ranks among the stored rivals
 * by fans, the league tabs, rank-ups, rivals' progress while the app was closed, replays of a
 * rival's recorded show, and the player's own row. Rivals are read by deserialising each JSON
 * string in the record's video list with LitJson, and one test writes a changed rival back the
 * same way before the list is shown. OpenLeaderboard reuses the map tests' entry with the guide
 * skipped and any extra setup, then presses the rank button and waits for the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RankTests
{
    static GameRecordStateModel Record { get { return GameRun.Record; } }
    static GameObject Popup { get { return GameObject.Find("RankBackground(Clone)"); } }
    /// <summary>
    /// Rows are found by name, RankLine0 to RankLine19, twenty to a page.
    /// </summary>
    static RankItemView Row(int i) { return GameObject.Find("RankLine" + i).GetComponent<RankItemView>(); }

    static void OpenLeaderboard(Action<GameRecordStateModel> setup = null)
    {
        // The guide index is set first, so the extra setup can still change it.
        MapTests.ToMap(r => { r.curGuideIndex = 3; setup?.Invoke(r); });
        GameRun.Do("button RankButton", "wait 1.5");
        Assert.NotNull(Popup);
    }

    [Fact]
    public void TheLeaderboardPlacesThePlayerAmongTheRivalsByFans()
    {
        OpenLeaderboard();
        // No fans yet: below all 99 rivals, on the last row of the first league.
        Assert.Equal(99, Record.rankValue);
        Assert.True(Row(19).isMy);
        Assert.Equal("ME", Row(19).mPlayerName.text);
        Assert.Equal(80, Row(0).rankValue);
        Assert.True(Row(0).fansNum > Row(18).fansNum);

        // The second tab starts at place 40 and does not include the player; its background takes
        // the tab's second sprite.
        GameRun.Do("button table2");
        Assert.Equal(40, Row(0).rankValue);
        Assert.False(Enumerable.Range(0, 20).Any(i => Row(i).isMy));
        var tab = GameObject.Find("table2").GetComponent<RankTableControl>();
        Assert.Same(tab.tablebgs[1], tab.tableBg.sprite);

        GameRun.Do("key Escape", "wait 1");
        Assert.Null(Popup);
        // Closing stores the place that was shown, 99, and resets the count of scenes entered
        // since.
        Assert.Equal(99, Record.RankPopShowLevel);
        Assert.Equal(0, Record.EnterSceneCountWithRankPopClose);
    }

    [Fact]
    public void ARankUpOpensTheLeaderboardOnTheMapAndClimbsIntoTheNextLeague()
    {
        // 3000 fans pass 25 rivals: place 74, the second league.
        MapTests.ToMap(r => { r.curGuideIndex = 3; r.fansValue = 3000; r.ShowCompleteTimes = 1; });
        Assert.NotNull(Popup);
        Assert.Equal(74, Record.rankValue);
        // Place 74 shows as 15th on the map, with the second cup.
        Assert.Equal("15th", GameObject.Find("Map/LVText").GetComponent<Text>().text);
        Assert.Equal("ico_prize_02", GameObject.Find("Map/cupImage").GetComponent<Image>().sprite.name);
        GameRun.Do("wait 5");
        // 74 is the fifteenth row (index 14) of the page of places 60 to 79.
        Assert.True(Row(14).isMy);
        Assert.Equal(60, Row(0).rankValue);
        // The rank-up records the league achievement and the rank story, and the mentor tells it.
        Assert.True(Record.HasKey("LeagueAchievements_4"));
        Assert.True(Record.HasKey("RankStoryFirst"));
        Assert.Equal(GameLocalization.Get("txt_story_1_mentor_6"), GameObject.Find("GameRoot/mentorDialogLeft").GetComponentInChildren<Text>().text);
        GameRun.Do("wait 9", "tap CloseButton", "wait 1");
        Assert.Null(Popup);
        // Closing stores 74 as the place last shown.
        Assert.Equal(74, Record.RankPopShowLevel);
    }

    [Fact]
    public void RivalsProgressWhileAwayAndWatchingOneClearsItsNewFlag()
    {
        // Setting the fifth story as already seen keeps the map from opening it over the popup.
        MapTests.ToMap(r => { r.curGuideIndex = 3; r.ShowCompleteTimes = 5; r.SetData("RecordFifthStory", 1); r.rankValue = 99; });
        var before = Rivals().ToDictionary(v => v.showName, v => v.fansNum);
        // Two days away: 15 draws, every rival drawn gains fans (the player's own draw is skipped).
        Record.CloseAppTime = DateTime.Now.AddDays(-2);
        GameRun.Do("focus on");
        Assert.InRange(Rivals().Count(v => v.fansNum > before[v.showName]), 14, 15);

        string played = null;
        // Keeps the JSON of the show that was asked to play.
        GameData.Instance.playRecordVideoSignal.AddListener((json, own) => played = json);
        GameRun.Do("button RankButton", "wait 1.5");
        RankItemView row = Row(3);
        string name = row.mPlayerName.text;
        // The video button's first child is the new flag.
        Assert.True(row.videoButton.transform.GetChild(0).gameObject.activeSelf);
        GameRun.Do("tap RankLine3");
        Assert.False(Rivals().First(v => v.showName == name).isNew);
        Assert.False(row.videoButton.transform.GetChild(0).gameObject.activeSelf);
        Assert.Contains("\"showName\":\"" + name + "\"", played);
        Assert.Equal(name, GameData.Instance.curVideoName);
        // Watching one show raises the watched count to 1.
        Assert.Equal(1, Record.GetInt("RankVideoWatchedNum"));
    }

    [Fact]
    public void ARowsShowPlaysOnTheStageOverTheMapAndReturnsToTheLeaderboard()
    {
        OpenLeaderboard();
        string name = Row(3).mPlayerName.text;
        var rivals = Rivals().ToList();
        // A rival's index in the parsed list is also its index in the record's video list, so the
        // changed copy can be written back in place.
        int at = rivals.FindIndex(v => v.showName == name);
        RecordVideoData rival = rivals[at];
        // Rivals' effects are made in random time order: one listed after a later one plays at its own time.
        rival.danceEffectData = new List<string> { "40,Light_Effect_1", "6,Particle_stage_star_01" };
        Record.RankVideoList[at] = JsonMapper.ToJson(rival);
        var firedAt = new Dictionary<string, int>();
        string back = null;
        // Notes the time index at which each effect fires during playback.
        GameData.Instance.curDanceItemSelectSignal.AddListener((step, effect) => { if (step == DanceStep.PlayDance) firedAt[effect] = GameData.Instance.curTimeIndex; });
        TallenorSignals.GameCommonNameButtonSignal.AddListener(n => back = n);
        GameRun.Do("tap RankLine3", "wait 1");
        Assert.Equal("Map", SceneLoader.CurrentScene);
        Assert.NotNull(GameObject.Find("Show"));
        Assert.True(GameData.Instance.isPlayingRecord);
        Assert.Equal(name, GameData.Instance.curRecordVideoData.showName);
        // Waits up to 30 s for the show's back button signal.
        GameRun.RunUntil(() => back == "VideoBack", 30f);
        Assert.Equal(2, firedAt.Count);
        Assert.InRange(firedAt["Particle_stage_star_01"], 6, 8); // a frame is two time steps
        Assert.InRange(firedAt["Light_Effect_1"], 40, 42);
        GameRun.Do("wait 0.5");
        Assert.Null(GameObject.Find("Show"));
        Assert.NotNull(Popup);
        // The show object is gone and the popup is back, so the replay returned to the
        // leaderboard.
        Assert.False(GameData.Instance.isPlayingRecord);

        // The back key while a show plays leaves the show, not the map.
        GameRun.Do("tap RankLine3", "wait 1", "key Escape", "wait 1");
        Assert.Null(GameObject.Find("Show"));
        Assert.NotNull(Popup);
        Assert.Equal("Map", SceneLoader.CurrentScene);
    }

    static System.Collections.Generic.IEnumerable<RecordVideoData> Rivals()
    {
        // Each call parses the strings into new objects, so editing them does not change the
        // record.
        return Record.RankVideoList.Select(s => JsonMapper.ToObject<RecordVideoData>(s)).ToList();
    }

    [Fact]
    public void ThePlayersOwnRowRenamesAndItsAvatarOpensTheFaceDesigner()
    {
        OpenLeaderboard();
        GameRun.Do("tap RankBackground(Clone)/uiParent/rankPar/rankGride/RankLine19/mPlayerName", "type Zoe", "tap HomeEditNameOk");
        // The typed name replaces the row's text and becomes the character's name.
        Assert.Equal("Zoe", Row(19).mPlayerName.text);
        Assert.Equal("Zoe", GameData.Instance.curCharacterName);

        GameRun.Do("tap RankBackground(Clone)/uiParent/rankPar/rankGride/RankLine19/Image_Avatar_BG");
        // The player's avatar leads to the Shaping scene.
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Shaping", 10f);
        Assert.Equal("Shaping", SceneLoader.CurrentScene);
    }
}
