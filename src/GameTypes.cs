/*
 * Declares the game-wide enums that name scenes, buttons, dress and makeup categories, sounds,
 * store products and UI positions. It also holds a class of Google Play Games identifier constants
 * and one generic data-receiver interface. Many enums count up from zero in declared order, so
 * inserting a member renumbers everything after it. Others pin their values into numbered bands
 * with gaps. Some give two names the same value, and several put None at -1 or last, so a field's
 * default value is not always None. GameLayerMask and GameSceneInteractTriggerType are [Flags]
 * types whose members combine bitwise.
 */
using System;

/// <summary>
/// Numbers are explicit, so reordering members keeps their values. Value 19 has no member, and
/// casting it gives an unnamed value. Spa, MakeUp and HairSalon sit apart at 100 and up.
/// </summary>
public enum GameSceneID
{
    /// <summary>
    /// None takes 0, so an unassigned GameSceneID field reads as None.
    /// </summary>
    None,

    CoverPage        = 1,
	Map              = 2,
	Dress            = 3,
	Photo            = 4,
	Contest          = 5,
	Painting         = 6,
	Party            = 7,
	BirthdayCake     = 8,
	CupCake          = 9,
	WeddingCake      = 10,
	Drinks           = 11,

	PaintGame        = 12,
	Show             = 13,
	Wardrobe         = 14,

	Restaurant       = 15,
    Clinic           = 16,
    Shaping          = 17,
    Dance            = 18,
    Gym              = 20,
    CoverShoot       = 21, 

    Spa              = 100,
    MakeUp           = 101,
    HairSalon        = 102,
}

/// <summary>
/// Face1 to Face4 are 1 to 4 because None takes 0.
/// </summary>
public enum GamePlayerTypes
{
    None,

    Face1,
    Face2,
    Face3,
    Face4,
}

public enum GameCharacterTypes
{
    None,

    Ada,
    Bella,
    Kelly,
    Regina,
}

/// <summary>
/// Values fall into numbered bands, and names inside a band count up by one from the band's first
/// explicit value. Values 9 to 12 and 19 are unnamed.
/// </summary>
public enum GameButtonID
{
    None,

    //------------------------------------------------------
    // Scene
    //------------------------------------------------------
    Scene_Back          = 1,
    Popup_Close         = 2,
    Scene_Gift          = 3,
    Popup_Sure          = 4,
    RateUs_Ask          = 5,
    Scene_Next          = 6,
    Next_Screen         = 7,
    Popup_False         = 8,

	GoStore				= 13,
	Prompt				= 14,

	Scence_MakeUp_Eye	= 15,
	Scence_MakeUp_Face	= 16,

    More_Apps           = 17,
    Store_Btn           = 18,

    //------------------------------------------------------
    // Photo
    //------------------------------------------------------
    Photo_PickImageByAlbum   = 20,
    Photo_ChangeCamera       = 21,
    Photo_SwitchToCamera     = 22,
    Photo_SwitchToImageBg    = 23,
    Photo_ParticleEffect     = 24,
    Photo_ScreenShot         = 25,
    Photo_SavePhoto          = 26,
    Photo_Photoshot          = 27,
    Photo_PopupClose         = 28,

    //------------------------------------------------------
    // Parameter == Scene ID
    //------------------------------------------------------
    Normal_SwitchScene  = 101,

    // Daily Bonus
    Daily_Bouns                 = 111,
    /// <summary>
    /// Counts on from Daily_Bouns at 111, so the daily bonus band is 111 to 114.
    /// </summary>
    Daily_Bouns_Rv_button       = 112,
    Daily_Bouns_HaveDone        = 113,
    Daily_Bouns_OpenAll         = 114,

    // Map Button
    Map_Party           = 201,
    /// <summary>
    /// Counts on from Map_Party at 201, so the map buttons are 201 to 204.
    /// </summary>
    Map_PartyTime       = 202,
    Map_EnterHome       = 203,
    Map_Gift_Btn        = 204,

    //------------------------------------------------------
    // Grid
    //------------------------------------------------------
    Grid_Next           = 1001,
    Grid_Prev           = 1002,

    //------------------------------------------------------
    // Test
    //------------------------------------------------------
    Scene_Check         = 1003,
    Scene_Test          = 1004,
    Menu_Up             = 1005,
    Menu_Down           = 1006,
    Menu_Left           = 1007,
    Menu_Right          = 1008,

    //------------------------------------------------------
    // 2101
    //------------------------------------------------------
    Party_Start         = 2101,
    Party_PhotoShot     = 2102,

    //------------------------------------------------------
    // Play Scene
    //------------------------------------------------------
    CS_Result_OK        = 3001,
    CS_Result_Save      = 3002,
    CS_SavePhoto        = 3003,
    CS_Result_Close     = 3004,

    //------------------------------------------------------
    // Contest
    //------------------------------------------------------
    Contest_Vote_A      = 4001,
    Contest_Vote_B      = 4002,
    Contest_Map         = 4003,
    Contest_Restart     = 4004,
    //------------------------------------------------------
	Store_Restore		= 9001,
	/// <summary>
	/// Counts on from Store_Restore at 9001, so the store band runs 9001 to 9005.
	/// </summary>
	Store_Gostore		= 9002,
	Store_God			= 9003,
	Store_Reset			= 9004,
	Store_Ministore		= 9005,
}

/// <summary>
/// None is pinned to -1, so Basic is 0, Random_All 1, Random_Unlock 2, Random_Lock 3 and Spa_Towel
/// 4. A default-initialised GameDressGroup is therefore Basic, not None.
/// </summary>
public enum GameDressGroup
{
    None = -1,
    Basic,
    Random_All,
    Random_Unlock,
    Random_Lock,
    Spa_Towel,
}

public enum GameDressMainCategory
{
    Non = 0,
    Dressup,
	Makeup,
	Skins,
    Spa,
    Role,
}

/// <summary>
/// Every member after Non is implicit, so inserting one shifts all that follow. Today Glasses is
/// 19, cheek is 20, perfume is 37 and RoleChain is 60, and any value kept as a number would change
/// meaning.
/// </summary>
public enum GameDressSubCategory
{
    Non = 0,
    Longdress,
    Shortdress,
    Dress,
    Skirt,
    Hair,
    Crown,
    Necklace,
    Earrings,
    Gloves,
    Handchain,
    Stockings,
    Shoes,
    Stick,
    Suit,
    Package,
    Scarf,
	Skin,
	Hat,
	Glasses,

	/// <summary>
	/// The lowercase block starts at 20 and runs through painting at 28.
	/// </summary>
	cheek,
	eyeshadow,
	eyeliner,
	eyelash,
	eyebrow,
	lipstick,
	lip_gloss,
	eyecolor,
	painting,

	ball_pen,

	cleanser,
	nosestrip,
	pimple,
	mask, 
	steam,
	pouch,
	concealer,
	perfume,
	Tops,
	Pants,
	Wings,
	Accessories,
	Vmask,
	Fur,
	Towel,
	Bottom,
	Coverups,
	Swimwear,
	Bracelet,
	Jewelry,
	Bouquet,
	Veil,
	VeilGloves,
	Ring,
	BridemaidsDress,
	BridemaidsHair,

	/// <summary>
	/// The Role block takes 56 to 60, right after BridemaidsHair at 55.
	/// </summary>
	RoleEye,
	RoleFace,
	RoleMouth,
	RoleNose,
	RoleChain,
}

public enum DressPersonType
{
    none,
    tallenor,
    boy,
    student_1,
    student_2,
    student_3,
    student_4,
}

public enum RoleMegaTypes
{
    None,
    Head,
    Eyecolor,
    Eyebrow,
    Eyelash,
    Body,
}

public enum StagramVideoState
{
    None,
    Start,
    Loading,
    Play,
    Replay
}

public enum DanceStep
{
    None,
    Start,
    DesignStage,
    DesignDance,
    PlayDance,
    Finished,
    ShowFinalScore,
    ViewVideo,
    Replay
}

public enum TeachStep
{
    None,
    MapPartyFirstTip,
    MapPartySecondTip,
    DressupTip,
    MapSelectCharacter,
    MapPartyInvitation,
    MapPartyRoomClick
}

/// <summary>
/// There is no None member, so From_Other, at 0, is the default value.
/// </summary>
public enum EnteySceneClickType
{
    From_Other,
    From_Thought_Bubble_Click,
    From_Invite_Click,
    From_Activity_Select_Click,
    From_Done_Click,
    From_Phone_Click, 
	From_Map_Click,
	StartScene,
}

public enum ButtonType
{
    None,
    One,
    Double
}

/// <summary>
/// Values are not unique: LayerId_LipGloss and LayerId_LipStick are both 1, and LayerId_Cheek and
/// LayerId_Painting are both 2. They compare equal, and formatting a shared value may print either
/// name. LayerId_Foundation, at 0, is the default.
/// </summary>
public enum MakeupLayerId
{
    LayerId_LipGloss     = 1,
    LayerId_Cheek        = 2,
    LayerId_EyeShadow    = 3,
    LayerId_LipStick     = 1,
    LayerId_EyeLine      = 4,
    LayerId_EyeBrow      = 5,
    LayerId_FacePainting = 6,
    LayerId_Foundation   = 0,
    LayerId_Eyelash      = 7,
    LayerId_Painting     = 2,
}

/// <summary>
/// LipGloss to painting count 1 to 10. The lines that follow give second names to existing values:
/// Mask equals EyeShadow (3), Cleanser equals FacePainting (7) and Perfume equals Foundation (8).
/// Each alias pair is the same value, so a switch cannot list both names as separate cases.
/// </summary>
public enum MakeupStepType
{
    None = 0,
    LipGloss,
    Cheek,
    EyeShadow,
    LipStick,
    EyeLine,
    EyeBrow,
    FacePainting,

    Foundation,
    Eyelash,
    painting,

    Cleanser        = FacePainting,
    Mask            = EyeShadow,
    Pimple          = LipGloss,
    Nosestrip       = Cheek,
    Steam           = LipStick,
    Pouch           = EyeLine,
    Concealer       = EyeBrow,
    Perfume         = Foundation,

    /// <summary>
    /// Explicit values above the implicit range. Nozzle is 100 even though it is declared after
    /// PimpleSwab at 101.
    /// </summary>
    PimpleSwab      = 101,
    Nozzle          = 100,
}

public enum DragDir
{
    None,
    Horiz,
    Ver
}

/// <summary>
/// No None member, so Face (0) is the default.
/// </summary>
public enum DesignFaceStep
{
    Face,
    Eye,
    Nose,
    Mouth,
    Skin,
    SkinOther
}

public enum GYMType
{
    Rope,
    Hula,
    Weight,
    Bike,
}

public enum GYMGameState
{
    Build,
    Ready,
    Start,
    End,
    Over,
}

/// <summary>
/// Easy is 0, so a default-initialised GYMGrade is Easy, not None. Only Easy, Normal and Hard fall
/// in 0 to 2.
/// </summary>
public enum GYMGrade
{
    None         = -1,
    Easy         = 0,
    Normal       = 1,
    Hard         = 2,
}

#region Social
public enum SocialNetwork
{
    NoNetwork,
    Facebook,
    GameCenter,
    PlayServices,
}
#endregion // Social

#region Device-Information
/// <summary>
/// The first five names match TallenorLanguage in the same order, so values 0 to 4 cast between the
/// two enums keep their meaning. Russia, at 5, has no counterpart there.
/// </summary>
public enum GameLanguage
{
    English,
    ChineseSimplified,
    Japanese,
    Korean,
    ChineseTraditional,
    Russia,
}

/// <summary>
/// Each member sets the bit for a GameLayer index: Environment is 1 &lt;&lt; 12 = 4096, and Scene
/// is 4096 | 8192 = 12288. Scene therefore includes the Environment bit, so a test for Environment
/// also succeeds on Scene.
/// </summary>
[Flags]
public enum GameLayerMask
{
    None        = 0,
    Environment = 1 << 12,
    Scene       = 1 << 12 | 1 << 13,
}

/// <summary>
/// Values are layer indices, not bits, and 3, 5, 6 and 7 are unnamed. To turn one into a mask,
/// shift it: SceneContent 13 gives 1 &lt;&lt; 13 = 8192.
/// </summary>
public enum GameLayer
{
    Default         = 0,
    TransparentFX   = 1,
    Ignore_Raycast  = 2,
    Water           = 4,
    UI              = 8,
    Screen          = 9,
    Dress_Effect	= 10,
    Transition      = 11,
    Environment     = 12,
    SceneContent    = 13,
    InteractArea    = 14,
}

#endregion // Device-Information

#region Sound

/// <summary>
/// Default is pinned to 0 and the rest follow as 1 to 9, ending at Wedding_Ceremony.
/// </summary>
public enum GameBgMusicType
{
    Default                        = 0,
    CoverAndMap,
	Spa,
    DressupAndMakeup,
    Dance_Music,
    Dance_Entrance,
    Dance_Select,
    Dance_Finished,
    PhotoAndRole,
    Wedding_Ceremony,

}
#endregion // Sound

#region RedCarpet
public enum GameRedCarpetFlowClipType
{
    None                = 0,

    RedCarpet_CarEnter,
    RedCarpet_OpenDoor,
    RedCarpet_GotoffCar,
    RedCarpet_CloseDoor,

    RedCarpet_ShowPose,

    WallSignIn,
    WallSigning,
}

public enum GameRedCarpetExclamationType
{
    None                = 0,
    TakePhotos,
    FanSigns,
    WallSigns,
    GoToMiniScene,
}

#endregion //RedCarpet

#region Scene Lock
public enum GameSceneLockMaskType
{
    None                = 0,
    ShowLockFirst,
    ShowMiniStoreFirst,
}

/// <summary>
/// All is InArea | ReachLocation = 3. Test a single trigger with (value &amp; InArea) != 0.
/// Enum.HasFlag(None) is true for every value, because None is 0.
/// </summary>
[Flags]
public enum GameSceneInteractTriggerType
{
    None            = 0,
    InArea          = 1,
    ReachLocation   = 2,
    All             = InArea | ReachLocation,
}

#endregion // Scene Lock

#region Clinic

/// <summary>
/// Ids 0 to 8 are explicit, so reordering these lines does not change any value.
/// </summary>
public enum GameClinicItemId
{
    None            = 0,
    Injector        = 1,
    Termomete       = 2,
    Stethoscope     = 3,
    Pill            = 4,
    Spray           = 5,
    Corron          = 6,
    IceBag          = 7,
    Perspective     = 8,
}
#endregion // Clinic

#region Restaurant

public enum RestaurantEatType
{
    None,
    Raw,
    Cooking
}
public enum RestaurantTipType
{
    None,
    SaladCutHorizontal,
    SaladCutVertical,
    SaladCheeseLeftRight,
    SaladSauceLeft,
    SaladDecorateLeftDown,
    SaladDragLeft,
    BananaPeelCutDown,
    EggClick,
    JuiceDrag
}

public enum GameRestaurantItemId
{
    None            = 0,
    Oatmeal         = 1,
    Juice           = 2,
    Salad           = 3,
    Banana          = 4,
    BoiledEgg       = 5,
}

public enum SaladDecorateType
{
    None,
    Orange,
    Cucumber,
    Onions,
    Tomato
}

/// <summary>
/// Implicit values run from None 0 to Juice_fruit_4 at 10, so inserting a member renumbers all
/// later items.
/// </summary>
public enum RestaurantRVItemID
{
    None,
    Salad,
    Banana,
    Oatmeal_decorate_3,
    Oatmeal_decorate_4,
    Juice_cup_3,
    Juice_cup_4,
    Juice_starw_3,
    Juice_starw_4,
    Juice_fruit_3,
    Juice_fruit_4
}

#endregion //Restaurant

#region Ttai
public enum GameTtaiContentType
{
    None                = 0,
    Scene,
}
#endregion // Ttai


#region GUI
/// <summary>
/// A receiver takes one TData value through SetData, and each implementer fixes the data type it
/// accepts.
/// </summary>
public interface IModalDataReceiver<TData>
{
    void SetData(TData data);
}

/// <summary>
/// Values 1 to 9 fill a 3 by 3 grid row by row, so row = (v - 1) / 3 and column = (v - 1) % 3.
/// MiddleRight (6), for example, is row 1, column 2. There is no 0 member, so a default-initialised
/// UIAnchorPos holds an unnamed value.
/// </summary>
public enum UIAnchorPos
{
    TopLeft         = 1,
    Top             = 2,
    TopRight        = 3,
    MiddleLeft      = 4,
    Middle          = 5,
    MiddleRight     = 6,
    BottomLeft      = 7,
    Bottom          = 8,
    BottomRight     = 9,
}

public enum Colors
{
    aqua,
    black,
    blue,
    brown,
    cyan,
    darkblue,
    fuchsia,
    green,
    grey,
    lightblue,
    lime,
    magenta,
    maroon,
    navy,
    olive,
    purple,
    red,
    silver,
    teal,
    white,
    yellow,
}
#endregion // GUI

#region Phone
/// <summary>
/// Values are explicit and out of declared order: LoseMain (100) is below WinMain (200), and 101 is
/// unnamed. Enum.GetValues returns them sorted by value, not in the order written.
/// </summary>
public enum PhoneMsgType
{
    None                = 0,
    Idle                = 1,

    FirstHomeFinish     = 890,
    FirstMainFinish     = 900,

    DailyInviation      = 901,
    StarEnough          = 910,

    //MainTask
    WinMain             = 200,
    LoseMain            = 100,
    EndDress            = 102,
    EndMakeUp           = 103,
    EndSpa              = 104,

    //PVP 300
    ShowRank            = 300,
    ShowRankFirst       = 301,
    //PVP
    FirstPlay           = 1000,
    FirstPlayNext       = 1001,
    FirstPlayNextTwo    = 1002,
    ShowRankDrop        = 1003,
}

public enum PhoneSenderType
{
    None            = 0,
    BoyDesigner,
    GirlDesigner,
    Designer,
    Friends
}
public enum PhoneSenderName
{
    None            = 0,
    Name1,
    Name2,
    Name3,
    Name4,
    Name5
}
#endregion //Phone

#region Store
/// <summary>
/// Implicit values run 0 to 11. They do not line up with GameProductId: RemoveAds is 6 here, while
/// GameProductId.NoAds is 4.
/// </summary>
public enum GameStoreProductId
{
    Unlock_All          = 0,
    SceneLimitation_Spa,
    SceneLimitation_Photo,
    SceneLimitation_Dance,
    SceneLimitation_Home,
    Dresses,
    RemoveAds,
    Invitations,
    Jewelry_Hair,
    Veils_Gloves_Shoes,
    Hidden_Cinderella,
    Hidden_PrincessBell,
}
#endregion // Store

#region Photo
public enum PhotoBgType
{
    ImageBg,
    RealBg_FrontCamera,
    RealBg_BackCamera,
}

public enum IMGFormat
{
    Tga,
    Jpg
}

/// <summary>
/// Values start at 0, so each name's suffix is its value plus one; CS_Cover_02 is 1.
/// </summary>
public enum CoverPhotoID
{
	CS_Cover_01,
	CS_Cover_02,
	CS_Cover_03
}
#endregion // Photo --

#region Salon
/// <summary>
/// None is -1, so Shampo (0) is the default value.
/// </summary>
public enum GameSalonItemId
{
    None            = -1,
    Shampo          = 0,
    Shower          = 1,
    Drier           = 2,
    Bacteria        = 3,
    Dye             = 4,
    Comb            = 5
}

public enum SalonItemType
{
    None,
    Color,
    HairType,
}
#endregion // Salon

#region TALLENOR GUI

public enum  DressAssetType
{
    Icon,
    Model,
    Material,
}

public enum TallenorLanguage
{
    English,
    ChineseSimplified,
    Japanese,
    Korean,
    ChineseTraditional,
}

public enum TallenorPlatform
{
    Unknown,
    iOS,
    Amazon,
    GooglePlay,
    WP8,
}

/// <summary>
/// None is 2, not 0, so a default-initialised TallenorStoreType is Normal.
/// </summary>
public enum TallenorStoreType
{
    Normal,
    Mini,
    None,
}

public enum MoveType
{
    Up = 0,
    Down = 1,

}



/// <summary>
/// Red is 1 here but AssetColorType.Color_Red is 2, so casting between the two enums does not match
/// colours by name.
/// </summary>
public enum CCColorType
{
    None,
    Red,
    Blue,
    Green,
    Yellow,
    Purple,
    Powder,
    Young,
    Orange
}



public enum TallenorUIPopupId
{
	None,
	RateUs,

	// CoverPage
	CoverPage_AgeGate	= 10,
}

/// <summary>
/// Bands start at 0, 10, 20 and 50. The map buttons count from Map_CoverPage at 20 to Map_GYM at
/// 32, leaving 33 to 49 free before RateUs_Close.
/// </summary>
public enum TallenorUIButtonId
{
	None,
	PrivacyPolicy,
	BackHome,
    NextScene,
    BubbleButton,

	// CoverPage
	CoverPage_Start		= 10,

	// Map
	Map_CoverPage		= 20,
	Map_Dressup,
	Map_Makup,
	Map_Spa,
	Map_Store,
	Map_Photo,
	Map_CoverShot,
	Map_Role,
	Map_Resturant,
	Map_Clinic,
	Map_HairSalon,
	Map_Show,
	Map_GYM,

	// Rate Us
	RateUs_Close		= 50,
	RateUs_Later,
	RateUs_RateNow,
}

/// <summary>
/// Default is 1 and the colours follow as 2 (Color_Red) to 16 (Color_Brown).
/// </summary>
public enum AssetColorType
{
    None            = 0,
    Default         = 1,
    Color_Red,
    Color_Powder,
    Color_Purple,
    Color_Navy,
    Color_Blue,
    Color_Young,
    Color_Green,
    Color_Yellow,
    Color_Naturals,
    Color_Orange,
    Color_LightBrown,
    Color_Mauve,
    Color_Cyan,
    Color_Lime,
    Color_Brown,
}

/// <summary>
/// Each category group starts at its own explicit value and counts up by one. Basic_Body is 1, so
/// the Basic group runs 1 to 6.
/// </summary>
public enum AssetCategoryType
{
    None            = 0,
    // Basic
    Basic_Body      = 1,
    Basic_Head,
    Basic_Eye,
    Basic_Brow,
    Basic_Eyelash,
    Basic_EyeShadow,

    // Dressup
    Dressup_Hairdeco= 109,
    Dressup_Dress   = 110,
    Dressup_Hair,
    Dressup_Skirts,
    Dressup_Shoes,
    Dressup_Tights,
    Dressup_Leotards,
    Dressup_Earrings,
    Dressup_Glasses,
    Dressup_Necklace,
    Dressup_Gloves,
    Dressup_Tutus,
    Dressup_Jacket,
    Dressup_Top,
    Dressup_Bottom,
    Dressup_Socks,
    Dressup_LeftHand,
    Dressup_RightHand,
    Dressup_Arm,
    Dressup_Leg,
    Dressup_Headset,

    Boy_Bottom,
    Boy_Jackets,
    Boy_Top,
    Boy_Hair,
    Boy_Shoes,
    Boy_Accessories,
    Boy_Earring,
    Boy_Headdress,

    /// <summary>
    /// Pinned to 139, leaving 138 unnamed after Boy_Headdress (137). Two more implicit Boy members
    /// would take 138 and 139, and the second would silently equal Haute_Gloves.
    /// </summary>
    Haute_Gloves            = 139,

    /// <summary>
    /// Mall runs 150 to 159, ending at Mall_Gloves.
    /// </summary>
    Mall_Dress              = 150,
    Mall_Hair,
    Mall_Bottoms,
    Mall_Shoes,
    Mall_Socks,
    Mall_Tops,
    Mall_Earring,
    Mall_Glasses,
    Mall_Necklace,
    Mall_Gloves,

    // MakeUp
    Makeup_Eyebrow  = 210,
    /// <summary>
    /// Makeup counts on from Makeup_Eyebrow at 210, ending with Makeup_Painting at 218.
    /// </summary>
    Makeup_Eyecolor ,
    Makeup_Eyelash  ,
    Makeup_Eyeline  ,
    Makeup_EyeShadow ,
    Makeup_Lipstick ,
    Makeup_Lipgloss ,
    Makeup_Cheek    ,
    Makeup_Painting ,

    // Pohot
    Photo_BgTxture  = 310,
    Photo_AlbumImage,
    
    // Spa
    All                 = 400,
    /// <summary>
    /// All is 400. The Spa items are explicit, 410 to 418.
    /// </summary>
    Spa_Cleanser        = 410,
    Spa_Mask            = 411,
    Spa_Pimple          = 412,
    Spa_Nosestrip       = 413,
    Spa_Steam           = 414,
    Spa_Pouch           = 415,
    Spa_Concealer       = 416,
    Spa_Perfume         = 417,
    /// <summary>
    /// Shares 417 with Spa_Perfume, so the two names compare equal.
    /// </summary>
    Spa_Towel           = 417,
    Spa_PimpleSwab      = 418,
    
    // Clinic
    Clinic_Hospitalgown = 430,
    
    //HairSalon
    HairSalon_Hair      = 510,
    // Training
    Tranining_Helmet    = 511,
    

    //Crew
    Crew_Cloth          = 520,
    /// <summary>
    /// Counts on from Crew_Cloth at 520, ending with Crew_Body at 523.
    /// </summary>
    Crew_Hair           = 521,
    Crew_Shoes          = 522,
    Crew_Body           = 523,
}
#endregion // TALLENOR GUI

/// <summary>
/// Named constants for Google Play Games: the package name, one leaderboard, and achievements in
/// three tiers for each of six themes. Because they are const, the values are compiled into every
/// caller, and callers in other assemblies need rebuilding after a change.
/// </summary>
public static class GPGS
{
    public const string package_name = "com.zenmenia.cocofitness";
    public const string leaderboard_fitness_freaks = "YOUR_LEADERBOARD_ID_FITNESS_FREAKS";
    public const string achievement_fitnessfreak_i = "YOUR_ACHIEVEMENT_ID_FITNESSFREAK_I";
    public const string achievement_fitnessfreak_ii = "YOUR_ACHIEVEMENT_ID_FITNESSFREAK_II";
    public const string achievement_fitnessfreak_iii = "YOUR_ACHIEVEMENT_ID_FITNESSFREAK_III";
    public const string achievement_hair_master_i = "YOUR_ACHIEVEMENT_ID_HAIR_MASTER_I";
    public const string achievement_hair_master_ii = "YOUR_ACHIEVEMENT_ID_HAIR_MASTER_II";
    public const string achievement_hair_master_iii = "YOUR_ACHIEVEMENT_ID_HAIR_MASTER_III";
    public const string achievement_choreography_star_i = "YOUR_ACHIEVEMENT_ID_CHOREOGRAPHY_STAR_I";
    public const string achievement_choreography_star_ii = "YOUR_ACHIEVEMENT_ID_CHOREOGRAPHY_STAR_II";
    public const string achievement_choreography_star_iii = "YOUR_ACHIEVEMENT_ID_CHOREOGRAPHY_STAR_III";
    public const string achievement_fashionista_i = "YOUR_ACHIEVEMENT_ID_FASHIONISTA_I";
    public const string achievement_fashionista_ii = "YOUR_ACHIEVEMENT_ID_FASHIONISTA_II";
    public const string achievement_fashionista_iii = "YOUR_ACHIEVEMENT_ID_FASHIONISTA_III";
    public const string achievement_makeover_magician_i = "YOUR_ACHIEVEMENT_ID_MAKEOVER_MAGICIAN_I";
    public const string achievement_makeover_magician_ii = "YOUR_ACHIEVEMENT_ID_MAKEOVER_MAGICIAN_II";
    public const string achievement_makeover_magician_iii = "YOUR_ACHIEVEMENT_ID_MAKEOVER_MAGICIAN_III";
    public const string achievement_coach_guru_i = "YOUR_ACHIEVEMENT_ID_COACH_GURU_I";
    public const string achievement_coach_guru_ii = "YOUR_ACHIEVEMENT_ID_COACH_GURU_II";
    public const string achievement_coach_guru_iii = "YOUR_ACHIEVEMENT_ID_COACH_GURU_III";
}

/// <summary>
/// Product ids 0 to 8 are explicit and are numbered independently of GameStoreProductId.
/// </summary>
public enum GameProductId
{
    FullVersion = 0,
    Spa         = 1,
    Photo       = 2,
    AllItems    = 3,
    NoAds       = 4,
    Clinic      = 5,
    DanceMoves  = 6,
    DanceTime   = 7,
    UltimateDance = 8
};
