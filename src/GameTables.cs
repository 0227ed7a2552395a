using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The game's data in its plainest form: scene categories, asset items, salon, rank, products, spa,
/// gym and voice tables. Art is referenced by path only.
/// </summary>
public static class GameTables
{
    // ---- UI categories of each scene (TallenorUICategoryData); names follow AssetCategoryType.
    public static List<TallenorUICategoryData> CreateCategories()
    {
        var list = new List<TallenorUICategoryData>();
        // Dress-up poses are in that scene's frame (character at scale 10): its zoom pose and one lower down.
        Vector3 upper = new Vector3(0.96f, 11.65f, 13.65f), lower = new Vector3(0.96f, 6.5f, 15.5f), full = new Vector3(0f, 0.9f, -3f);
        list.Add(Cat(GameSceneID.Dress, "Dressup", upper, AssetCategoryType.Dressup_Leotards));
        list.Add(Cat(GameSceneID.Dress, "Dressup", upper, AssetCategoryType.Dressup_Top));
        list.Add(Cat(GameSceneID.Dress, "Dressup", lower, AssetCategoryType.Dressup_Bottom));
        list.Add(Cat(GameSceneID.Dress, "Dressup", lower, AssetCategoryType.Dressup_Shoes));
        list.Add(Cat(GameSceneID.Dress, "Dressup", lower, AssetCategoryType.Dressup_Socks));
        list.Add(Cat(GameSceneID.Dress, "Dressup", upper, AssetCategoryType.Dressup_Earrings));
        foreach (var t in new[] { AssetCategoryType.Makeup_EyeShadow, AssetCategoryType.Makeup_Eyeline, AssetCategoryType.Makeup_Eyelash,
            AssetCategoryType.Makeup_Lipstick, AssetCategoryType.Makeup_Cheek, AssetCategoryType.Makeup_Painting })
            list.Add(Cat(GameSceneID.MakeUp, "Makeup", full, t, "UIPrefabs/Makeup_Painting_Item"));
        list.Add(Cat(GameSceneID.MakeUp, "Makeup", full, AssetCategoryType.Makeup_Eyebrow, "UIPrefabs/Makeup_Click_Item"));
        list.Add(Cat(GameSceneID.MakeUp, "Makeup", full, AssetCategoryType.Makeup_Eyecolor, "UIPrefabs/Makeup_Click_Item"));
        // Spa steps in treatment order; their tools sit on the scene's plate, so no item prefab.
        list.Add(Cat(GameSceneID.Spa, "Spa", full, AssetCategoryType.Spa_Cleanser, ""));
        list.Add(Cat(GameSceneID.Spa, "Spa", full, AssetCategoryType.Spa_Mask, ""));
        list.Add(Cat(GameSceneID.Spa, "Spa", full, AssetCategoryType.Spa_Pimple, "", AssetCategoryType.Spa_PimpleSwab));
        list.Add(Cat(GameSceneID.Spa, "Spa", full, AssetCategoryType.Spa_Nosestrip, ""));
        list.Add(Cat(GameSceneID.Spa, "Spa", full, AssetCategoryType.Spa_Steam, ""));
        list.Add(Cat(GameSceneID.Spa, "Spa", full, AssetCategoryType.Spa_Pouch, ""));
        list.Add(Cat(GameSceneID.Spa, "Spa", full, AssetCategoryType.Spa_Concealer, ""));
        list.Add(Cat(GameSceneID.Spa, "Spa", full, AssetCategoryType.Spa_Perfume, ""));
        // The home (face design) scene shows two category bars: face shapes and eye colours.
        list.Add(Cat(GameSceneID.Shaping, "Shaping", full, AssetCategoryType.Basic_Head));
        list.Add(Cat(GameSceneID.Shaping, "Shaping", full, AssetCategoryType.Makeup_Eyecolor));
        return list;
    }

    static TallenorUICategoryData Cat(GameSceneID scene, string kind, Vector3 cameraPos, AssetCategoryType type,
        string itemPrefab = null, params AssetCategoryType[] more)
    {
        var types = new List<AssetCategoryType> { type };
        types.AddRange(more);
        return new TallenorUICategoryData {
            targetSceneId = scene, categoryName = type.ToString(),
            categoryPrefabName = "UIPrefabs/" + kind + "_Category_Button",
            itemPrefabName = itemPrefab ?? "UIPrefabs/" + kind + "_Item_Button",
            assetCategoryTypes = types.ToArray(), itemGrideX = 0f, itemGrideCellVec = new Vector2(150f, 150f),
            cameraPos = cameraPos, cameraView = 30f, characterPos = Vector3.zero,
        };
    }

    // ---- Asset items (TallenorAssetsHolder) per category. Icons "Icons/{id}" (+ "_tool" for the
    // make-up applicator), materials "Materials/{id}".
    public static List<TallenorAssetsHolder> CreateHolders()
    {
        var list = new List<TallenorAssetsHolder>();
        Add(list, AssetCategoryType.Basic_Head, "", "head_001");
        Add(list, AssetCategoryType.Basic_Body, "", "body_001");
        Add(list, AssetCategoryType.Spa_Towel, "", "towel_001_1");
        Add(list, AssetCategoryType.Dressup_Leotards, "Dress", Ids("leotards", 7));
        Add(list, AssetCategoryType.Dressup_Top, "Dress", Ids("top", 4));
        Add(list, AssetCategoryType.Dressup_Bottom, "Dress", Ids("bottom", 4));
        Add(list, AssetCategoryType.Dressup_Shoes, "Dress", Ids("shoes", 4));
        Add(list, AssetCategoryType.Dressup_Socks, "Dress", Ids("socks", 3));
        Add(list, AssetCategoryType.Dressup_Earrings, "Dress", Ids("earrings", 3));
        Add(list, AssetCategoryType.Makeup_EyeShadow, "MakeUp", Ids("eyeshadow", 4, "_1"));
        Add(list, AssetCategoryType.Makeup_Eyeline, "MakeUp", Ids("eyeline", 3, "_1"));
        Add(list, AssetCategoryType.Makeup_Eyelash, "MakeUp", Ids("eyelash", 4));
        Add(list, AssetCategoryType.Makeup_Lipstick, "MakeUp", Ids("lipstick", 4, "_1"));
        Add(list, AssetCategoryType.Makeup_Cheek, "MakeUp", Ids("cheek", 3, "_1"));
        Add(list, AssetCategoryType.Makeup_Painting, "MakeUp", Ids("painting", 4, "_1"));
        Add(list, AssetCategoryType.Makeup_Eyebrow, "MakeUp", Ids("eyebrow", 3, "_1"));
        Add(list, AssetCategoryType.Makeup_Eyecolor, "MakeUp", Ids("eyecolor", 4, "_1"));
        // Hair ids are "hair_{style}_{colour}", colour 1..8 as in the salon's colour table.
        Add(list, AssetCategoryType.HairSalon_Hair, "HairSalon",
            HairStyles.SelectMany(s => Enumerable.Range(1, 8).Select(c => s + "_" + c)).ToArray());
        return list;
    }

    static string[] Ids(string name, int count, string suffix = "")
    {
        return Enumerable.Range(1, count).Select(i => string.Format("{0}_{1:000}{2}", name, i, suffix)).ToArray();
    }

    static void Add(List<TallenorAssetsHolder> list, AssetCategoryType type, string scene, params string[] ids)
    {
        for (int i = 0; i < ids.Length; i++)
        {
            list.Add(new TallenorAssetsHolder {
                id = ids[i], index = i, scene = scene, categoryType = type,
                imageHolderList = new List<TallenorImageHolder> {
                    new TallenorImageHolder { imagePath = "Icons/" + ids[i] }, new TallenorImageHolder { imagePath = "Icons/" + ids[i] + "_tool" } },
                materialHolderList = new List<TallenorMaterialHolder> { new TallenorMaterialHolder { materialPath = "Materials/" + ids[i] } },
                useRvLock = i % 3 == 2,
                // The fifth item onward of a dress-up or make-up list waits for league 4 or better.
                useRankLock = scene != "" && scene != "HairSalon" && i >= 4, rankLevel = 4,
            });
        }
    }

    // What a new character wears; these items are never locked.
    public static readonly string[] DefaultDress = {
        "head_001", "body_001", "leotards_001", "shoes_001", "hair_001_3",
        "eyelash_002", "eyeshadow_001_1", "eyecolor_001_1", "eyebrow_001_1" };

    // ---- Hair salon: colours (index 1..8) and styles ("hair_009" is the salon's default style).
    static readonly string[] HairStyles = { "hair_001", "hair_003", "hair_004", "hair_006", "hair_009" };
    static readonly Color[] HairColors = {
        new Color(0.1f, 0.08f, 0.07f, 1f), new Color(0.55f, 0.35f, 0.2f, 1f), new Color(0.39f, 0.21f, 0.03f, 1f), new Color(0.95f, 0.8f, 0.45f, 1f),
        new Color(0.8f, 0.25f, 0.15f, 1f), new Color(0.95f, 0.55f, 0.7f, 1f), new Color(0.5f, 0.35f, 0.8f, 1f), new Color(0.3f, 0.55f, 0.9f, 1f) };

    public static List<SalonItemData> CreateSalonItems()
    {
        var list = new List<SalonItemData>();
        for (int i = 0; i < HairColors.Length; i++)
            list.Add(new SalonItemData { type = SalonItemType.Color, id = "Salon_Color_" + (i + 1), colorIndex = i + 1,
                color = HairColors[i], iconName = "Salon/color_" + (i + 1) });
        for (int i = 0; i < HairStyles.Length; i++)
            list.Add(new SalonItemData { type = SalonItemType.HairType, id = "Salon_" + HairStyles[i], modelName = HairStyles[i],
                iconName = "Salon/" + HairStyles[i], Islock = HairStyles[i] == "hair_004" || HairStyles[i] == "hair_006" });
        return list;
    }

    // ---- Rivals of the leaderboard: 99 players (the player is the 100th row), fewest fans first.
    public static readonly string[] RankPlayerNames = (
        "Abby,Alma,Amber,Anya,Aria,Bea,Bella,Bianca,Bree,Cami,Cara,Cleo,Cora,Dana,Daisy,Della,Dora,Edie,Ella,Elsa," +
        "Emma,Erin,Eva,Faye,Fern,Fleur,Gemma,Gia,Gwen,Hana,Hazel,Heidi,Holly,Ida,Ines,Iris,Ivy,Jade,Jana,Jess," +
        "Joy,June,Kara,Kate,Kira,Lana,Lara,Lena,Lily,Lola,Luna,Lucy,Mae,Maia,Mara,Maya,Mila,Mina,Nadia,Nell," +
        "Nina,Nora,Olive,Opal,Paige,Pia,Polly,Quinn,Rae,Rita,Rosa,Ruby,Ruth,Sadie,Sara,Skye,Stella,Suki,Tara,Tess," +
        "Tina,Uma,Una,Vera,Vida,Viola,Wren,Willa,Xena,Yara,Yoko,Zara,Zoe,Zola,Ada,Bonnie,Celia,Demi,Elle").Split(',');
    public static readonly int[] RankShowsNum = Enumerable.Range(0, 99).Select(i => 1 + i / 4).ToArray();
    public static readonly int[] RankFansLevelsNum = Enumerable.Range(0, 99).Select(i => 3 + i * i * 5).ToArray();

    // ---- Products: neutral made-up bundle ids, one per GameProductId.
    public static Dictionary<GameProductId, string> CreateProductIds()
    {
        var dic = new Dictionary<GameProductId, string>();
        foreach (GameProductId id in System.Enum.GetValues(typeof(GameProductId)))
            dic[id] = "com.example.dressup." + id.ToString().ToLowerInvariant();
        return dic;
    }

    // ---- Spa: candidate pimple spots on the face texture (uv); a visit picks a few of them.
    public static readonly Vector2[] PimpleSpots = {
        new Vector2(0.38f, 0.42f), new Vector2(0.62f, 0.42f), new Vector2(0.45f, 0.55f), new Vector2(0.55f, 0.58f),
        new Vector2(0.41f, 0.33f), new Vector2(0.59f, 0.34f), new Vector2(0.50f, 0.62f), new Vector2(0.35f, 0.50f) };
    public const int PimpleCount = 4;

    // ---- Gym: where a tap button may appear on the button panel (local UI position).
    public static readonly Vector2[] GymButtonSpots = {
        new Vector2(-320f, 120f), new Vector2(-160f, 160f), new Vector2(0f, 120f), new Vector2(160f, 160f), new Vector2(320f, 120f),
        new Vector2(-320f, -80f), new Vector2(-160f, -40f), new Vector2(0f, -80f), new Vector2(160f, -40f), new Vector2(320f, -80f) };

    // ---- Character voice lines by animation clip; girls and boys have their own set.
    public static readonly Dictionary<string, string> AnimAudio = new Dictionary<string, string> {
        { "IsDress", "happy" }, { "look", "wow" }, { "RopeFail", "oops" }, { "tire_up", "tired" },
        { "gym_hula_hoop_over", "cheer" }, { "dumbbell_over", "cheer" }, { "bike_up", "cheer" },
        { "EatOatmeal", "yummy" }, { "EatJuice", "yummy" }, { "EatSalad", "yummy" }, { "EatEggBanana", "yummy" }, { "EatWholeBanana", "yummy" },
        { "prop_maojin_shengli", "happy" }, { "prop_maojin_chiyao", "oops" } };
}
