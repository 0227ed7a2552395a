/*
 * Wraps the saved player record. Each property reads one field of _data, and each setter writes
 * through Set, which assigns the value and saves at once. The constructor decides whether this is
 * a fresh install and then stamps the current version. Entered scenes are kept as one comma-joined
 * string, and a small key/value store keeps ints, bools and strings in three separate
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using TabTale;

/// <summary>
/// The saved player record (TabTale.GameRecordData, state "GameRecordState"): stars, fans, rank,
/// shows, characters, achievements and a key/value store. Every change is saved at once.
/// </summary>
public class GameRecordStateModel : StateModel<GameRecordData>
{
    const string CurrentVersion = "1.0.0";

    /// <summary>True for the whole first session: no record had been saved before it.</summary>
    public bool AppIsNewInstalled { get; set; }

    /// <summary>
    /// The fresh-install test runs before the version is overwritten below. It compares the stored
    /// version with the default of a newly constructed record.
    /// </summary>
    public GameRecordStateModel()
    {
        // A record that was never saved still holds the default version.
        AppIsNewInstalled = _data.appVersion == new GameRecordData().appVersion;
        // Writes and saves only when the stored version differs, so an up-to-date record is not
        // rewritten at start-up.
        if (_data.appVersion != CurrentVersion)
        {
            _data.appVersion = CurrentVersion;
            Save();
        }
    }

    /// <summary>
    /// Every assignment saves, even when the value is unchanged, so a run of setters saves once per
    /// setter; ref lets one helper write any field of _data.
    /// </summary>
    T Set<T>(ref T field, T value) { field = value; Save(); return value; }

    public string AppVersion { get { return _data.appVersion; } set { Set(ref _data.appVersion, value); } }
    public bool CanShowAds { get { return _data.canShowRv; } set { Set(ref _data.canShowRv, value); } }
    public DateTime CloseAppTime { get { return _data.CloseAppTime; } set { Set(ref _data.CloseAppTime, value); } }
    public int totalTime { get { return _data.totalTime; } set { Set(ref _data.totalTime, value); } }
    public int totalSessionNum { get { return _data.totalSessionNum; } set { Set(ref _data.totalSessionNum, value); } }
    public int totalPurchaseNum { get { return _data.totalPurchaseNum; } set { Set(ref _data.totalPurchaseNum, value); } }
    public int PermissionRequestFlag { get { return _data.permissionRequestFlag; } set { Set(ref _data.permissionRequestFlag, value); } }
    public int curGuideIndex { get { return _data.guideIndex; } set { Set(ref _data.guideIndex, value); } }

    public int currentStar { get { return _data.currentStar; } set { Set(ref _data.currentStar, value); } }
    public int maxStar { get { return _data.maxStar; } set { Set(ref _data.maxStar, value); } }
    public int fansValue { get { return _data.fansValue; } set { Set(ref _data.fansValue, value); } }
    public int levelValue { get { return _data.levelValue; } set { Set(ref _data.levelValue, value); } }
    public int lastLevel { get { return _data.lastLevel; } set { Set(ref _data.lastLevel, value); } }
    public int currentLevelPoint { get { return _data.currentLevelPoint; } set { Set(ref _data.currentLevelPoint, value); } }
    public int lastLevelPoint { get { return _data.lastLevelPoint; } set { Set(ref _data.lastLevelPoint, value); } }
    public int rankValue { get { return _data.rankValue; } set { Set(ref _data.rankValue, value); } }
    public int RankPopShowLevel { get { return _data.RankPopShowLevel; } set { Set(ref _data.RankPopShowLevel, value); } }
    public int EnterSceneCountWithRankPopClose { get { return _data.EnterSceneCountWithRankPopClose; } set { Set(ref _data.EnterSceneCountWithRankPopClose, value); } }
    public int dressSceneTimes { get { return _data.dressSceneTimes; } set { Set(ref _data.dressSceneTimes, value); } }
    public int makeupSceneTimes { get { return _data.makeupSceneTimes; } set { Set(ref _data.makeupSceneTimes, value); } }
    public DateTime dailyTime { get { return _data.dailyTime; } set { Set(ref _data.dailyTime, value); } }
    public bool dailyInvitationShoed { get { return _data.dailyInvitationShoed; } set { Set(ref _data.dailyInvitationShoed, value); } }

    /// <summary>
    /// The list getters return the stored list itself: adding to it changes the record, but no Save
    /// happens until a setter runs.
    /// </summary>
    public List<string> RankVideoList { get { return _data.rankVideoList; } set { Set(ref _data.rankVideoList, value); } }
    public List<string> ShowRecordList { get { return _data.showRecordList; } set { Set(ref _data.showRecordList, value); } }
    public int ShowCompleteTimes { get { return _data.showCompleteTimes; } set { Set(ref _data.showCompleteTimes, value); } }
    public int ShowVideoTotalNum { get { return _data.showVideoTotalNum; } set { Set(ref _data.showVideoTotalNum, value); } }
    public int ShowTeachStep { get { return _data.showTeachStep; } set { Set(ref _data.showTeachStep, value); } }

    public int GetCharacterRecordIndex { get { return _data.characterRecordIndex; } set { Set(ref _data.characterRecordIndex, value); } }
    public List<string> GetCharacterRecordDataList { get { return _data.characterRecordList; } set { Set(ref _data.characterRecordList, value); } }
    public List<string> GetCharacterFaceRecordList { get { return _data.characterFaceRecordList; } set { Set(ref _data.characterFaceRecordList, value); } }

    public List<string> dressupAchievementsList { get { return _data.dressupAchievementsList; } set { Set(ref _data.dressupAchievementsList, value); } }
    public List<string> makeupAchievementsList { get { return _data.makeupAchievementsList; } set { Set(ref _data.makeupAchievementsList, value); } }
    public List<int> danceMovesAchievementsList { get { return _data.danceMovesAchievementsList; } set { Set(ref _data.danceMovesAchievementsList, value); } }

    /// <summary>
    /// Read-only here; this class has no setter for the rate-us flag.
    /// </summary>
    public bool getCanRateus() { return _data.canRateUs; }
    public bool firstMainEndRateUsUsed { get { return _data.firstMainEndRateUsUsed; } set { Set(ref _data.firstMainEndRateUsUsed, value); } }

    // Scenes entered at least once, kept as "Restaurant,Shaping,...".
    public bool firstEnterScene(GameSceneID id)
    {
        // A scene counts as first-entered while its name is absent from the stored list.
        return !EnteredScenes().Contains(id.ToString());
    }

    /// <summary>
    /// A value of true marks the scene as not yet entered and removes its name; false marks it
    /// entered and adds its name.
    /// </summary>
    public void SetFirstEnteredScene(GameSceneID id, bool value)
    {
        List<string> entered = EnteredScenes();
        // Removing before adding keeps each name at most once: marking Shaping entered twice on
        // "Restaurant" still gives "Restaurant,Shaping".
        entered.Remove(id.ToString());
        if (!value)
            entered.Add(id.ToString());
        _data.firstEnterScenes = string.Join(",", entered);
        Save();
    }

    List<string> EnteredScenes()
    {
        // Empty entries are dropped, so an empty string gives an empty list rather than one blank
        // name.
        return new List<string>(_data.firstEnterScenes.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
    }

    // Key/value store: one dictionary per value type.
    public bool HasKey(string key)
    {
        // A key counts as present if any of the three dictionaries holds it. The dictionaries are
        // independent, so one key can hold an int and a string at the same time.
        return _data.intKeyValueDic.ContainsKey(key) || _data.stringKeyValueDic.ContainsKey(key) || _data.boolKeyValueDic.ContainsKey(key);
    }

    public int GetInt(string key)
    {
        int value;
        // A missing key reads as 0, the same as a stored 0; GetString likewise returns an empty
        // string for a missing key.
        return _data.intKeyValueDic.TryGetValue(key, out value) ? value : 0;
    }

    public string GetString(string key)
    {
        string value;
        return _data.stringKeyValueDic.TryGetValue(key, out value) ? value : string.Empty;
    }

    /// <summary>
    /// Each write saves at once; writing a key here leaves any value of the same key in the other
    /// two dictionaries in place.
    /// </summary>
    public void SetData(string key, int value) { _data.intKeyValueDic[key] = value; Save(); }
    public void SetData(string key, bool value) { _data.boolKeyValueDic[key] = value; Save(); }
    public void SetData(string key, string value) { _data.stringKeyValueDic[key] = value; Save(); }
}
