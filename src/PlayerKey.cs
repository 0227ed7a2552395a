/*
 * Gathers string constants used as keys for saved state and tutorial progress, names of prefabs
 * and preloaded assets, user behavior keys, a shader name and button names, grouped by the marked
 * sections. Each value is const, so it is copied into the code that uses it, and changing one
 * needs those users rebuilt. The value, not the constant's name, is what any lookup by string
 * depends on.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Contains only const strings and no instance members.
/// </summary>
public class PlayerKey
{
	// 主场景中每天赠送的PP钻石
	public const string HomeData_Gift = "HomeData_Gift";
	// 主场景中，记录展开的门的位置的InciatorID
	public const string HomeData_Button 			= "HomeData_Button";
	// 主场景中记录场景信息的InciatorID
	public const string HomeData_Scene 				= "HomeData_Scene";
	// 当游戏由幂等道具生成的Model时，记录的游戏幂等道具的Key
	public const string GameItem_Count 				= "GameItem_Count";
	// 当游戏中角色变化时，记录的角色当前穿的衣服
	public const string HomeData_Character 			= "HomeData_Character";
	// 时间礼物
	// 每一次打开游戏时候记录的时间，将于每天的时间进行对比
	public const string DailyPersentTime			= "DailyPresentTime";
	// 每日奖励礼物是否有展示过的信息，0 表示没有展示，非0 表示展示过了 每次解锁场景和话题都需要清0
	public const string DailyPersentShowed			= "DailyPresentShowed";
    
	/* 教程相关 START */
	//是否已经启动游戏
	public const string FirstEnterGameProcess 				= "FirstEnterGameProcess";
	// Zenmenia下的通用引导，点击Daily Card栏目
	public const string ProcessDailyCard					= "ProcessDailyCard";
	// 第一步引导完成
	public const string First_Guide_Step_001_Finished		= "first_guide_step_001_finished";
	// 第二步引导完成
	public const string First_Guide_Step_002_Finished		= "first_guide_step_002_finished";
	// 第三步引导完成
	public const string First_Guide_Step_003_Finished		= "first_guide_step_003_finished";	
	/* 教程相关 END */
		
	/* PreLoaded Assets START */
	public const string Tallenor_SkinnedMesh_Effect				= "Tallenor_SkinnedMesh_Effect";
	/// <summary>
	/// The value orders its words differently from the constant name, so searching for one will not
	/// find the other.
	/// </summary>
	public const string Tallenor_SkinnedMesh_Effect_Layer_Effect= "Tallenor_SkinnedMesh_Effect_Effect_Layer";
	/// <summary>
	/// The name and value differ entirely, and only the value is the string callers receive.
	/// </summary>
	public const string Tallenor_Button_Effect					= "particle_getfree";

	//Personal shop assets
	public const string Personal_Bag						= "shoppingbag";
	/// <summary>
	/// These two differ only by a suffix, so check which one is meant before changing either.
	/// </summary>
	public const string Personal_LockTime					= "Personal_LockTime";
	public const string Personal_LockTime_Showed			= "Personal_LockTime_Showed";
	public const string Personal_Select_Image				= "personalshopper_select";
	public const string Personal_First_ShowWin				= "personalshopper_firstShowWin";
	
	// Common prefabs
	public const string Common_Prompt_Popup					= "Prompt_Popup";
	/// <summary>
	/// Most values here differ from their constant names; for example, Common_Gold_Ctrl is
	/// Gold_Bag_Canvas.
	/// </summary>
	public const string Common_Scene_Gift					= "scene_gift_canvas";
	public const string Common_Gold_Ctrl					= "Gold_Bag_Canvas";
	public const string Common_Gold_Prefab					= "Gold_Prefab";
	public const string Common_Fly_Text						= "FlyNumber";
	public const string Common_Unenough_Gold				= "unenough_gold";
	
	// Off : category items
	// Room: item
	public const string Player_Prefabs						= "player_prefabs";
	public const string FlowerGirl_Prefabs					= "flowergirl_prefabs";
	/// <summary>
	/// The values are snake case forms of the constant names, except Dress_Anim_Ctrl, which is
	/// dressupAnim.
	/// </summary>
	public const string Dress_Category						= "dress_category";
	public const string Dress_Item							= "dress_item";
	public const string Dress_Save							= "dress_save";
	public const string Dress_ButtonState					= "dress_button_state";
	public const string Dress_ButtonState_NoMat				= "dress_button_state_nomat";
	public const string Dress_Anim_Ctrl						= "dressupAnim";

	// Other : Store
	public const string Store_Name_NoAds 					= "txt_store_no_ads";
	public const string Store_Name_Ads_Removed 				= "txt_store_ads_removed";
	public const string Store_txt_Unlocked					= "txt_store_product_unlocked";
	public const string Store_MainStore						= "Panel_MainStore";
	/// <summary>
	/// Unlike the other asset names, this value includes a folder, making it a path inside a
	/// Resources folder.
	/// </summary>
	public const string Store_MiniStore						= "UIPrefabs/MiniStorePrefab";	// 现在用到的Prefab是Resource.Load的。
	public const string Store_SceneLock						= "Panel_SceneLock";
	/// <summary>
	/// Cakedesign_ButtonState_Shape has this same value, so both constants yield one string.
	/// </summary>
	public const string Store_ButtonState					= "ItemButtonState";			// 现在用到的Prefab是Resource.Load的。
	public const string Store_PopupKey						= "store";

	// Other : Prompt
	public const string DailyGiftCard 						= "DailyGiftCard";
	public const string RateUsPopup 						= "RateUsPopup";
   	//Map预先加载的资源
    public const string Map_Bag                             = "map_shoppingbag";    
	/// <summary>
	/// These values share no prefix with Map_Bag, so trace them by value.
	/// </summary>
	public const string Map_Gift_Box						= "MapGiftBox";
	public const string Map_Wedding_Book					= "WeddingBookPopup";
    /* PreLoaded Assets END */

	/* UserBehavior START */
	public const string UB_LuanchTimes						= "GameLuanchTimes";
	public const string UB_MapEntryCount					= "UB_MapEntryCount";
	public const string UB_MapFirstEntry					= "UB_MapFirstEntry";
	public const string UB_FirstPartyInvitationOpen			= "UB_First_Party_Invitation_Open";
	public const string UB_FirstPartyInvitationClick		= "UB_First_Party_Invitation_Click";
	/// <summary>
	/// These values are long descriptive strings, unlike the UB_ values around them.
	/// </summary>
	public const string UB_FirstParty						= "First_Scene_Entry_PartyDesign_Progrssion";
	public const string UB_SecondParty						= "Second_Scene_Entry_PartyDesign_Progrssion";
	public const string UB_HomePromptGuide					= "UB_HomePromptGuide";
	public const string UB_DoneNumber						= "UB_DoneNumber";
	public const string UB_EntriesCount						= "UB_EntriesCount";
	public const string UB_FirstGuideResult					= "UB_FirstGuideResult";
	/* UserBehavior END */

	/* Shader START */
	public const string Shader_Half							= "CUSTOM/Toon/Transparent (Queue Deferred)/HSVDiscolor";
	/* Shader END */

	/* CAKE DESIGN START */
	// 按钮的名称
	public const string Cakedesign_Button_Item				= "cakedesign_button_item";
	/// <summary>
	/// Each value is the constant name in lower case.
	/// </summary>
	public const string Cakedesign_Button_Shape				= "cakedesign_button_shape";
	public const string Cakedesign_Button_Frosting			= "cakedesign_button_frosting";
	public const string Cakedesign_Button_Patten			= "cakedesign_button_patten";
	public const string Cakedesign_Button_Topper			= "cakedesign_button_topper";
	public const string Cakedesign_Button_Decoration		= "cakedesign_button_decoration";
	public const string Cakedesign_Button_Ribbon			= "cakedesign_button_ribbon";

	/// <summary>
	/// This value does not follow the cakedesign_ pattern above, so searching by that prefix misses
	/// it.
	/// </summary>
	public const string Cakedesign_Bar_Effect				= "Bar_Open_Effect";
	public const string Cakedesign_ButtonState_Shape		= "ItemButtonState";
	public const string Cakedesign_Shot						= "Cake_Shot";
	/* CAKE DESIGN END */

	/* PARTY START */
	// 预先加载的Party角色活动
	public const string Party_Anim_Ctrl						= "KimAnim";
	/* PARTY END */


	/* Guide CoreFunction START */
	public const string Gym_Guide_Rope						= "Gym_Guide_Rope";
	/// <summary>
	/// Each value here equals its constant name.
	/// </summary>
	public const string Gym_Guide_Hula						= "Gym_Guide_Hula";
	public const string Gym_Guide_Weight					= "Gym_Guide_Weight";
	public const string Gym_Guide_Bike						= "Gym_Guide_Bike";
	/* Guide CoreFunction END */
}
