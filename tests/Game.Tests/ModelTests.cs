using System.Collections.Generic;
using Xunit;

/// <summary>The game's saved record and session data.</summary>
public class ModelTests
{
    [Fact]
    public void TheSavedRecordComesBackAfterARestart()
    {
        string data = GameRun.Boot();
        GameRun.Record.currentStar = 2;
        GameRun.Record.SetData("FansBar", 7);
        GameRun.Record.SetData("RecordSecondStory", true);
        GameRun.Record.GetCharacterFaceRecordList = new List<string> { "Eye,3", "Nose,1" };
        GameRun.Do("quit");

        GameRun.Boot(data);
        Assert.Equal(2, GameRun.Record.currentStar);
        Assert.Equal(7, GameRun.Record.GetInt("FansBar"));
        Assert.True(GameRun.Record.HasKey("RecordSecondStory"));
        // GameMainController restores the face design from the record at boot.
        Assert.Equal(new List<string> { "Eye,3", "Nose,1" }, GameData.Instance.GetDesingFaceDataList());
    }

    [Fact]
    public void SessionDataFollowsItsRules()
    {
        GameRun.Boot();
        GameData data = GameData.Instance;
        data.AddRvGetButtonDatas("hair_003_2");
        Assert.True(data.GetExistRvButtonData("hair_003_2"));
        Assert.False(data.GetExistRvButtonData("hair_004_2"));
        data.ClearExistRvButtonData();
        Assert.False(data.GetExistRvButtonData("hair_003_2"));

        Assert.True(data.IsDefaultDress("head_001"));
        Assert.False(data.IsDefaultDress("hair_003_2"));

        Assert.Equal("Spa_Nosestrip", data.GetNextSpaCategoryName(AssetCategoryType.Spa_PimpleSwab));
        Assert.Equal(string.Empty, data.GetNextSpaCategoryName(AssetCategoryType.Spa_Perfume));
    }
}
