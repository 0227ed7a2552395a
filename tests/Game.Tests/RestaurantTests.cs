/*
 * Tests the restaurant's food mini-games. Dragging a food from the catalog onto the table opens
 * its game, and the tests play it through taps, swipes and screen drags until the food is eaten
 * for stars. The class keeps every star value in a list through a listener added on entry and
 * removed in Dispose, which xUnit calls after each test, so the listener does not outlive its
 * test. Posts counts the photo feed's items so a test can check one photo per visit.
 */
using System;
using System.Collections.Generic;
using strange.extensions.context.impl;
using UnityEngine;
using Xunit;

// Screen positions of the catalog's foods and the table's circle: see host/Tables/Restaurant.cs.
public class RestaurantTests : IDisposable
{
    readonly List<int> stars = new List<int>();
    /// <summary>
    /// Held in a field so Dispose removes the same delegate that was added.
    /// </summary>
    readonly Action<int, int> onStars;

    public RestaurantTests() { onStars = (count, value) => stars.Add(value); }

    public void Dispose() { TallenorSignals.GenerateStarSingal.RemoveListener(onStars); }

    static GameData Data { get { return GameData.Instance; } }
    static int Posts { get { return MVCSContext.firstContext.injectionBinder.GetInstance<StagramStateModel>().ItemsCount(); } }
    static bool Open(string popup) { return GameObject.Find(popup) != null; }

    void EnterRestaurant(params GameProductId[] bought)
    {
        GameRun.BootToMap(null, bought);
        // Added before entering, so stars from the whole visit are caught.
        TallenorSignals.GenerateStarSingal.AddListener(onStars);
        GameRun.Enter(GameSceneID.Restaurant);
    }

    [Fact]
    public void AnEggDroppedOnTheTableIsCrackedCutAndEatenForStarsAndOnePhotoAVisit()
    {
        EnterRestaurant();
        int posts = Posts;
        GameRun.Do("drag BoiledEgg -447 -300");
        Assert.False(Open("Feed_Game_Egg")); // let go short of the circle

        // The same horizontal offset carried 496 units down reaches the table circle and opens the
        // egg game with its top bar and back button.
        GameRun.Do("drag BoiledEgg -447 -496");
        Assert.True(Open("Feed_Game_Egg") && Open("Feed_Game_Egg_TopUI") && Open("RestaurantBackGame"));
        for (int i = 0; i < 4; i++) GameRun.Do("tap RestaurantGameEggCK");
        GameRun.Do("wait 2", "drag screen 0 -300", "wait 2");
        Assert.True(Open("Feed_Game_Egg")); // four taps do not crack it open

        // The fifth tap cracks the egg.
        GameRun.Do("tap RestaurantGameEggCK", "wait 2");
        GameRun.Seed(1); // the snapshot's 70 % chance comes out yes
        GameRun.Do("drag screen 0 -300", "wait 4");
        Assert.False(Open("Feed_Game_Egg") || Open("RestaurantBackGame"));
        // One egg gives a single star value of 35 and one new photo.
        Assert.Equal(new[] { 35 }, stars);
        Assert.Equal(posts + 1, Posts);

        // A second egg in the same visit gives stars again, but the photo count stays one above
        // the start.
        GameRun.Do("drag BoiledEgg -447 -496");
        for (int i = 0; i < 5; i++) GameRun.Do("tap RestaurantGameEggCK");
        GameRun.Do("wait 2");
        GameRun.Seed(1);
        GameRun.Do("drag screen 0 -300", "wait 4");
        Assert.Equal(2, stars.Count);
        Assert.Equal(posts + 1, Posts);
    }

    [Fact]
    public void ALockedFoodOpensAfterARewardedVideo()
    {
        EnterRestaurant();
        var salad = GameObject.Find("Salad").GetComponent<RestaurantCagItemView>();
        // A locked salad shows either the lock or the free badge.
        Assert.True(salad.LockObj.activeSelf || salad.GetFree.activeSelf);
        GameRun.Do("tap Salad");
        // Tapping it records the rewarded video for the salad and clears both marks, so it can be
        // dragged.
        Assert.True(Data.GetExistRvButtonData("Restaurant_Salad"));
        Assert.False(salad.LockObj.activeSelf || salad.GetFree.activeSelf);
        GameRun.Do("drag Salad -447 -366");
        Assert.True(Open("Feed_Game_Salad"));
    }

    [Fact]
    public void ASaladIsCutDroppedGratedDressedAndDecoratedThenEaten()
    {
        // All items are bought, so no food is locked.
        EnterRestaurant(GameProductId.AllItems);
        GameRun.Do("drag Salad -447 -366", "wait 1");
        foreach (string dir in new[] { "down", "right", "down", "down", "right", "right" }) GameRun.Do("swipe " + dir, "wait 1");
        GameRun.Do("drag screen -200 0", "wait 2");       // knife pushes the pieces into the bowl
        GameRun.Do("drag screen 200 0 2", "wait 1");      // cheese
        GameRun.Do("drag screen 0 -200 1", "wait 2");     // sauce
        Assert.False(Open("RestaurantGameButtonClick"));
        GameRun.Do("drag Tomato 600 0", "wait 1");         // dropped off the bowl
        // A topping let go off the bowl adds no food.
        Assert.Empty(Data.porridgeAddFoods);
        GameRun.Do("drag Orange -350 -200", "wait 1");
        // The orange on the bowl is recorded as a decoration and as one added food.
        Assert.Equal(new[] { SaladDecorateType.Orange }, Data.SaladTypeRecords);
        Assert.Single(Data.porridgeAddFoods);

        // The done button ends the game with 35 stars and clears the decoration records.
        GameRun.Do("tap RestaurantGameButtonClick", "wait 4");
        Assert.False(Open("Feed_Game_Salad"));
        Assert.Equal(new[] { 35 }, stars);
        Assert.Empty(Data.SaladTypeRecords);
    }

    [Fact]
    public void ABananaIsPeeledByFourDownSwipesAndSlicedBySixUnlessEatenRaw()
    {
        EnterRestaurant(GameProductId.AllItems);
        // A slow drag onto the table: a fast one is also a down-left swipe, a first peel.
        GameRun.Do("drag Banana -447 -236 2", "wait 1", "swipe up", "wait 1");
        for (int i = 0; i < 4; i++) GameRun.Do("swipe down", "wait 1");
        GameRun.Do("wait 3");
        // The game decides whether the peeled banana is eaten raw, and the test follows either
        // branch.
        bool raw = Data.curRestaurantEatType == RestaurantEatType.Raw;
        Assert.Equal(raw, !Open("Feed_Game_Banana"));
        if (!raw)
        {
            // Five more down swipes leave the game open and the sixth finishes the slicing.
            for (int i = 0; i < 5; i++) GameRun.Do("swipe down", "wait 1");
            Assert.True(Open("Feed_Game_Banana"));
            GameRun.Do("swipe down", "wait 2");
            Assert.False(Open("Feed_Game_Banana"));
        }
        GameRun.Do("wait 3");
        Assert.Equal(new[] { 35 }, stars);
    }

    [Fact]
    public void BackFromAMiniGameClearsItAndShowsTheCatalogAgain()
    {
        EnterRestaurant();
        Transform catalog = GameObject.Find("catalogParent").transform;
        GameRun.Do("drag BoiledEgg -447 -496", "wait 1");
        // The catalog slides 200 units aside while a game is open and returns to 0 after going
        // back.
        Assert.Equal(200f, catalog.localPosition.x, 1);
        GameRun.Do("key Escape", "wait 1");
        Assert.Equal("Restaurant", SceneLoader.CurrentScene);
        Assert.False(Open("Feed_Game_Egg") || Open("Feed_Game_Egg_TopUI") || Open("RestaurantBackGame"));
        Assert.Equal(0f, catalog.localPosition.x, 1);

        GameRun.Do("drag Juice -200 24");
        Assert.True(Open("Feed_Game_Juice")); // not built: its blank prefab
        GameRun.Do("tap RestaurantBackGame", "wait 1");
        Assert.False(Open("Feed_Game_Juice"));
        // Leaving games unfinished gives no stars.
        Assert.Empty(stars);
    }
}
