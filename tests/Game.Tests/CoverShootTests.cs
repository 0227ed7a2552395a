/*
 * Plays the CoverShoot scene through GameRun and checks it through found objects, the camera's
 * position and the shot_*.png files in Application.temporaryCachePath. ShootThree boots to the Map
 * with the Photo product, enters the scene, taps a cover and then taps the shot button three
 * times. The tests expect this to leave three files and the result popup. From there the tests
 * follow the popup's buttons. Save keeps one chosen file and adds a post to the phone feed model
 * from the first context. Close deletes the shots and resets the camera for another round. Next
 * leaves for the Restaurant and deletes the shots again.
 */
using System.IO;
using strange.extensions.context.impl;
using TabTale;
using UnityEngine;
using Xunit;

public class CoverShootTests
{
    /// <summary>
    /// Listed again on every read, so each assertion sees the files on disk at that moment.
    /// </summary>
    static string[] Shots { get { return Directory.GetFiles(Application.temporaryCachePath, "shot_*.png"); } }

    // Photo bought: enter from the Map, pick a cover, take three shots; the result popup opens.
    static void ShootThree(string cover = "StartCover_02")
    {
        GameRun.BootToMap(null, GameProductId.Photo);
        GameRun.Do("wait 3", "button Map_CoverShot", "wait 4");
        Assert.Equal("CoverShoot", SceneLoader.CurrentScene);
        GameRun.Do("tap " + cover, "wait 2", "tap Photo_Photoshot", "wait 2", "tap Photo_Photoshot", "wait 2", "tap Photo_Photoshot", "wait 3");
    }

    [Fact]
    public void LockedWithoutPhotoTheStartPopupWaits()
    {
        GameRun.BootToMap();
        GameRun.Do("wait 3", "button Map_CoverShot", "wait 4");
        Assert.Equal("CoverShoot", SceneLoader.CurrentScene);
        Assert.NotNull(GameObject.Find("SceneLockMaskPerfab(Clone)"));
        Assert.Null(GameObject.Find("cover_start(Clone)"));
    }

    [Fact]
    public void ThePickedCoverFramesThreeShotsEachSavedAsItsOwnPng()
    {
        ShootThree();
        var cover = Object.FindObjectOfType<CSCoverControl>();
        Texture bg = cover.transform.Find("photo_bg").GetComponent<MeshRenderer>().material.mainTexture;
        Assert.Equal("cover_bg_02", bg.name);
        Assert.Equal(3, Shots.Length);
        // Only the first byte is checked; 0x89 opens the PNG file signature.
        Assert.All(Shots, f => Assert.Equal(0x89, File.ReadAllBytes(f)[0]));
        Assert.NotNull(GameObject.Find("cover_result(Clone)"));
        Assert.Null(GameObject.Find("Photo_Photoshot"));
        // The camera ended on the head framing.
        Assert.Equal(new Vector3(0f, 1.5f, -1f), GameObject.Find("CoverCamera").transform.localPosition);
    }

    [Fact]
    public void WithoutTheOptionalCoverImageTheBackdropStillFollowsThePick()
    {
        GameRun.BootToMap(null, GameProductId.Photo);
        GameRun.Do("wait 3", "button Map_CoverShot", "wait 4");
        var cover = Object.FindObjectOfType<CSCoverControl>();
        // Clears the private field by name through GameHost.Set, so the pick runs without that
        // image and the backdrop must still switch to the third cover's texture.
        GameHost.Set(cover, "m_SelectedCover", null);
        GameRun.Do("tap StartCover_03", "wait 2", "tap Photo_Photoshot", "wait 2");
        Assert.Equal("cover_bg_03", cover.transform.Find("photo_bg").GetComponent<MeshRenderer>().material.mainTexture.name);
        Assert.Single(Shots);
    }

    [Fact]
    public void SaveKeepsTheChosenPhotoInThePhoneFeedAndReturnsToTheMap()
    {
        ShootThree();
        var feed = MVCSContext.firstContext.injectionBinder.GetInstance<StagramStateModel>();
        int posts = feed.ItemsCount();
        string chosen = GameCoverShootSceneManager.Instance.GetPhotoPath(CoverPhotoID.CS_Cover_01);
        // The path of CS_Cover_01 is read before these taps; after the save, every file left on
        // disk must be that path.
        GameRun.Do("tap ResultCover_01", "tap CS_Result_OK", "wait 1", "tap CS_Result_Save");
        // The save itself (SaveImageSignal -> phone feed -> SaveImageOverSignal) is the phone's.
        GameRun.RunUntil(() => SceneLoader.CurrentScene == "Map" && GameMainController.Instance.SceneTranstionFinished, 10f);
        Assert.Equal("Map", SceneLoader.CurrentScene);
        Assert.Equal(posts + 1, feed.ItemsCount());
        Assert.All(Shots, f => Assert.Equal(chosen, f)); // the other two went with the scene
    }

    // How straight the camera looks at the bone: 1 dead on.
    static float Facing(string bone)
    {
        Transform camera = GameObject.Find("CoverCamera").transform;
        // Both vectors are unit length, so the dot product is the cosine of the angle between
        // them: 0 at a right angle and negative behind the camera; the 0.999 used below is within
        // about 2.6 degrees.
        return Vector3.Dot(camera.forward, (GameObject.Find(bone).transform.position - camera.position).normalized);
    }

    [Fact]
    public void CloseStartsAnotherRoundAndNextLeavesForTheRestaurantDeletingTheShots()
    {
        ShootThree();
        GameRun.Do("tap CS_Result_OK", "wait 1", "tap CS_Result_Close", "wait 4");
        Assert.Empty(Shots);
        // Back to the full body framing, looking at the thigh again.
        Assert.Equal(new Vector3(0f, 1f, -3f), GameObject.Find("CoverCamera").transform.localPosition);
        Assert.True(Facing("Bip001 RThighTwist") > 0.999f && Facing("Bip001 RThighTwist") > Facing("Bip001 Neck"));
        Assert.NotNull(GameObject.Find("cover_start(Clone)"));
        GameRun.Do("tap StartCover_01", "wait 2", "tap Photo_Photoshot", "wait 2");
        Assert.Single(Shots);
        GameRun.Do("tap Next_Screen", "wait 4");
        Assert.Equal("Restaurant", SceneLoader.CurrentScene);
        Assert.Empty(Shots);
    }
}
