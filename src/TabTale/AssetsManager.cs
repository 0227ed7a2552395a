/*
 * Holds the game's persistent record state. It declares a signal type carrying an asset category,
 * and GameRecordData: a serializable set of counters, flags, timestamps, lists and key-value
 * dictionaries, named by a fixed state name. Clone builds a new record field by field, and both
 * ToString and ToLogString print only the app version. The Manager and Unsorted regions declare
 * empty namespaces.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using strange.extensions.context.impl;

#region Signal
namespace TabTale
{
    /// <summary>
    /// Its payload is always AssetCategoryType, whatever type argument T is given.
    /// </summary>
    class signa<T> : strange.extensions.signal.impl.Signal<AssetCategoryType>
    {
    };
}
#endregion 
#region RecordData
namespace TabTale
{
	using System.Collections.Generic;
	using System;
	/// <summary>
	/// The Serializable attribute lets .NET and Unity serializers process this class's public
	/// fields.
	/// </summary>
	[Serializable]
	public class GameRecordData : IStateData
	{
		/// <summary>
		/// Defaults to "0.0.0"; it is the only field ToString and ToLogString print, labelled as
		/// id.
		/// </summary>
		public string appVersion = "0.0.0";
		public int totalTime = 0;
		public int totalSessionNum = 0;
		public int totalPurchaseNum = 0;
		public bool firstRateUsByDance = false;
		/// <summary>
		/// This counter and the later per-scene counters for restaurant, makeup, rope jump, spine
		/// and balance all start at 1, not 0.
		/// </summary>
		public int dressSceneTimes = 1;
		public int theStar = 0;
		public int currentStar = 0;
		/// <summary>
		/// currentStar starts at 0 and maxStar at 1, so a new record begins with currentStar below
		/// maxStar.
		/// </summary>
		public int maxStar = 1;
		public int showTimes = 1;
		/// <summary>
		/// rankValue, lastRank and, further down, characterRecordIndex start at -1 rather than 0.
		/// </summary>
		public int rankValue = -1;
		public int fansValue = 0;
		public int lastRank = -1;
		public bool isFirstFlow = true;
		/// <summary>
		/// DateTime.Now is evaluated each time an instance is constructed, so a fresh record is
		/// stamped with its creation time. This includes the temporary object Clone creates before
		/// overwriting it, and dailyTime below works the same way.
		/// </summary>
		public DateTime CloseAppTime = DateTime.Now;
		public int RankPopShowLevel = 20;
		public bool canShowRv = true;
		public int EnterSceneCountWithRankPopClose = 0;
		public int permissionRequestFlag = 0;

		public int currentLevelPoint = 380;
		public int lastLevelPoint = 0;
		public bool isFirstStarEnough = false;
		public int lastLevel = 1;
		public int levelValue = 1;
		
		public bool canRateUs = true;

		public bool firstMainEndRateUsUsed = false;

		public string finishedPhotoGestureTips = string.Empty;

		public bool firstMsgShowed = false;
		public bool firstMsgTwoNextShowed = false;

		public DateTime dailyTime = DateTime.Now;
		public bool dailyInvitationShoed = true;

		public string firstEnterScenes = string.Empty;
		/// <summary>
		/// Stored as a single string of four comma-separated numbers rather than as separate
		/// fields.
		/// </summary>
		public string girlHairColor = "0.388,0.207,0.0313,1";
		public int restaurantSceneTimes = 1;
		public int makeupSceneTimes = 1;
		public int ropeJumpSceneTimes = 1;
		public int SpineSceneTimes = 1;
		public int balanceSceneTimes = 1;
		public bool firstRestaurantClickNextButton = true;

		// Training 
		public bool firstTrainingJumpingTipShowed = false;
		public bool firstTrainingRotateTipShowed = false;
		public bool firstTrainingRorateBreakTipShowed = false;

		//Show_Related
		public List<string> showRecordList = new List<string> ();
		/// <summary>
		/// The initializers create every list and dictionary non-null, so code can add to a new
		/// record's collections without a null check.
		/// </summary>
		public List<string> rankVideoList = new List<string> ();
		public int showCompleteTimes = 0;
		public int showVideoTotalNum = 0;
		public int showTeachStep = 0;
		public int characterRecordIndex = -1;
		public List<string> characterRecordList = new List<string> ();
		public List<string> characterFaceRecordList = new List<string> ();
		public int isGodOrReset = 0;

            public bool firstPhotoNextButton = true;
            public int guideIndex;
            public bool haveRegist;

		/// <summary>
		/// Generic key-value stores split by value type; each dictionary holds at most one value
		/// per key.
		/// </summary>
		public Dictionary<string, string> stringKeyValueDic = new Dictionary<string, string> ();
		public Dictionary<string, int> intKeyValueDic = new Dictionary<string, int> ();
		public Dictionary<string, float> floatKeyValueDic = new Dictionary<string, float> ();
		public Dictionary<string, bool> boolKeyValueDic = new Dictionary<string, bool> ();

		//Crew
		public int crewGroupIndex = 10;
		/// <summary>
		/// Starts with two entries, both 0, so indexes 0 and 1 are valid on a new record.
		/// </summary>
		public List<int> crewSkinColorIndex = new List<int>{ 0, 0 };
		public List<GameSceneID> recordListOfAnim = new List<GameSceneID>();

		public List<string> dressupAchievementsList = new List<string> ();
		public List<string> makeupAchievementsList = new List<string> ();
		public List<int> danceMovesAchievementsList = new List<int> ();
		public List<int> crewsAchievementsList = new List<int>();

		public List<string> gymAchievementsList = new List<string>();
		public List<string> leagueAchievementsList = new List<string>();

		public string SaveStr = string.Empty;

		/// <summary>
		/// Reading a missing key through the indexer throws, so a scene's first count must be added
		/// or set before it is read.
		/// </summary>
		public Dictionary<string,int> SceneCompletCount = new Dictionary<string, int>();
		
		public int durationTime;
		
		public string GetStateName()
		{
			// A constant name, the same for every instance and independent of any field.
			return "GameRecordState";
		}
		
		public override string ToString()
		{
			String str = "GameRecordState: id=" + appVersion;
			return str.ToString();
		}
		
		//==================================================
		public string ToLogString()
		{
			// Produces the same text as ToString.
			String str = "GameRecordState: id=" + appVersion;
			return str.ToString();
		}
		
		//==================================================
		public IStateData Clone()
		{
			// Copies every field. Lists and dictionaries are assigned by reference, so the clone
			// and the original share and change the same collections.
			GameRecordData tClonedRecordState = new GameRecordData() {
				appVersion = appVersion,
				totalTime = totalTime,
				totalSessionNum = totalSessionNum,
				firstRateUsByDance = firstRateUsByDance,
				dressSceneTimes = dressSceneTimes,
				currentStar = currentStar,
				maxStar = maxStar,
                showTimes = showTimes,
                rankValue = rankValue,
                fansValue=fansValue,
                lastRank = lastRank,
                isFirstFlow = isFirstFlow,
                CloseAppTime = CloseAppTime,
                RankPopShowLevel = RankPopShowLevel,
                EnterSceneCountWithRankPopClose = EnterSceneCountWithRankPopClose,
                currentLevelPoint = currentLevelPoint,
                lastLevelPoint = lastLevelPoint,
                isFirstStarEnough = isFirstStarEnough,
                lastLevel = lastLevel,
				levelValue = levelValue,
                theStar = theStar,
                finishedPhotoGestureTips = finishedPhotoGestureTips,
				firstMainEndRateUsUsed = firstMainEndRateUsUsed,
				dailyTime = dailyTime,
                firstMsgShowed = firstMsgShowed,
				firstMsgTwoNextShowed  = firstMsgTwoNextShowed,
				dailyInvitationShoed = dailyInvitationShoed,
                firstEnterScenes = firstEnterScenes,

                firstTrainingJumpingTipShowed = firstTrainingJumpingTipShowed,
                firstTrainingRotateTipShowed = firstTrainingRotateTipShowed,
                firstTrainingRorateBreakTipShowed = firstTrainingRorateBreakTipShowed,

                characterRecordList = characterRecordList,

				isGodOrReset = isGodOrReset,
				stringKeyValueDic = stringKeyValueDic,
				intKeyValueDic = intKeyValueDic,
				floatKeyValueDic = floatKeyValueDic,
				boolKeyValueDic = boolKeyValueDic,
				durationTime = durationTime,

				totalPurchaseNum = totalPurchaseNum,
				canShowRv = canShowRv,
				permissionRequestFlag = permissionRequestFlag,
				canRateUs = canRateUs,
				girlHairColor = girlHairColor,
				restaurantSceneTimes = restaurantSceneTimes,
				makeupSceneTimes = makeupSceneTimes,
				ropeJumpSceneTimes = ropeJumpSceneTimes,
				SpineSceneTimes = SpineSceneTimes,
				balanceSceneTimes = balanceSceneTimes,
				firstRestaurantClickNextButton = firstRestaurantClickNextButton,
				showRecordList = showRecordList,
				rankVideoList = rankVideoList,
				showCompleteTimes = showCompleteTimes,
				showVideoTotalNum = showVideoTotalNum,
				showTeachStep = showTeachStep,
				characterRecordIndex = characterRecordIndex,
				characterFaceRecordList = characterFaceRecordList,
				firstPhotoNextButton = firstPhotoNextButton,
				guideIndex = guideIndex,
				haveRegist = haveRegist,
				crewGroupIndex = crewGroupIndex,
				crewSkinColorIndex = crewSkinColorIndex,
				recordListOfAnim = recordListOfAnim,
				dressupAchievementsList = dressupAchievementsList,
				makeupAchievementsList = makeupAchievementsList,
				danceMovesAchievementsList = danceMovesAchievementsList,
				crewsAchievementsList = crewsAchievementsList,
				gymAchievementsList = gymAchievementsList,
				leagueAchievementsList = leagueAchievementsList,
				SaveStr = SaveStr,
				SceneCompletCount = SceneCompletCount

			};
			
			// Clone sets fields only through the initializer above, so a field added to the class
			// keeps its default in clones unless it is also listed there. The new object's own
			// collection initializers run first and are then replaced by the shared references.
			return tClonedRecordState;
		}
	}
}
#endregion

#region Manager
namespace TabTale
{
}
#endregion

#region Unsorted
namespace TabTale
{
}
#endregion
