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
    /// Runs a remaining-time label for the map; the coroutine ends at once, so the fields are not
    /// yet read.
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
            yield break;
        }
    }
}
