using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using Random = UnityEngine.Random;
using System;
using UnityEngine.UI;

namespace TabTale.Zenmenia
{
    /// <summary>
    /// Runs a remaining-time label for the map: after a visit to checkSceneID the next daily
    /// invitation waits giftTime hours; hideTrans show only once it is up.
    /// </summary>
    public class MapDailyTimer : GameView
    {
        public GameSceneID checkSceneID = GameSceneID.Show;

        public Transform[] hideTrans;

        public Text timeUIText;

        [Inject]
        public GameMainController mainController { get; set; }

        [Inject]
        public GameRecordStateModel recordStateModel { get; set; }

        protected override void Start()
        {
            base.Start();

            // The coroutine runs on the injected controller, so it is tied to that object's
            // lifetime, not to this view's.
            mainController.StartCoroutine(UpdateRemainingTimeLabel());
        }

        IEnumerator UpdateRemainingTimeLabel()
        {
            if (recordStateModel.dailyInvitationShoed && mainController.gameData.lastSceneId == checkSceneID)
            {
                recordStateModel.dailyTime = DateTime.Now;
                recordStateModel.dailyInvitationShoed = false;
            }
            // Runs until the map's label goes away with the scene.
            while (timeUIText != null)
            {
                TimeSpan left = recordStateModel.dailyTime.AddHours(new GameData().giftTime) - DateTime.Now;
                if (!recordStateModel.dailyInvitationShoed && left.Ticks <= 0)
                    recordStateModel.dailyInvitationShoed = true;
                bool waiting = !recordStateModel.dailyInvitationShoed;
                timeUIText.text = waiting ? string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds) : string.Empty;
                foreach (Transform t in hideTrans)
                    t.gameObject.SetActive(!waiting);
                yield return new WaitForSeconds(1f);
            }
        }
    }
}
