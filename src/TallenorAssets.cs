using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class TallenorImageHolder
{
    public string imagePath;
}

public class TallenorMaterialHolder
{
    public string materialPath;
}

/// <summary>One item of a category: id, list order, scene filter, icon/material paths, locks.</summary>
public class TallenorAssetsHolder
{
    public string id;
    public int index;
    public string scene;
    public AssetCategoryType categoryType;
    public List<TallenorImageHolder> imageHolderList = new List<TallenorImageHolder>();
    public List<TallenorMaterialHolder> materialHolderList = new List<TallenorMaterialHolder>();
    public bool iconChangeColor;
    public bool useRvLock;
    public bool useRankLock;
    public int rankLevel;
}

public class TallenorDressCategoryConfigHolder
{
    public List<TallenorAssetsHolder> assetsHolderList = new List<TallenorAssetsHolder>();
}

/// <summary>All item holders grouped by category, built from GameTables.</summary>
public class TallenorAssetsManager
{
    readonly Dictionary<AssetCategoryType, TallenorDressCategoryConfigHolder> categories = new Dictionary<AssetCategoryType, TallenorDressCategoryConfigHolder>();

    public bool GlobalConfigInit { get; set; }

    public TallenorAssetsManager()
    {
        foreach (TallenorAssetsHolder holder in GameTables.CreateHolders())
        {
            TallenorDressCategoryConfigHolder config;
            if (!categories.TryGetValue(holder.categoryType, out config))
                categories[holder.categoryType] = config = new TallenorDressCategoryConfigHolder();
            config.assetsHolderList.Add(holder);
        }
        GlobalConfigInit = true;
    }

    public TallenorDressCategoryConfigHolder GetTargetCategoryHolder(AssetCategoryType category)
    {
        TallenorDressCategoryConfigHolder config;
        return categories.TryGetValue(category, out config) ? config : null;
    }
}

/// <summary>One item as a view or the character uses it: which asset, its category and the meshes showing it.</summary>
public class TallenorAssetData
{
    public TallenorAssetsHolder AssetsHolder { get; set; }
    public string targetAssetId { get; set; }
    public AssetCategoryType targetCategoryType { get; set; }
    public int targetIndex { get; set; }
    public bool lockDefault { get; set; }
    public string[] targetIconPaths { get; set; }
    public List<SkinnedMeshRenderer> targetSMRs { get; set; }

    public TallenorAssetData()
    {
        CleanAll();
    }

    public void InitAssetData(TallenorAssetsHolder holder)
    {
        AssetsHolder = holder;
        targetAssetId = holder.id;
        targetCategoryType = holder.categoryType;
        targetIndex = holder.index;
        // Same rule as the item lists: the first item and every third from the second are free.
        lockDefault = holder.index > 0 && holder.index % 3 != 1;
        targetIconPaths = holder.imageHolderList.ConvertAll(h => h.imagePath).ToArray();
    }

    public void CleanAll()
    {
        AssetsHolder = null;
        targetAssetId = string.Empty;
        targetCategoryType = AssetCategoryType.None;
        targetIndex = 0;
        lockDefault = false;
        targetIconPaths = new string[0];
        targetSMRs = new List<SkinnedMeshRenderer>();
    }
}

/// <summary>Tells a character's animator controller its bone root and name.</summary>
public class TallenorCharacterData
{
    public Transform targetBoneTrans;
    public string targetPersonName;
}

/// <summary>A character's saved looks, stored as JSON in the player record.</summary>
public class TallenorCharacterRecordData
{
    public GameCharacterTypes selfCharacterType;
    public List<string> dressRecord = new List<string>();

    public string ToJsonString()
    {
        return JsonMapper.ToJson(this);
    }
}

/// <summary>A row of the hair salon: a style or a colour, with its icon, model and lock.</summary>
public class SalonItemData
{
    public SalonItemType type { get; set; }
    public string id { get; set; }
    public string iconName { get; set; }
    public string modelName { get; set; }
    public int colorIndex { get; set; }
    public Color color { get; set; }
    public bool Islock { get; set; }
}

/// <summary>A row of the leaderboard: a player, the shows and fans, and the recorded show it plays.</summary>
public class RankList
{
    public string playerName { get; set; }
    public int playerShows { get; set; }
    public int playerFans { get; set; }
    public bool isMy { get; set; }
    public int videoIndex { get; set; }

    public RankList(string playerName, int playerShows, int playerFans, bool isMy, int videoIndex)
    {
        this.playerName = playerName;
        this.playerShows = playerShows;
        this.playerFans = playerFans;
        this.isMy = isMy;
        this.videoIndex = videoIndex;
    }
}

/// <summary>Brush, masks and layer of one make-up step, filled by GameMakeupSetupCommand.</summary>
public class MakeupStepData
{
    public MakeupStepType stepType;
    public int layerId;
    public Texture2D brushMask;
    public Texture2D canvasMask;
    public Texture2D eraseMask;
    public Texture2D patternMask;
    public TallenorMakeupPattern.FillMode patternFillMode;
}
