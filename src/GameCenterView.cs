/*
 * Shows the platform's game-center buttons only when the stored age-gate age is above 12, and
 * turns UI button-name signals into an analytics event plus a leaderboard or achievements call.
 * OnRegister subscribes and sets visibility, and OnUnRegister removes the same handler.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameCenterView : TabTale.GameView
{
		[Inject]
		public GameRecordStateModel		 		recordStateModel		 { get; set; }
		[Inject]
		public GamePluginManager  			pluginManager      { get; set; }
		[Inject]
		public GameMainController			mainController		{ get; set; }
    
    public GameObject GameCenterIOS;
    public GameObject GameCenterGP;
    public GameObject LeaderBoardGP;

    protected override void OnRegister()
		{
				base.OnRegister();
				TallenorSignals.tallenorUIButtonNameSignal.AddListener(btnNameHandler); 
				// All three start hidden, so on other platforms, or at age 12 or under, none are
				// shown.
				GameCenterIOS.SetActive(false);
        GameCenterGP.SetActive(false);
        LeaderBoardGP.SetActive(false);
        // An age of 13 passes and 12 fails, because the test is strictly greater than 12.
        if (recordStateModel.GetInt(mainController.AgeGateAgeKey) > 12)
        {
          if (Application.platform == RuntimePlatform.Android)
          {
            GameCenterGP.SetActive(true);
            LeaderBoardGP.SetActive(true);

          }
          else if (Application.platform == RuntimePlatform.IPhonePlayer)
          {
            GameCenterIOS.SetActive(true);
          }
        }
    }


		protected override void OnUnRegister()
		{
				base.OnUnRegister();
				TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(btnNameHandler);
    }

		void btnNameHandler(string btnName)
		{
				switch(btnName)
				{
						//Leader boards / achievements
						case"ProfileGameCenter":
            string eventName = Application.platform == RuntimePlatform.Android ? "Profile_GP_ShowLeaderboard" : "Game_Center";
            pluginManager.LogEvent(eventName);
            mainController.ShowLeaderboard();						
							break;

						case"ProfileAchievement":
              pluginManager.LogEvent("Profile_GP_ShowAchievements");
              mainController.ShowAchievements();	
							break;
				}
		}


    static Dictionary<string, int> eventCounts;
}
