/*
 * Declares plain data holders: serializable phone message setup, the saved record of a show, a
 * design-stage effect entry and crew model details. The three phone types are marked serializable
 * so their fields can be filled in the Inspector. Only RecordVideoData has behaviour, a warning
 * log of some of its fields. CrewModelInfo fills its three fields from its constructor.
 */
using System.Collections.Generic;
using UnityEngine;

#region PhoneView
/// <summary>
/// A phone message: its name, type, transform and an array of content items.
/// </summary>
[System.Serializable]
public class PhoneMsgContent
{
    public string name;
    public PhoneMsgType type;
    public Transform trans;
    public PhoneContentItem[] content;
}
[System.Serializable]
public class PhoneContentItem
{
    public string contentLocalization;
    public GameSceneID btnSceneId;
    public PhoneSenderType sender;
    public Transform trans;
    public string[] btnLocalization;
}
[System.Serializable]
public class PhoneSenderSpriteMap
{
    /// <summary>
    /// Maps a sender name to a sprite.
    /// </summary>
    public PhoneSenderName name;
    public Sprite sprite;
}
#endregion

public class RecordVideoData
{
    public int showTimesIndex;

    public bool isMy;

    public int likesNum = 0;
    public int fansNum = 0;
    public int crewIndex = 0;

    public string showName = "None";
    public string avatarImage = "50head/head_1"; // crew image
    public int timeBaseFactor = 60;

    public string saveTime = string.Empty;
    public string animController = string.Empty;
    /// <summary>
    /// Hair color is stored as text, four comma-separated numbers.
    /// </summary>
    public string hairColor = "1,1,1,0";
    /// <summary>
    /// 服装资源索引
    /// </summary>
    public List<string> allCloths = new List<string>();

    public List<string> allMakeupTools = new List<string>();

    public List<string> sceneModels = new List<string>();

    /// <summary>
    /// 队伍服装索引
    /// </summary>
    public string CrewClothIndex = string.Empty;

    /// <summary>
    /// 队伍肤色索引
    /// </summary>
    public List<int> crewSkinIndex = new List<int>() { 0, 0 };

    public List<int> rolesPosIndex = new List<int>();

    /// <summary>
    /// 舞蹈
    /// </summary>
    public List<int> animOrderIndex = new List<int>();
    /// <summary>
    /// 特效
    /// </summary>
    public List<string> danceEffectData = new List<string>();

    /// <summary>
    /// 预览截图路径
    /// </summary>
    public string preViewTexturePath = string.Empty;

    /// <summary>
    /// 变身
    /// </summary>
    public List<string> morphData = new List<string>();

    /// <summary>
    /// 欢呼声
    /// </summary>
    public List<int> cheerAudioList = new List<int>();

    /// <summary>
    /// New records start flagged as new.
    /// </summary>
    public bool isNew = true;

    /// <summary>
    /// Logs as warnings the cloth count and the sceneModels, animOrderIndex and danceEffectData
    /// lists.
    /// </summary>
    public void DebugDatas()
    {
        Debug.LogWarning("allCloths " + allCloths.Count);
        Debug.LogWarning("sceneModels " + sceneModels);
        Debug.LogWarning("animOrderIndex " + animOrderIndex);
        Debug.LogWarning("danceEffectData " + danceEffectData);
    }
}

/// <summary>
/// 设计阶段添加特效
/// </summary>
public class DesignDanceEffectData
{
    public Transform fromTrans;
    public Transform toTrans;
    public int targetIndex;
    public Texture2D targetImage;
    public int targetAnimIndex;
    public bool isAdvanced;
}

public class CrewModelInfo
{
    public string name;
    public string ModelName;
    public DressPersonType personType;
    /// <summary>
    /// Copies the three arguments into the fields with no checks, so null values are stored as
    /// given.
    /// </summary>
    public CrewModelInfo(string name, string modelName, DressPersonType type)
    {
        this.name = name;
        this.ModelName = modelName;
        this.personType = type;
    }
}
