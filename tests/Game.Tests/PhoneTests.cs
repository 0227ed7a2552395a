using System.IO;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

// The phone feed ("Panel_mobile"), the photo scene's sticker photo and the save into the feed.
public class PhoneTests
{
    /// <summary>
    /// Resolved on every call, so after a reboot it reads the new context's models.
    /// </summary>
    static T Get<T>() { return MVCSContext.firstContext.injectionBinder.GetInstance<T>(); }
    static StagramStateModel Feed { get { return Get<StagramStateModel>(); } }

    static void OpenPhone()
    {
        GameRun.Do("wait 3", "button Phone", "wait 1");
        Assert.NotNull(GameObject.Find("Panel_mobile(Clone)"));
    }

    [Fact]
    public void ThePhoneListsThePostsAndDeletesOneOnlyAfterConfirmingEvenAfterARestart()
    {
        string data = GameRun.BootToMap();
        GameMainController.Instance.SaveImageByTexture(new Texture2D(4, 3));
        // This reuses the newest photo's image; the feed lists its newest item first.
        GameMainController.Instance.SaveVideoStagramMessage(Feed.GetItems()[0].imageUrl, "{}"); // a show's post
        GameMainController.Instance.SaveImageByTexture(new Texture2D(4, 3));
        string first = Feed.GetItems()[0].imageUrl;
        OpenPhone();
        Assert.NotNull(GameObject.Find("Panel_mobile(Clone)/itemGird/0"));
        // Three posts, newest first: index 0 is the second photo, 1 the show's post, 2 the first
        // photo.
        Assert.NotNull(GameObject.Find("Panel_mobile(Clone)/itemGird/2"));

        // "No" keeps all three posts.
        GameRun.Do("tap Panel_mobile(Clone)/itemGird/1/Bottom/Deleted_Item", "tap Panel_mobile(Clone)/SecondSurePanel/No", "wait 1");
        Assert.Equal(3, Feed.ItemsCount());
        GameRun.Do("tap Panel_mobile(Clone)/itemGird/1/Bottom/Deleted_Item", "tap Panel_mobile(Clone)/SecondSurePanel/Yes", "wait 1");
        Assert.Equal(2, Feed.ItemsCount());
        // Row 1 was the show's post, and it is the one removed.
        Assert.DoesNotContain(Feed.GetItems(), item => item.IsVideoStagram);
        GameRun.Do("quit");

        // Booting with the same data folder shows that the deletion was saved.
        GameRun.Boot(data);
        Assert.Equal(2, Feed.ItemsCount());
        Assert.Equal(first, Feed.GetItems()[0].imageUrl);
    }

    [Fact]
    public void ThePhoneLeadsToThePhotoSceneWhereAStickerPhotoIsSavedIntoTheFeed()
    {
        string data = GameRun.BootToMap();
        OpenPhone();
        GameRun.Do("tap Panel_mobile(Clone)/Enter_Photo");
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Photo" && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal("Photo", SceneLoader.CurrentScene);
        Assert.Equal(EnteySceneClickType.From_Phone_Click, GameData.Instance.ClickEnteySceneType);

        // A sticker dragged off the strip lands on the photo, selected; its border drag scales it.
        GameRun.Do("drag sticker1 -200 150");
        GameObject sticker = GameObject.Find("Photo/StagramPhoto/PhotoRoot/PhotoMask/MainPhoto/sticker1");
        Assert.NotNull(sticker);
        // The strip still holds its own sticker1 after one was placed on the photo.
        Assert.NotNull(GameObject.Find("Photo/StagramPhoto/Stickers/sticker1"));
        GameRun.Do("drag right_bottom_btn 60 60");
        Assert.NotEqual(1f, sticker.transform.localScale.x);

        GameRun.Do("tap Save_Photo");
        Assert.Equal(1, Feed.ItemsCount());
        string name = Feed.GetItems()[0].imageUrl;
        // The saved file is named _shot_ followed by digits and .png.
        Assert.Matches("^_shot_\\d+\\.png$", name);
        Assert.True(File.Exists(Path.Combine(data, name)));
        // The save ends with SaveImageOverSignal, which closes the photo popup.
        Assert.Null(GameObject.Find("Photo/StagramPhoto"));
        Assert.True(GameData.Instance.mNeedShowStagram);
        // Then back to the map, where the feed opens on the photo.
        GameRun.Do("wait 6");
        Assert.Equal("Map", SceneLoader.CurrentScene);
        Assert.NotNull(GameObject.Find("Panel_mobile(Clone)/itemGird/0"));
        Assert.False(GameData.Instance.mNeedShowStagram);
    }

    [Fact]
    public void APhotoSavedFromOutsideTheFeedIsCopiedIntoItAndTheSaverIsTold()
    {
        string data = GameRun.BootToMap();
        string cached = Path.Combine(Application.temporaryCachePath, "shot_1.png");
        File.WriteAllBytes(cached, new Texture2D(4, 3).EncodeToPNG());
        int over = 0;
        Get<SaveImageOverSignal>().AddListener(() => over++);

        // The file is copied from the temporary cache into the data folder under the same name.
        Get<SaveImageSignal>().Dispatch(cached);

        // Exactly one save-over signal per save.
        Assert.Equal(1, over);
        Assert.Equal("shot_1.png", Feed.GetItems()[0].imageUrl);
        Assert.True(File.Exists(Path.Combine(data, "shot_1.png")));
    }

    [Fact]
    public void AnAlbumPickThatCannotBeReadAnswersWithAnEmptyPathAndWritesNothing()
    {
        string data = GameRun.BootToMap();
        // Off Android the command picks its own test image: here it is missing.
        string picked = Application.dataPath + "/TallenorCommon/CommonTools/Textures/texture_loading_indicator.png";
        if (File.Exists(picked)) File.Delete(picked);
        var answers = new System.Collections.Generic.List<string>();
        Get<ResultPickImageByAlbumSignal>().AddListener(d => answers.Add(d.targetIconPaths[0]));
        // The system grants at random off Android: with this seed some of the tries are granted.
        GameRun.Seed(1);
        for (int i = 0; i < 4; i++)
        {
            // The flag is reset before each try, so every try asks for permission again.
            GameRun.Record.PermissionRequestFlag = 0;
            Get<RequestPickImageByAlbumSignal>().Dispatch();
            GameRun.Do("wait 3");
        }

        // Every try, granted or not, answers with an empty path.
        Assert.Equal(new[] { "", "", "", "" }, answers);
        Assert.Empty(Directory.GetFiles(data, "albumtexture_*"));
    }
}
