/*
 * Builds and tracks every character the game shows, all parented under one root object that is
 * made on first use and kept across scene loads. CreateMainCharacter builds the player's character
 * once through Build. It then dresses it from the saved record, fills empty categories with base
 * parts and applies the saved face design. Scenes add and remove extra characters by name, and
 * RemoveCharacterController consults only the name-keyed mCharacters map. Item categories come
 * from ResolveCategory, which reads the id's part name first and the asset configuration second,
 * caching every answer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TabTale;
using UnityEngine;

/// <summary>
/// Creates and keeps the characters. All of them live under one root that survives scene loads
/// (mCharacterRootTrans): the main character "MainCharacter", dressed from the player's dress
/// record, and the extra characters a scene asks for (spa, clinic), removed again by name.
/// A character is a body object (GameCharacterController, Animator, GameAnimtorController,
/// GameMorphController, CapsuleCollider) with a small skeleton ("Bip001 ...", "Bone_tooth01", the
/// face hit boxes "EyeLeft", "EyeRight", "Chun") and one part child per worn item.
/// </summary>
public class GamePlayerDressController : GameView
{
    /// <summary>
    /// Object name and mCharacters key of the player's character; CreateMainCharacter builds under
    /// this name only while mCharacterController is null.
    /// </summary>
    const string MainCharacterName = "MainCharacter";
    // Worn when the record has nothing in their category: the face, body and eye parts and a hair.
    static readonly string[] BaseParts = { "head_001", "body_001", "eyelash_002", "eyeshadow_001_1", "eyecolor_001_1", "eyebrow_001_1", "hair_009_8" };
    /// <summary>
    /// RandomCharacterDress draws at most one item per entry here, so a random outfit has at most
    /// three ids.
    /// </summary>
    static readonly AssetCategoryType[] DressCategories = {
        AssetCategoryType.Dressup_Leotards, AssetCategoryType.Dressup_Shoes, AssetCategoryType.Dressup_Earrings };
    /// <summary>
    /// RandomCharacterMakep returns exactly one entry per category here, six in all and in this
    /// order, blank entries included.
    /// </summary>
    static readonly AssetCategoryType[] MakeupCategories = {
        AssetCategoryType.Makeup_Eyebrow, AssetCategoryType.Makeup_Eyecolor, AssetCategoryType.Makeup_Eyelash,
        AssetCategoryType.Makeup_EyeShadow, AssetCategoryType.Makeup_Lipstick, AssetCategoryType.Makeup_Cheek };

    [Inject]
    public GameData gameData { get; set; }
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    [Inject]
    public TallenorAssetsManager assetsManager { get; set; }

    public static GamePlayerDressController Instance { get; set; }

    /// <summary>
    /// Every character made by Build, keyed by name; a second Build with the same name replaces the
    /// entry, which is why CreateNewCharaterTrans removes the old one first.
    /// </summary>
    readonly Dictionary<string, GameCharacterController> mCharacters = new Dictionary<string, GameCharacterController>();
    /// <summary>
    /// Cache of ResolveCategory answers, misses (None) included, so each unknown id is scanned for
    /// and warned about once; LearnCategory overwrites entries.
    /// </summary>
    readonly Dictionary<string, AssetCategoryType> mKnownCategories = new Dictionary<string, AssetCategoryType>();
    /// <summary>
    /// Backing field of Root(), which creates the root the first time it is read.
    /// </summary>
    Transform mRoot;

    public Transform mCharacterRootTrans { get { return Root(); } }
    /// <summary>
    /// The player's character: null until CreateMainCharacter runs, and null again after it is
    /// removed by name.
    /// </summary>
    public GameCharacterController mCharacterController { get; set; }
    public Transform mCharacterTrans { get { return mCharacterController != null ? mCharacterController.transform : null; } }
    /// <summary>
    /// The character that per-character calls such as MakeCharacterFaceToCamera act on; it falls
    /// back to the main character when the current one is removed.
    /// </summary>
    public GameCharacterController mCurCharacterController { get; set; }
    public Transform mCurCharacterTrans { get { return mCurCharacterController != null ? mCurCharacterController.transform : null; } }

    public string currentCategory { get; set; }
    public List<string> changedCategory { get; set; } = new List<string>();
    public List<string> changedDress { get; set; } = new List<string>();

    protected override void OnRegister()
    {
        base.OnRegister();
        // The first registered instance keeps the static slot and later ones leave it alone;
        // OnUnRegister clears it only when this instance holds it.
        if (Instance == null) Instance = this;
        // Face-design changes arriving on this signal are applied to the transform they carry.
        if (gameData != null && gameData.setTargetMorphValueSignal != null) gameData.setTargetMorphValueSignal.AddListener(ApplyFaceDesign);
    }

    protected override void OnUnRegister()
    {
        if (gameData != null && gameData.setTargetMorphValueSignal != null) gameData.setTargetMorphValueSignal.RemoveListener(ApplyFaceDesign);
        if (Instance == this) Instance = null;
        base.OnUnRegister();
    }

    /// <summary>The player's character, built once and dressed from the saved record.</summary>
    public GameCharacterController CreateMainCharacter(bool dressFromRecord)
    {
        // Built only once: later calls just make it current again and return it unchanged,
        // whatever dressFromRecord says.
        if (mCharacterController == null)
        {
            mCharacterController = Build(MainCharacterName);
            mCharacterController.isMainCharacter = true;
            if (dressFromRecord && gameData != null)
            {
                List<string> record = gameData.GetCharacterDressRecord(gameData.curRole);
                // Record items go on first, so the base-part pass below only fills categories the
                // record left empty.
                if (record != null) mCharacterController.WearAll(record);
            }
            // Every base part resolves by name through CategoryByPart, so this pass needs no asset
            // configuration. For example, a record holding "hair_001_3" fills the hair category,
            // and "hair_009_8" is then skipped.
            foreach (string id in BaseParts)
                if (mCharacterController.GetDressupStatusRef(ResolveCategory(id)) == null) mCharacterController.WearAll(new[] { id });
            // Applied after dressing, so the morph values land on the final set of parts.
            ApplyFaceDesign(mCharacterController.transform);
        }
        mCurCharacterController = mCharacterController;
        return mCharacterController;
    }

    /// <summary>An extra, undressed character (the scene puts its items on).</summary>
    public GameCharacterController CreateNewCharaterTrans(string characterName, DressPersonType type, int index)
    {
        // Removing first keeps one live object per name; otherwise Build would replace the map
        // entry and the old object would stay under the root, unreachable by name.
        RemoveCharacterController(characterName);
        return Build(characterName);
    }

    public void RemoveCharacterController(string characterName)
    {
        GameCharacterController c;
        // Empty or unknown names return at once, so asking to remove a character that was never
        // made does nothing.
        if (string.IsNullOrEmpty(characterName) || !mCharacters.TryGetValue(characterName, out c)) return;
        mCharacters.Remove(characterName);
        // The current pointer falls back to the main character before the main pointer is cleared,
        // so removing an extra character leaves the player's character current.
        if (mCurCharacterController == c) mCurCharacterController = mCharacterController;
        if (mCharacterController == c) mCharacterController = null;
        if (c != null) Destroy(c.gameObject);
    }

    public void ShowOrHideCharacters(bool show)
    {
        // Shows or hides all characters at once, since they all hang under this root; if no root
        // exists yet, this call creates it.
        Root().gameObject.SetActive(show);
    }

    public void MakeCharacterFaceToCamera(Transform cameraTrans, Action onFinish)
    {
        if (mCurCharacterController != null) mCurCharacterController.MakeCharacterFaceToCamera(cameraTrans, onFinish);
    }

    public void SaveMainCharacterClothRecord()
    {
        if (mCharacterController != null) mCharacterController.SaveClothRecord();
    }

    /// <summary>
    /// Writes ids as the current role's dress record (GameData's character record) and saves the
    /// character records into the player record.
    /// </summary>
    internal void SaveDressRecord(List<string> ids)
    {
        if (gameData == null) return;
        // Copied before the record is cleared, because the caller may pass the record list itself,
        // and Clear would then empty the source too.
        var worn = new List<string>(ids);
        List<string> record = gameData.GetCharacterDressRecord(gameData.curRole);
        // If the current role has no record, nothing is written or saved.
        if (record == null) return;
        record.Clear();
        record.AddRange(worn);
        if (recordStateModel != null && gameData.GetCharacterDic != null)
        {
            var all = new List<string>();
            // Each character's record is serialised to JSON; assigning the whole list runs the
            // record model's setter, which saves it.
            foreach (KeyValuePair<GameCharacterTypes, TallenorCharacterRecordData> item in gameData.GetCharacterDic) all.Add(item.Value.ToJsonString());
            recordStateModel.GetCharacterRecordDataList = all;
        }
        Debug.Log("Dress record saved: " + string.Join(",", worn));
    }

    /// <summary>A random outfit (one item per dress category) for a rival; free items only unless includeLock.</summary>
    public List<string> RandomCharacterDress(bool includeLock)
    {
        var ids = new List<string>();
        foreach (AssetCategoryType c in DressCategories)
        {
            string id = RandomItem(c, includeLock);
            if (!string.IsNullOrEmpty(id)) ids.Add(id);
        }
        return ids;
    }

    /// <summary>A random make-up per category; an empty entry means none in that category.</summary>
    public List<string> RandomCharacterMakep(bool includeLock)
    {
        var ids = new List<string>();
        foreach (AssetCategoryType c in MakeupCategories)
            ids.Add(UnityEngine.Random.value < 0.3f ? string.Empty : RandomItem(c, includeLock));
        return ids;
    }

    string RandomItem(AssetCategoryType category, bool includeLock)
    {
        List<TallenorAssetsHolder> holders = Holders(category);
        var pick = new List<string>();
        // Same rule as the item lists: the first item and every third from the second are free.
        for (int i = 0; i < holders.Count; i++)
            if (includeLock || i == 0 || i % 3 == 1) pick.Add(holders[i].id);
        // The integer Random.Range excludes its upper bound, so every index of pick is possible
        // and none is out of range.
        return pick.Count == 0 ? string.Empty : pick[UnityEngine.Random.Range(0, pick.Count)];
    }

    List<TallenorAssetsHolder> Holders(AssetCategoryType category)
    {
        // Returns an empty list rather than null, so callers can count and query the result
        // without checks.
        if (assetsManager == null || !assetsManager.GlobalConfigInit) return new List<TallenorAssetsHolder>();
        TallenorDressCategoryConfigHolder config = assetsManager.GetTargetCategoryHolder(category);
        if (config == null || config.assetsHolderList == null) return new List<TallenorAssetsHolder>();
        // Sorted by each holder's index, so RandomItem's free-item rule counts display positions,
        // not configuration order.
        return config.assetsHolderList.OrderBy(h => h.index).ToList();
    }

    /// <summary>The category of an asset id: the base parts by name, else the asset configuration.</summary>
    internal AssetCategoryType ResolveCategory(string id)
    {
        AssetCategoryType category;
        if (mKnownCategories.TryGetValue(id, out category)) return category;
        category = CategoryByPart(id);
        // The configuration scan runs only when the name gives no category and the configuration
        // is loaded. Categories are tried in enum order, and the first one listing the id wins.
        if (category == AssetCategoryType.None && assetsManager != null && assetsManager.GlobalConfigInit)
        {
            foreach (AssetCategoryType c in Enum.GetValues(typeof(AssetCategoryType)))
                if (Holders(c).Any(h => h.id == id)) { category = c; break; }
        }
        if (category == AssetCategoryType.None) Debug.LogWarning("No category known for asset " + id);
        // The answer is cached even when it is None, so an id asked for before the configuration
        // loaded stays None until LearnCategory sets it.
        mKnownCategories[id] = category;
        return category;
    }

    internal void LearnCategory(string id, AssetCategoryType category)
    {
        if (!string.IsNullOrEmpty(id)) mKnownCategories[id] = category;
    }

    internal static AssetCategoryType CategoryByPart(string id)
    {
        switch (PartName(id))
        {
            case "head": return AssetCategoryType.Basic_Head;
            case "body": return AssetCategoryType.Basic_Body;
            case "eyelash": return AssetCategoryType.Basic_Eyelash;
            case "eyeshadow": return AssetCategoryType.Basic_EyeShadow;
            case "eyecolor": return AssetCategoryType.Makeup_Eyecolor;
            case "eyebrow": return AssetCategoryType.Makeup_Eyebrow;
            case "hair": return AssetCategoryType.HairSalon_Hair;
            case "towel": return AssetCategoryType.Spa_Towel;
            case "hospitalgown": return AssetCategoryType.Clinic_Hospitalgown;
            default: return AssetCategoryType.None;
        }
    }

    /// <summary>The part an id dresses: its name up to the first number ("hair_009_3" -> "hair").</summary>
    internal static string PartName(string id)
    {
        string[] parts = id.Split('_');
        int n = 1;
        while (n < parts.Length && !(parts[n].Length > 0 && char.IsDigit(parts[n][0]))) n++;
        return string.Join("_", parts, 0, n);
    }

    // Where a part sits on a 1.6 m character facing -z, and its box size.
    internal static void PartPlacement(string part, out Vector3 pos, out Vector3 size)
    {
        switch (part)
        {
            case "head": pos = new Vector3(0f, 1.5f, 0f); size = new Vector3(0.2f, 0.25f, 0.2f); break;
            case "eyeshadow": pos = new Vector3(0f, 1.55f, -0.1f); size = new Vector3(0.12f, 0.04f, 0.01f); break;
            case "eyelash": pos = new Vector3(0f, 1.56f, -0.105f); size = new Vector3(0.12f, 0.02f, 0.01f); break;
            case "eyecolor": case "eyebrow": pos = new Vector3(0f, 1.57f, -0.1f); size = new Vector3(0.1f, 0.03f, 0.01f); break;
            case "hair": pos = new Vector3(0f, 1.6f, 0.02f); size = new Vector3(0.24f, 0.3f, 0.24f); break;
            case "body": pos = new Vector3(0f, 0.8f, 0f); size = new Vector3(0.35f, 1.2f, 0.22f); break;
            // Any part not listed above, dress items included, gets this torso-sized box.
            default: pos = new Vector3(0f, 0.9f, 0f); size = new Vector3(0.4f, 1f, 0.3f); break;
        }
    }

    Transform Root()
    {
        // Unity's null check is also true once the root object has been destroyed, so a fresh root
        // is made in that case.
        if (mRoot == null)
        {
            var go = new GameObject("CharacterRoot");
            // Kept across scene loads, so characters built in one scene are still there in the
            // next.
            DontDestroyOnLoad(go);
            mRoot = go.transform;
        }
        return mRoot;
    }

    GameCharacterController Build(string characterName)
    {
        var go = new GameObject(characterName);
        go.transform.SetParent(Root());
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.AddComponent<Animator>();
        go.AddComponent<CapsuleCollider>().radius = 0.25f;
        // The bones are added before the components below, so they already exist when those
        // components are attached and initialise.
        BuildSkeleton(go.transform);
        GameCharacterController c = go.AddComponent<GameCharacterController>();
        c.selfCharacterName = characterName;
        c.owner = this;
        go.AddComponent<GameMorphController>();
        go.AddComponent<GameAnimtorController>();
        // Registered before the signal is dispatched, so listeners can already find the character
        // by name.
        mCharacters[characterName] = c;
        var data = new TallenorCharacterData();
        data.targetBoneTrans = go.transform;
        data.targetPersonName = characterName;
        TallenorSignals.InitCharacterSignal.Dispatch(data);
        Debug.Log("Character created: " + characterName);
        return c;
    }

    static void BuildSkeleton(Transform body)
    {
        // Bone heights add up from the body origin: hips 0.9, spine 1.25, neck 1.4, head 1.5,
        // which matches the head height in PartPlacement. The eye boxes end up at height 1.55,
        // 0.105 in front of the head on -z.
        Transform hips = Node(body, "Bip001", new Vector3(0f, 0.9f, 0f));
        Node(hips, "Bip001 RThighTwist", new Vector3(-0.1f, -0.2f, 0f)); // the cover-shoot camera's full-body target
        Transform neck = Node(Node(hips, "Bip001 Spine2", new Vector3(0f, 0.35f, 0f)), "Bip001 Neck", new Vector3(0f, 0.15f, 0f));
        Transform head = Node(neck, "Bip001 Head", new Vector3(0f, 0.1f, 0f));
        Node(head, "Bone_tooth01", new Vector3(0f, -0.05f, -0.08f));
        // Hit boxes of the clear tool, just in front of the face.
        HitBox(Node(head, "EyeLeft", new Vector3(0.035f, 0.05f, -0.105f)), new Vector3(0.03f, 0.02f, 0.02f));
        HitBox(Node(head, "EyeRight", new Vector3(-0.035f, 0.05f, -0.105f)), new Vector3(0.03f, 0.02f, 0.02f));
        HitBox(Node(head, "Chun", new Vector3(0f, -0.04f, -0.105f)), new Vector3(0.05f, 0.02f, 0.02f));
    }

    static Transform Node(Transform parent, string name, Vector3 localPos)
    {
        var t = new GameObject(name).transform;
        t.SetParent(parent);
        t.localPosition = localPos;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        return t;
    }

    static void HitBox(Transform t, Vector3 size)
    {
        // The BoxCollider goes on the node's own object, so its centre is the node's position.
        t.gameObject.AddComponent<BoxCollider>().size = size;
    }

    /// <summary>Puts the player's face design (saved "Step,value" entries) on a character.</summary>
    void ApplyFaceDesign(Transform target)
    {
        if (target == null || gameData == null) return;
        GameMorphController morph = target.GetComponent<GameMorphController>();
        // Added when missing, so the design can also be put on objects that Build did not make.
        if (morph == null) morph = target.gameObject.AddComponent<GameMorphController>();
        List<string> design = gameData.GetDesingFaceDataList();
        if (design == null) return;
        foreach (string entry in design)
        {
            // A null entry becomes an empty string, which splits into one field. It is then
            // skipped, like any entry that is not exactly "Step,value" with a known step name and
            // an integer.
            string[] kv = (entry ?? string.Empty).Split(',');
            DesignFaceStep step;
            int value;
            if (kv.Length == 2 && Enum.TryParse(kv[0], out step) && int.TryParse(kv[1], out value)) morph.SetMorphValue(step, value);
        }
    }
}
