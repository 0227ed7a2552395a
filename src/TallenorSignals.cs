/*
 * Holds the game's shared signals as public static readonly fields. Any view or command that names
 * a field reaches the same instance, whether it adds listeners or dispatches. The static
 * constructor runs once, when the class is first touched and after every field initializer. It
 * hooks EngineLoop.Resetting, and on each reset it finds every public static field by reflection
 * and strips that signal's listeners. The signal objects themselves stay in place, so references
 * to them stay valid, but listeners must be added again after a reset.
 */
using System.Reflection;
using UnityEngine;
using strange.extensions.signal.impl;

/// <summary>The game's global signals: one shared instance each, used by views, scene managers and commands.</summary>
public static class TallenorSignals
{
    // A reset of the engine destroys every listener's object, so the listeners go too.
    static TallenorSignals()
    {
        // The handler is added once per domain, because a static constructor runs only once. It is
        // registered only after some code first reads a signal, which is harmless because no
        // listener can exist before that.
        EngineLoop.Resetting += () => {
            // Only public static fields are found, so a signal declared private or non-static
            // would keep its listeners across a reset. Every field found is cast to BaseSignal, so
            // a new public static field of any other type would make this handler throw
            // InvalidCastException on reset. GetValue(null) reads a static field, and because
            // every field is readonly, the same instances are cleared each time.
            foreach (FieldInfo field in typeof(TallenorSignals).GetFields(BindingFlags.Public | BindingFlags.Static))
                ((BaseSignal)field.GetValue(null)).RemoveAllListeners();
        };
    }

    public static readonly Signal<MoveType> ClinicItemUpDownStateSignal = new Signal<MoveType>();
    public static readonly Signal<GameClinicItemId> ClinicPlayAniSignal = new Signal<GameClinicItemId>();
    /// <summary>
    /// The payload types of DownEventSignal, DragGestureSignal, PinchGestureSignal,
    /// SwipeGestureSignal and UpEventSignal are the argument types of FingerGestures' OnFingerDown,
    /// OnDrag, OnPinch, OnSwipe and OnFingerUp events, so a handler of each event can pass its
    /// argument straight on.
    /// </summary>
    public static readonly Signal<FingerDownEvent> DownEventSignal = new Signal<FingerDownEvent>();
    public static readonly Signal<DragGesture> DragGestureSignal = new Signal<DragGesture>();
    public static readonly Signal<bool> EnableFingerGestureSignal = new Signal<bool>();
    public static readonly Signal<string> GameCommonNameButtonSignal = new Signal<string>();
    public static readonly Signal GameGenerGiftSignal = new Signal();
    public static readonly Signal<int, int> GenerateStarSingal = new Signal<int, int>();
    public static readonly Signal<int, Vector3> GymClickButtonSignal = new Signal<int, Vector3>();
    public static readonly Signal GymClickPerfectSignal = new Signal();
    public static readonly Signal<int, Vector3> GymGenerateStarSignal = new Signal<int, Vector3>();
    public static readonly Signal GymMissSignal = new Signal();
    public static readonly Signal GymSelectGrade = new Signal();
    public static readonly Signal<int> GymShowSendScoreSignal = new Signal<int>();
    public static readonly Signal<TallenorCharacterData> InitCharacterSignal = new Signal<TallenorCharacterData>();
    public static readonly Signal<TallenorAssetData> InitMakeupDragToolViewSignal = new Signal<TallenorAssetData>();
    public static readonly Signal<TallenorUICategoryData> InitUICategoryButtonSignal = new Signal<TallenorUICategoryData>();
    public static readonly Signal<TallenorAssetData> InitUICategoryItemButtonSignal = new Signal<TallenorAssetData>();
    public static readonly Signal<bool> IsClinicCanDragSignal = new Signal<bool>();
    public static readonly Signal<AssetCategoryType, string> makeupCategoryOverSignal = new Signal<AssetCategoryType, string>();
    public static readonly Signal<GameObject, Vector3> MoveModelByPosSignal = new Signal<GameObject, Vector3>();
    public static readonly Signal<bool> pauseGameSignal = new Signal<bool>();
    public static readonly Signal<PinchGesture> PinchGestureSignal = new Signal<PinchGesture>();
    public static readonly Signal PlaySparyAnimSingal = new Signal();
    public static readonly Signal PlayStandLoopSignal = new Signal();
    public static readonly Signal<DanceStep> processDanceStepSignal = new Signal<DanceStep>();
    public static readonly Signal refreshButtonRvSignal = new Signal();
    public static readonly Signal refreshRankStatusSignal = new Signal();
    public static readonly Signal<Vector3> RestaurantAddItemModeSignal = new Signal<Vector3>();
    public static readonly Signal<RestaurantTipType, bool> RestaurantCommonTip = new Signal<RestaurantTipType, bool>();
    public static readonly Signal<GameRestaurantItemId> RestaurantFinishGameSignal = new Signal<GameRestaurantItemId>();
    public static readonly Signal<int, bool> RestaurantGameChangePrevNextBtnVisibleSignal = new Signal<int, bool>();
    public static readonly Signal<bool> RestaurantGameChangeStepSignal = new Signal<bool>();
    public static readonly Signal RestaurantGameHideArrowTipSignal = new Signal();
    public static readonly Signal RestaurantGameHideDragItemSignal = new Signal();
    public static readonly Signal RestaurantGameHideOKSignal = new Signal();
    public static readonly Signal<int> RestaurantGameShowDragItemSignal = new Signal<int>();
    public static readonly Signal<bool> RestaurantGameShowHideDownHandTipSignal = new Signal<bool>();
    public static readonly Signal RestaurantGameShowOKSignal = new Signal();
    public static readonly Signal<GameRestaurantItemId> RestaurantStartMiniGameSignal = new Signal<GameRestaurantItemId>();
    public static readonly Signal<bool> SalonChangeHairActiveSignal = new Signal<bool>();
    public static readonly Signal SalonChangeMaterialColorSignal = new Signal();
    public static readonly Signal<bool> SalonNextPrevChangeSignal = new Signal<bool>();
    public static readonly Signal<bool> SalonPayItemAnimationSignal = new Signal<bool>();
    public static readonly Signal<bool> SalonPlayIdleAniSignal = new Signal<bool>();
    public static readonly Signal<SalonItemData> SalonSelectItemSignal = new Signal<SalonItemData>();
    public static readonly Signal<int> SalonSetWaterActiveSignal = new Signal<int>();
    public static readonly Signal<int> sceneLockAutoToMiniStore = new Signal<int>();
    public static readonly Signal<bool> sceneLockMaskSignal = new Signal<bool>();
    /// <summary>
    /// Takes the flag first and the category second, the reverse of ShowOrHideToolTipSignal below.
    /// AddListener and Dispatch are typed, so swapping the order fails to compile rather than
    /// sending the values to the wrong parameters.
    /// </summary>
    public static readonly Signal<bool, AssetCategoryType> ShowOrHideSpaPlateSignal = new Signal<bool, AssetCategoryType>();
    public static readonly Signal<AssetCategoryType, bool> ShowOrHideToolTipSignal = new Signal<AssetCategoryType, bool>();
    public static readonly Signal<AssetCategoryType> SpaCategoryOverSignal = new Signal<AssetCategoryType>();
    public static readonly Signal StopPlayStandLoopSignal = new Signal();
    public static readonly Signal<SwipeGesture> SwipeGestureSignal = new Signal<SwipeGesture>();
    public static readonly Signal<TallenorUIButtonId> tallenorUIButtonHandleIdSignal = new Signal<TallenorUIButtonId>();
    /// <summary>
    /// TallenorUIButtonView dispatches its buttonId here when buttonName is empty and the id is not
    /// None.
    /// </summary>
    public static readonly Signal<TallenorUIButtonId> tallenorUIButtonIdSignal = new Signal<TallenorUIButtonId>();
    /// <summary>
    /// TallenorUIButtonView dispatches here in name mode, sending buttonName or, when that is
    /// empty, its GameObject's name.
    /// </summary>
    public static readonly Signal<string> tallenorUIButtonNameSignal = new Signal<string>();
    public static readonly Signal<string> UICategoryButtonSelectByNameSignal = new Signal<string>();
    public static readonly Signal<TallenorUICategoryData> UICategoryButtonSelectSignal = new Signal<TallenorUICategoryData>();
    public static readonly Signal<TallenorAssetData> UICategoryItemButtonSelectSignal = new Signal<TallenorAssetData>();
    public static readonly Signal updatePriceSignal = new Signal();
    public static readonly Signal<FingerUpEvent> UpEventSignal = new Signal<FingerUpEvent>();
}
