/*
 * Holds one session's mutable state as public properties and signals that other code reads, writes
 * and dispatches through directly, plus a few rules computed from GameTables. The constructor
 * makes itself Instance, which GameContext binds, and seeds a dress record per role; the engine
 * reset clears Instance so a later context builds a fresh one. Dance routine slots pair
 * designDanceDataArray and listAvailableDanceItem by index, and the drop and tap handlers fill a
 * slot, then announce it on initDanceListItemDataSignal. Spa, salon, gym and product helpers
 * filter or randomly sample GameTables data.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using strange.extensions.signal.impl;

/// <summary>
/// The game's session state: current scene and selections, per-scene counters and lists, the
/// shared game signals, and the rules over GameTables (characters, face design, RV unlocks,
/// products, salon, spa, gym, dance slots, rank tables).
/// </summary>
public class GameData
{
    public enum DRAGTYPE { beginDrag, drag, endDrag }

    /// <summary>The instance the context binds (the last one created).</summary>
    public static GameData Instance { get; set; }

    // Session state ends with the engine's reset (a restart starts a new session).
    static GameData() { EngineLoop.Resetting += () => Instance = null; }

    /// <summary>
    /// Assigning Instance here means the most recently built GameData wins. Every role except None
    /// gets its own list copied from DefaultDress by ToList, so editing one role's record leaves
    /// other roles and the table unchanged.
    /// </summary>
    public GameData()
    {
        Instance = this;
        foreach (GameCharacterTypes role in System.Enum.GetValues(typeof(GameCharacterTypes)))
            if (role != GameCharacterTypes.None)
                GetCharacterDic[role] = new TallenorCharacterRecordData { selfCharacterType = role, dressRecord = GameTables.DefaultDress.ToList() };
    }

    #region Scenes, app and player
    public bool AppIsNewInstalled { get; set; }
    public GameSceneID CurSceneID { get; set; }
    public GameSceneID lastSceneId { get; set; }
    public EnteySceneClickType ClickEnteySceneType { get; set; }
    public bool delayEndScene { get; set; }
    public List<GameSceneID> RateusSceneList { get; set; } = new List<GameSceneID>();
    public List<GameSceneID> GetStarSceneIDs { get; set; } = new List<GameSceneID>();
    public int originStar { get; set; } = -1;
    public bool showSceneComplete { get; set; }
    public int curMapPopupStatus { get; set; }
    public int clickNumVbutton { get; set; }
    public bool mobilestagramPopupIsShow { get; set; }
    public bool mNeedShowStagram { get; set; }
    public bool ShowGetStarMobile { get; set; }
    public Texture2D GiftShowTexture { get; set; }
    public Sprite avatarImage { get; set; }
    public bool isLimitShowScene { get; set; }
    public GameProductId LimitShowSceneProductId { get; set; }
    public bool isRankPopPlayerIconClick { get; set; }
    public string curVideoName { get; set; }
    public bool isPlayingRecord { get; set; }
    /// <summary>
    /// Left at 0 unless set. The slot drop radius only scales by this when it is above 1.
    /// </summary>
    public float ScreenUIFactor { get; set; }

    public GameCharacterTypes curRole { get; set; } = GameCharacterTypes.Ada;
    public string characterNameKey { get; set; } = "CharacterName";
    public string curCharacterName { get; set; } = "Tallenor";
    public string CurSelectCrewCloth { get; set; } = string.Empty;
    /// <summary>
    /// Filled per role by the constructor; AddCharacterRecord replaces an entry, and
    /// GetCharacterDressRecord reads it.
    /// </summary>
    public Dictionary<GameCharacterTypes, TallenorCharacterRecordData> GetCharacterDic { get; set; } = new Dictionary<GameCharacterTypes, TallenorCharacterRecordData>();
    #endregion

    #region Dress-up, make-up, face design
    /// <summary>
    /// Its order drives GetNextSpaCategoryName, which walks the spa categories in list order.
    /// </summary>
    public List<TallenorUICategoryData> SceneUIBigCategoryGroup { get; set; } = GameTables.CreateCategories();
    public TallenorUICategoryData lastSceneUICategoryData { get; set; }
    public bool processNewCategoryItem { get; set; }
    public bool dressCanDrag { get; set; } = true;
    public string curCategoryName { get; set; }
    public string curItemId { get; set; }
    public string curItemIdOld { get; set; }
    public List<string> CategoryNameList { get; set; } = new List<string>();
    public List<string> listMakupUsedItems { get; set; } = new List<string>();
    public List<AssetCategoryType> MakeupToolsRecordList { get; set; } = new List<AssetCategoryType>();
    public List<string> MakeupToolsRecordNameList { get; set; } = new List<string>();
    public List<string> designFaceDataList { get; set; } = new List<string>();
    #endregion

    #region Spa, salon, restaurant, gym
    public List<AssetCategoryType> listSpaOverCategory { get; set; } = new List<AssetCategoryType>();
    public List<Transform> listNoseStripTrans { get; set; } = new List<Transform>();
    public bool spaDropItemInUse { get; set; }
    /// <summary>
    /// Empty until InitSpaToolsData draws the pimple spots.
    /// </summary>
    public Vector2[] mRandPimplePos { get; set; } = new Vector2[0];

    public SalonItemData mCurColorSelectData { get; set; }
    public SalonItemData mCurHairTypeSelectdata { get; set; }
    public List<string> usedSalonItems { get; set; } = new List<string>();

    public RestaurantEatType curRestaurantEatType { get; set; }
    public GameRestaurantItemId curRestaurrantItemId { get; set; }
    public GameObject curFeedAddFoodParent { get; set; }
    public GameObject curFeedDragModelItem { get; set; }
    public SaladDecorateType curFeedSaladType { get; set; }
    public List<SaladDecorateType> SaladTypeRecords { get; set; } = new List<SaladDecorateType>();
    public List<GameObject> porridgeAddFoods { get; set; } = new List<GameObject>();
    public GameObject restaurantCurDragItem { get; set; }
    public GameObject restaurantJuiceCup { get; set; }
    public GameObject restaurantJuiceFruit { get; set; }
    public GameObject restaurantJuiceStraw { get; set; }
    public GameObject restaurantJuiceYinying { get; set; }
    public bool isJuiceCanDrag { get; set; } = true;
    public bool isJuiceMoving { get; set; }

    public GYMGrade GymCrtGrade { get; set; } = GYMGrade.None;
    public bool isCanCreateGymBtn { get; set; }
    public int CombooNum { get; set; }
    public int MaxCombooNum { get; set; }
    public int ScoreNum { get; set; }
    public int PerfectNum { get; set; }
    #endregion

    #region Dance show
    public bool IsTeachStep { get; set; }
    public bool needShowCameraAnim { get; set; } = true;
    public bool canPlayDanceEffect { get; set; }
    public int curTimeIndex { get; set; }
    public int EffectsScore { get; set; }
    public int curDanceListIndex { get; set; }
    public int curDanceSkillIndex { get; set; }
    /// <summary>The move placed in each slot of the routine (-1 = empty).</summary>
    public int[] designDanceDataArray { get; set; } = { -1, -1, -1, -1 };
    /// <summary>The routine's slots, registered by the show's list items.</summary>
    public List<Transform> listAvailableDanceItem { get; set; } = new List<Transform>();
    public List<string> listDesignStageData { get; set; } = new List<string>();
    public List<string> listRecordDesignStage { get; set; } = new List<string>();
    public List<string> listRecordDanceEffect { get; set; } = new List<string>();
    public RecordVideoData curRecordVideoData { get; set; } = new RecordVideoData();
    #endregion

    #region Signals
    public Signal<GameSceneID> endSceneSignal { get; set; } = new Signal<GameSceneID>();
    public Signal<bool> loadLevelDelaySignal { get; set; } = new Signal<bool>();
    public Signal loadLevelFinishedSignal { get; set; } = new Signal();
    public Signal<string> mPopupClosedSingnal { get; set; } = new Signal<string>();
    public Signal<int, Vector2> dragUISignal { get; set; } = new Signal<int, Vector2>();
    public Signal<Vector2> pinchUISignal { get; set; } = new Signal<Vector2>();
    public Signal<bool> pauseGameSignal { get; set; } = new Signal<bool>();
    public Signal<string> playAnimSignal { get; set; } = new Signal<string>();
    public Signal HideBubbleSignal { get; set; } = new Signal();
    public Signal ReshowBubbleSignal { get; set; } = new Signal();
    public Signal GameOver { get; set; } = new Signal();
    public Signal<bool> isTouched { get; set; } = new Signal<bool>();
    public Signal<AssetCategoryType, bool, bool> ShowOrDestroy { get; set; } = new Signal<AssetCategoryType, bool, bool>();
    public Signal<bool> makeupClearItemFinihedSignal { get; set; } = new Signal<bool>();
    public Signal<Transform> setTargetMorphValueSignal { get; set; } = new Signal<Transform>();
    public Signal<string> characterNameChangeSingal { get; set; } = new Signal<string>();
    public Signal<string> curShapingCategorySelectSignal { get; set; } = new Signal<string>();
    public Signal<DesignFaceStep, string, int> curDesignFaceItemSelectSignal { get; set; } = new Signal<DesignFaceStep, string, int>();
    public Signal<DesignFaceStep, string, int> ChangeSkinOtherSignal { get; set; } = new Signal<DesignFaceStep, string, int>();
    public Signal<string> curDanceButtonUIPressSignal { get; set; } = new Signal<string>();
    public Signal<DanceStep, string> curDanceCategorySelectSignal { get; set; } = new Signal<DanceStep, string>();
    public Signal<DanceStep, string> curDanceItemSelectSignal { get; set; } = new Signal<DanceStep, string>();
    public Signal<int> curDanceShowAnimSignal { get; set; } = new Signal<int>();
    public Signal<int> curDanceSkillSelectSignal { get; set; } = new Signal<int>();
    public Signal checkDesignDanceOverSignal { get; set; } = new Signal();
    public Signal checkDesignStageOverSignal { get; set; } = new Signal();
    public Signal<DesignDanceEffectData> initDanceListItemDataSignal { get; set; } = new Signal<DesignDanceEffectData>();
    public Signal<int, Texture2D, int, bool> initDanceListItemSignal { get; set; } = new Signal<int, Texture2D, int, bool>();
    public Signal showEffectUISingal { get; set; } = new Signal();
    public Signal<int> showEffectRoseSingal { get; set; } = new Signal<int>();
    public Signal<int> initRecordVideoItemSignal { get; set; } = new Signal<int>();
    public Signal<string, bool> playRecordVideoSignal { get; set; } = new Signal<string, bool>();
    public Signal<int> rankTableSelectSignal { get; set; } = new Signal<int>();
    public Signal refreshRankUISignal { get; set; } = new Signal();
    public Signal updateNewFlagUISignal { get; set; } = new Signal();
    public Signal closeRankAndVideoSignal { get; set; } = new Signal();
    public Signal mSaveAndClosePhotoSignal { get; set; } = new Signal();
    #endregion

    #region Characters and face design
    /// <summary>
    /// A record without a dress list gets an empty one, so the stored record never carries a null
    /// list. Any existing record for the role is replaced.
    /// </summary>
    public void AddCharacterRecord(GameCharacterTypes type, TallenorCharacterRecordData data)
    {
        if (data.dressRecord == null)
            data.dressRecord = new List<string>();
        GetCharacterDic[type] = data;
    }

    /// <summary>
    /// For a known role the stored list itself comes back, so changes to it change the record. An
    /// unknown role gets a new empty list that is not stored.
    /// </summary>
    public List<string> GetCharacterDressRecord(GameCharacterTypes role)
    {
        TallenorCharacterRecordData data;
        return GetCharacterDic.TryGetValue(role, out data) ? data.dressRecord : new List<string>();
    }

    public bool IsDefaultDress(string assetId)
    {
        return System.Array.IndexOf(GameTables.DefaultDress, assetId) >= 0;
    }

    /// <summary>
    /// One value per step: adding the same step again overwrites, so the saved list never repeats a
    /// step.
    /// </summary>
    readonly Dictionary<DesignFaceStep, int> designFaceData = new Dictionary<DesignFaceStep, int>();

    public void AddDesignFaceData(DesignFaceStep step, int value)
    {
        designFaceData[step] = value;
    }

    /// <summary>The face choices as saved in the record: "Step,value" each.</summary>
    public List<string> GetDesingFaceDataList()
    {
        // Keys print by enum name, so a step named X holding 3 becomes "X,3".
        return designFaceData.Select(kv => kv.Key + "," + kv.Value).ToList();
    }

    /// <summary>Marks the restored face choices as the selected face items ("Step_value").</summary>
    public void InitDesignFaceDataByRecord()
    {
        // Replaces designFaceDataList wholesale rather than appending; step X holding 3 becomes
        // "X_3".
        designFaceDataList = designFaceData.Select(kv => kv.Key + "_" + kv.Value).ToList();
    }

    /// <summary>
    /// An empty name or one missing from AnimAudio yields null. If the table maps the name to s, a
    /// girl gets "girl_" + s and a boy "boy_" + s.
    /// </summary>
    public string GetCharacterAnimAudio(string animName, bool isGirl)
    {
        string sound;
        if (string.IsNullOrEmpty(animName) || !GameTables.AnimAudio.TryGetValue(animName, out sound))
            return null;
        return (isGirl ? "girl_" : "boy_") + sound;
    }
    #endregion

    #region Rewarded-video unlocks (kept for the session until cleared)
    /// <summary>
    /// A set, so unlocking the same id twice stores it once.
    /// </summary>
    readonly HashSet<string> rvUnlocked = new HashSet<string>();

    public void AddRvGetButtonDatas(string id) { rvUnlocked.Add(id); }
    /// <summary>
    /// A null id answers false without querying the set.
    /// </summary>
    public bool GetExistRvButtonData(string id) { return id != null && rvUnlocked.Contains(id); }
    public void ClearExistRvButtonData() { rvUnlocked.Clear(); }
    #endregion

    #region Products
    public IDictionary<GameProductId, string> GetGameProductIdsDic { get; set; } = GameTables.CreateProductIds();

    /// <summary>
    /// An id with no bundle entry yields an empty string, never null.
    /// </summary>
    public string GetProductBundleIdentifier(GameProductId productId)
    {
        string id;
        return GetGameProductIdsDic.TryGetValue(productId, out id) ? id : string.Empty;
    }
    #endregion

    #region Rank tables
    public string[] GetRankPlayerNames { get; set; } = GameTables.RankPlayerNames;
    public int[] GetRankShowsNum { get; set; } = GameTables.RankShowsNum;
    public int[] GetRankFansLevelsNum { get; set; } = GameTables.RankFansLevelsNum;
    #endregion

    #region Salon
    readonly List<SalonItemData> salonItems = GameTables.CreateSalonItems();

    /// <summary>
    /// Builds a new filtered list on each call, empty when no item has the type.
    /// </summary>
    public List<SalonItemData> GetSalonItemDatas(SalonItemType type)
    {
        return salonItems.Where(item => item.type == type).ToList();
    }

    /// <summary>
    /// Returns the first colour item with that index, or null when none matches.
    /// </summary>
    public SalonItemData GetSalonItemdataInHairColorByColorIndex(int colorIndex)
    {
        return salonItems.FirstOrDefault(item => item.type == SalonItemType.Color && item.colorIndex == colorIndex);
    }

    /// <summary>
    /// Matches the model name exactly and returns null when no hair type uses it.
    /// </summary>
    public SalonItemData GetSalonItemdataInHairTypeByHairModel(string hairModel)
    {
        return salonItems.FirstOrDefault(item => item.type == SalonItemType.HairType && item.modelName == hairModel);
    }
    #endregion

    #region Spa and clinic
    /// <summary>Starts a spa visit: no step done, no tool held, fresh pimples at random spots.</summary>
    public void InitSpaToolsData()
    {
        // New lists replace the old ones, so anything still holding the previous lists keeps them
        // untouched.
        listSpaOverCategory = new List<AssetCategoryType>();
        listNoseStripTrans = new List<Transform>();
        spaDropItemInUse = false;
        // Sorting by a random key shuffles the spots, and Take keeps PimpleCount distinct ones, or
        // all spots when the table has fewer.
        mRandPimplePos = GameTables.PimpleSpots.OrderBy(p => Random.value).Take(GameTables.PimpleCount).ToArray();
    }

    /// <summary>The spa category after the one holding <paramref name="current"/>, or "" after the last.</summary>
    public string GetNextSpaCategoryName(AssetCategoryType current)
    {
        List<TallenorUICategoryData> spa = SceneUIBigCategoryGroup.Where(c => c.targetSceneId == GameSceneID.Spa).ToList();
        // FindIndex takes the first spa category whose types include current.
        int index = spa.FindIndex(c => c.assetCategoryTypes.Contains(current));
        // With spa categories [A, B, C]: current in B gives index 1 and returns C's name. Current
        // in C, or found in none (index -1), returns "".
        return index >= 0 && index + 1 < spa.Count ? spa[index + 1].categoryName : string.Empty;
    }

    /// <summary>Clears the treatment state the clinic shares with the spa (a tool held on the face).</summary>
    public void InitClinicData()
    {
        spaDropItemInUse = false;
    }
    #endregion

    #region Gym buttons
    public TallenorDanceOneButtonClickData getDanceOneButtonData()
    {
        // The int overload of Random.Range excludes its upper bound, so the index stays within the
        // array. The table needs at least one spot.
        Vector2 p = GameTables.GymButtonSpots[Random.Range(0, GameTables.GymButtonSpots.Length)];
        return new TallenorDanceOneButtonClickData(p.x, p.y);
    }

    public TallenorDanceOneButtonClickData[] getDanceTwoButtonData()
    {
        // Shuffling before Take(2) gives two different spots, or fewer if the table holds fewer
        // than two.
        return GameTables.GymButtonSpots.OrderBy(p => Random.value).Take(2)
            .Select(p => new TallenorDanceOneButtonClickData(p.x, p.y)).ToArray();
    }
    #endregion

    #region Dance routine slots
    /// <summary>
    /// Base drop radius in screen pixels.
    /// </summary>
    const float SlotDropDistance = 120f;

    /// <summary>A move dropped on the routine: it fills the slot it was dropped on, if any.</summary>
    public void CheckDanceListItemInitDis(Camera camera, Transform moveTrans, Texture2D texture, int animIndex, bool isAdvanced)
    {
        // Compares in screen space, so slot distance does not depend on camera depth.
        Vector3 drop = camera.WorldToScreenPoint(moveTrans.position);
        int best = -1;
        // With ScreenUIFactor 1.5 the radius is 180 pixels. With 0, 1 or anything below 1 it stays
        // 120.
        float bestDistance = SlotDropDistance * (ScreenUIFactor > 1f ? ScreenUIFactor : 1f);
        for (int i = 0; i < SlotCount; i++)
        {
            Vector3 slot = camera.WorldToScreenPoint(listAvailableDanceItem[i].position);
            float distance = Vector2.Distance(drop, slot);
            // Strict less-than keeps the earlier slot on a tie and excludes drops exactly on the
            // radius.
            if (distance < bestDistance)
            {
                bestDistance = distance;
                best = i;
            }
        }
        // A drop outside every slot's radius changes nothing. A drop on a filled slot overwrites
        // its move.
        if (best >= 0)
            FillDanceSlot(best, moveTrans, texture, animIndex, isAdvanced);
    }

    /// <summary>A tapped move goes into the first empty slot of the routine.</summary>
    public void CheckDanceListItemInitDisByPress(Transform moveTrans, Texture2D texture, int animIndex, bool isAdvanced)
    {
        for (int i = 0; i < SlotCount; i++)
        {
            // -1 marks an empty slot. When all slots are filled, the tap does nothing.
            if (designDanceDataArray[i] < 0)
            {
                FillDanceSlot(i, moveTrans, texture, animIndex, isAdvanced);
                return;
            }
        }
    }

    /// <summary>
    /// Only indices valid in both the move array and the registered slot list are visited, so fewer
    /// registered slots just means fewer usable slots.
    /// </summary>
    int SlotCount { get { return Mathf.Min(designDanceDataArray.Length, listAvailableDanceItem.Count); } }

    void FillDanceSlot(int slot, Transform moveTrans, Texture2D texture, int animIndex, bool isAdvanced)
    {
        designDanceDataArray[slot] = animIndex;
        // The filled slot becomes the routine's current position.
        curDanceListIndex = slot;
        // Listeners receive where the move came from and the slot transform it went to, for
        // placing the slot's picture.
        initDanceListItemDataSignal.Dispatch(new DesignDanceEffectData {
            fromTrans = moveTrans, toTrans = listAvailableDanceItem[slot], targetIndex = slot,
            targetImage = texture, targetAnimIndex = animIndex, isAdvanced = isAdvanced });
    }
    #endregion
}
