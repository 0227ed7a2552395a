using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using TabTale;
using UnityEngine;

/// <summary>
/// The Show scene's steps (its manager is not in src/), in the order the views imply: entering →
/// DesignStage; the stage's next button → DesignDance; the routine's OK → PlayDance; the dance's end →
/// the final score: the show's record saved, the completed-show count, the new-video popup; the replay
/// button ("ShowFinalScoreReplay") → Replay of the recorded effects. Loaded over the map to play a
/// record picked there (gameData.isPlayingRecord set), it replays that record and closes on "VideoBack".
/// </summary>
public class ShowSceneManager : GameSceneManagerBase
{
    const float MoveSeconds = 4f; // each placed move dances this long
    public Transform[] slots;
    public CrewRandomWarmUpAnim[] crew;
    bool paused, overMap;

    // Runs before the views of the row register: a new show starts from empty data.
    protected override void OnRegister()
    {
        base.OnRegister();
        overMap = gameData.isPlayingRecord;
        gameData.listDesignStageData.Clear();
        gameData.listRecordDesignStage.Clear();
        gameData.listRecordDanceEffect.Clear();
        gameData.designDanceDataArray = new[] { -1, -1, -1, -1 };
        gameData.listAvailableDanceItem = new List<Transform>(slots);
        if (!overMap) gameData.curRecordVideoData = new RecordVideoData { isMy = true };
        gameData.EffectsScore = 0;
        TallenorSignals.processDanceStepSignal.AddListener(OnStep);
        TallenorSignals.GameCommonNameButtonSignal.AddListener(OnNameButton);
        StartCoroutine(Enter());
    }

    protected override void OnUnRegister()
    {
        TallenorSignals.processDanceStepSignal.RemoveListener(OnStep);
        TallenorSignals.GameCommonNameButtonSignal.RemoveListener(OnNameButton);
        gameData.canPlayDanceEffect = gameData.isPlayingRecord = false;
        base.OnUnRegister();
    }

    IEnumerator Enter()
    {
        do yield return null; while (!mainController.SceneTranstionFinished); // the row's views wake first
        if (overMap) foreach (string model in gameData.curRecordVideoData.sceneModels) gameData.curDanceItemSelectSignal.Dispatch(DanceStep.DesignStage, model);
        Step(overMap ? DanceStep.Replay : DanceStep.DesignStage);
    }

    public void Step(DanceStep step) { TallenorSignals.processDanceStepSignal.Dispatch(step); }

    public void Pause()
    {
        paused = !paused;
        gameData.pauseGameSignal.Dispatch(paused);
        TallenorSignals.pauseGameSignal.Dispatch(paused);
    }

    void OnStep(DanceStep step)
    {
        // The crew warms up while the player designs, and stands ready once the dance starts.
        foreach (CrewRandomWarmUpAnim c in crew) c.CanRanodm = step == DanceStep.DesignStage || step == DanceStep.DesignDance;
        if (step == DanceStep.PlayDance || step == DanceStep.Replay) StartCoroutine(Play(step == DanceStep.Replay));
    }

    // Over the map the back key is the player's back (the popup under it leaves the key to the player).
    protected override bool ProcessBackkeyEvent()
    {
        if (overMap) TallenorSignals.GameCommonNameButtonSignal.Dispatch("VideoBack");
        return overMap || base.ProcessBackkeyEvent();
    }

    void OnNameButton(string name)
    {
        if (name == "ShowFinalScoreReplay") Step(DanceStep.Replay);
        if (name == "VideoBack" && overMap) Destroy(gameObject);
    }

    // The dance: one MoveSeconds per placed move; the time index (timeBaseFactor per second) stamps
    // the effects the player adds, and a replay plays the recorded ones at their time.
    IEnumerator Play(bool replay)
    {
        RecordVideoData record = gameData.curRecordVideoData;
        if (!replay)
        {
            record.animOrderIndex = gameData.designDanceDataArray.Where(i => i >= 0).ToList();
            gameData.showEffectUISingal.Dispatch();
        }
        var recorded = new Queue<string>(replay ? record.danceEffectData.OrderBy(e => int.Parse(e.Split(',')[0])) : Enumerable.Empty<string>());
        gameData.isPlayingRecord = replay;
        gameData.canPlayDanceEffect = true;
        float time = 0f;
        while (time < MoveSeconds * record.animOrderIndex.Count)
        {
            if (!paused) time += Time.deltaTime;
            gameData.curTimeIndex = (int)(time * record.timeBaseFactor);
            while (recorded.Count > 0 && int.Parse(recorded.Peek().Split(',')[0]) <= gameData.curTimeIndex)
                gameData.curDanceItemSelectSignal.Dispatch(DanceStep.PlayDance, recorded.Dequeue().Split(',')[1]);
            yield return null;
        }
        gameData.canPlayDanceEffect = gameData.isPlayingRecord = false;
        if (replay) TallenorSignals.GameCommonNameButtonSignal.Dispatch("VideoBack");
        if (overMap) yield break;
        Step(DanceStep.Finished);
        gameData.showEffectRoseSingal.Dispatch(0);
        if (!replay) SaveShow(record);
        Step(DanceStep.ShowFinalScore);
        yield return new WaitForSeconds(3f);
        gameData.showEffectRoseSingal.Dispatch(1);
    }

    // The final score is the effects' score; the record goes to the show list the leaderboard
    // replays and, as a video post, to the phone feed the new-video popup shows.
    void SaveShow(RecordVideoData record)
    {
        record.likesNum = gameData.EffectsScore;
        record.showTimesIndex = recordStateModel.ShowCompleteTimes;
        record.saveTime = CommonKit.RecordCurTime();
        record.sceneModels = GetComponentsInChildren<DesignStageModelView>().Select(v => v.targetModelObj.name).ToList();
        // The preview: the stage at the final score, saved the way the game saves its photos.
        record.preViewTexturePath = string.Format("shot_{0}.png", record.saveTime);
        System.IO.File.WriteAllBytes(Application.persistentDataPath + "/" + record.preViewTexturePath, CommonKit.GetScreenShot(4f / 3f, Camera.main).EncodeToPNG());
        string json = JsonMapper.ToJson(record);
        recordStateModel.ShowRecordList = new List<string>(recordStateModel.ShowRecordList) { json };
        recordStateModel.ShowVideoTotalNum++;
        recordStateModel.ShowCompleteTimes++;
        gameData.showSceneComplete = true;
        mainController.SaveVideoStagramMessage(record.preViewTexturePath, json);
        mainController.ShowPopup("ShowVideoRecordPopup", IModalMaskType.Masked);
    }
}
