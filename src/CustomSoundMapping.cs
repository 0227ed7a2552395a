/*
 * Holds the sound names for game events as one ScriptableObject asset, which the static Map
 * property loads on first use from a Resources asset named CustomSoundMapping. Each public field
 * pairs an event name with a list of strings. The initializers are only defaults: Unity's
 * serialized values in the loaded asset take their place, so the asset decides the names at run
 * time. Several events start with the same entry, yet each field is its own list. Map is the only
 * accessor defined here, and it returns null until that asset can be loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomSoundMapping : ScriptableObject
{
    /// <summary>
    /// Cached instance, which stays null until Map first finds the asset.
    /// </summary>
    private static CustomSoundMapping _map;
    /// <summary>
    /// Loads the asset lazily and caches it, so every later read returns the cached object without
    /// another Resources lookup.
    /// </summary>
    public static CustomSoundMapping Map
    {
        get {
            // The == null check uses Unity's object comparison, so a destroyed asset also counts
            // as missing and is loaded again. If no asset is found, or the asset is not a
            // CustomSoundMapping, the as cast leaves null. Map then returns null, and the next
            // read tries the load again.
            _map = _map == null ? Resources.Load("CustomSoundMapping", typeof(ScriptableObject)) as CustomSoundMapping : _map;
            return _map;
        }
    }

    /// <summary>
    /// CommonButtonClick and CategoryItemButtonClick start with the same entry, but they are
    /// separate lists, so editing one in the asset leaves the other unchanged.
    /// </summary>
    public List<string> CommonButtonClick = new List<string>{"1.01"};

    public List<string> BuildingButtonClick = new List<string>{"1.02"};

    public List<string> CategoryButtonClick = new List<string>{"1.18"};

    public List<string> CategoryItemButtonClick = new List<string>{"1.01"};

    public List<string> EffectToComplete = new List<string>{"1.03"};

    public List<string> SingleEffectToComplete = new List<string>{"1.04"};

    public List<string> GoldDown = new List<string>{"1.05"};

    public List<string> GoldFly = new List<string>{"1.06"};

    public List<string> GoldFlyToTarget = new List<string>{"1.07"};

    public List<string> GiftDown = new List<string>{"1.09"};

    public List<string> OpenGift = new List<string>{"1.10"};

    /// <summary>
    /// These two start with the same entries as GoldFly and GoldFlyToTarget, but they are separate
    /// lists and can diverge in the asset.
    /// </summary>
    public List<string> ClickStarFlyToMapButton = new List<string>{"1.06"};

    public List<string> StarFlyToMapButton = new List<string>{"1.07"};

    public List<string> OpenBubble = new List<string>{"1.13"};

    public List<string> BubbleClick = new List<string>{"1.14"};

    public List<string> CompleteStarParticle = new List<string>{"1.15"};

    public List<string> OpenNextButton = new List<string>{"1.16"};

    /// <summary>
    /// Unlike most fields, these start with descriptive names, and CoverBgMusic and RoomMusic share
    /// the same default.
    /// </summary>
    public List<string> CoverBgMusic = new List<string>{"fintess_girl_activities_music"};

    public List<string> MapBgMusic = new List<string>{"fintess_girl_map_music"};

    public List<string> RoomMusic = new List<string>{"fintess_girl_activities_music"};

    public List<string> CommonScreenShot = new List<string>{"1.19"};

    public List<string> CommonDressEffect = new List<string>{"1.15"};

    public List<string> SpaBrushEffect = new List<string>{"3.03"};

    public List<string> SpaPimpleEffect = new List<string>{"3.09"};

    public List<string> SpaPimpleSwabEffect = new List<string>{"3.08"};

    public List<string> NosestripOnEffect = new List<string>{"3.05"};

    public List<string> NosestripOffEffect = new List<string>{"3.06"};

    public List<string> SpaConclearEffect = new List<string>{"3.07"};
    
    public List<string> CoverShootSelectCover = new List<string>{""};

    public List<string> CoverShootParticle = new List<string>{"1.15"};

    public List<string> SalonShampo = new List<string>{"3.01"};

    public List<string> SalonShower = new List<string>{"3.02"};

    public List<string> SalonDier = new List<string>{"3.03"};

    public List<string> SalonBrush = new List<string>{"3.04"};

    public List<string> OpenBacteria = new List<string>{"3.05"};

    /// <summary>
    /// Several spa and salon fields reuse each other's defaults; for example, SpaBrushEffect and
    /// SalonDier both start with 3.03.
    /// </summary>
    public List<string> Bacteria01 = new List<string>{"3.06"};

    public List<string> Bacteria02 = new List<string>{"3.07"};

    public List<string> Bacteria03 = new List<string>{"3.08"};

    public List<string> Bacteria04 = new List<string>{"3.09"};

    public List<string> HairType = new List<string>{"3.10"};

    public List<string> HairColor = new List<string>{"3.11"};

    public List<string> CountDown = new List<string>{"6.01"};

    public List<string> GymButtonClick = new List<string>{"beat"};

    public List<string> GymBike = new List<string>{"2.34"};

    public List<string> GymHula = new List<string>{"2.35"};

    public List<string> GymWeight = new List<string>{"2.36"};

    public List<string> Injection = new List<string>{"5.01"};

    public List<string> Thermometer = new List<string>{"5.02"};

    public List<string> HeatFly = new List<string>{"5.03"};

    public List<string> Heart = new List<string>{"5.04"};

    public List<string> Spray = new List<string>{"5.05"};

    public List<string> XMeachin = new List<string>{"5.06"};

    public List<string> XMeachinWaining = new List<string>{"5.07"};

    public List<string> Bone01 = new List<string>{"5.13"};

    public List<string> Bone02 = new List<string>{"5.14"};

    public List<string> Bone03 = new List<string>{"5.15"};

    /// <summary>
    /// EffectComplete starts with the same entry as GoldFlyToTarget, and SingleComplete starts with
    /// the same entry as EffectToComplete, rather than new ones.
    /// </summary>
    public List<string> EffectComplete = new List<string>{"1.07"};
    
    public List<string> SingleComplete = new List<string>{"1.03"};

    public List<string> ShowVoteEffect = new List<string>{"8.01_"};

    public List<string> ShowEndEffect = new List<string>{"7.07"};

    public List<string> ShowScoreEffect = new List<string>{"7.09"};

    public List<string> ShowStarEffect = new List<string>{"7.10"};

    public List<string> ShowDesignStage = new List<string>{"7.11"};

    public List<string> ShowCurtainOpen = new List<string>{"7.12"};

    public List<string> ShowBeforeCurtainOpen = new List<string>{"7.13"};

    public List<string> ShowCurtainClose = new List<string>{"7.14"};
    
    public List<string> ShowRandomCheer = new List<string>{"Cheer_1"};

    public List<string> fireworkEffect = new List<string>{"7.06"};

    public List<string> PimpleNeedle = new List<string>{"8.03"};

    public List<string> PimpleSwab = new List<string>{"8.04"};

    public List<string> Nosestripup = new List<string>{"8.05"};

    public List<string> Nosestripdown = new List<string>{"8.06"};
    
    public List<string> Cucumber = new List<string>{"8.11"};
    
    public List<string> ResClickEgg = new List<string>{"50.01"};
    
    public List<string> ResEggDrop = new List<string>{"50.02"};
    
    public List<string> ResCutVeg = new List<string>{"50.03"};
    
    public List<string> ResCutBanana = new List<string>{"50.04"};
    
    public List<string> ResKnife = new List<string>{"50.05"};
    
    public List<string> ResCheese = new List<string>{"50.06"};
    
    public List<string> ResSalad = new List<string>{"50.07"};
    
    public List<string> ResPeel = new List<string>{"50.08"};
}
