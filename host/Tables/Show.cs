using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using TabTale;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class HostTables
{
    static void RegisterShow()
    {
        SceneLoader.Scenes["Show"] = () =>
        {
            var root = Scene("Show", typeof(ShowSceneSteps));
            var steps = root.GetComponent<ShowSceneSteps>();
            Child(root, "BackHome", typeof(TallenorUIButtonView)).GetComponent<TallenorUIButtonView>().buttonId = TallenorUIButtonId.BackHome;
            // The stage: one model slot per design category, the effects, the roses and the crew.
            var stage = Child(root, "Stage");
            var bg = Child(stage, "BgSlot", typeof(DesignStageModelView)).GetComponent<DesignStageModelView>();
            GameHost.Set(bg, "targetDanceStep", DanceStep.DesignStage);
            GameHost.Set(bg, "selfCategoryName", "bg");
            bg.targetModelObj = Child(bg.gameObject, "bg_01"); // the slot's first child, at its scale
            GameHost.Set(bg, "recordScale", Vector3.one);
            GameHost.Set(Child(stage, "Particle_Star_1", typeof(PlayDanceParticleEffectView), typeof(ParticleSystem)).GetComponent<PlayDanceParticleEffectView>(), "targetDanceStep", DanceStep.PlayDance);
            GameHost.Set(Child(stage, "Shadow_Light_1", typeof(PlayDanceShadowEffectView)).GetComponent<PlayDanceShadowEffectView>(), "targetDanceStep", DanceStep.PlayDance);
            Child(Child(stage, "Roses"), "Drop", typeof(ShowDropRoseView));
            steps.crew = new[] { ShowCrew(stage, "Crew_1"), ShowCrew(stage, "Crew_2") };
            // The UI: a camera canvas with the three step panels and the final score's replay button.
            var ui = Child(root, "UI", typeof(Camera), typeof(CanvasScaler));
            ui.GetComponent<RectTransform>().sizeDelta = new Vector2(1366f, 768f);
            var uiCamera = ui.GetComponent<Camera>();
            uiCamera.orthographic = true;
            uiCamera.orthographicSize = 384f; // a unit a pixel
            ui.tag = "MainCamera";
            var design = Child(ui, "DesignStage", typeof(DesignStageManagerView)).GetComponent<DesignStageManagerView>();
            design.targetUIParent = design.gameObject;
            design.targetNextButton = ShowButton(design.gameObject, "DesignStageNext", () => steps.Step(DanceStep.DesignDance));
            ShowTab(design.gameObject, "StageTab", DanceStep.DesignStage, "UIPrefabs/Show_Items_Bgs");
            var dance = Child(ui, "DesignDance", typeof(DesignDanceManagerView)).GetComponent<DesignDanceManagerView>();
            dance.danceListParent = Child(dance.gameObject, "DanceList");
            steps.slots = Enumerable.Range(0, 4).Select(i => Child(dance.danceListParent, "Slot_" + (i + 1)).transform).ToArray();
            for (int i = 0; i < 4; i++) steps.slots[i].localPosition = new Vector3(-300f + 200f * i, 0f, 0f);
            dance.skillListParent = Child(dance.gameObject, "SkillList");
            var grid = Child(Child(dance.skillListParent, "Scroll", typeof(ScrollRect)), "Grid", typeof(GridLayoutGroup), typeof(Image));
            for (int i = 0; i < 6; i++)
            {
                var skill = Child(grid, "Skill_" + i, typeof(Image), typeof(DesignDanceSkillItemView));
                skill.transform.localPosition = new Vector3(-600f + 120f * i, 0f, 0f); // the grid's cells
                skill.GetComponent<Image>().sprite = Resources.Load<Sprite>("dance_move_" + i);
                var view = skill.GetComponent<DesignDanceSkillItemView>();
                view.targetAnimIndex = i;
                view.targetMoveObj = Child(Child(skill, "Icon"), "Move");
                view.targetDragParent = dance.gameObject;
                view.selectEffectObj = Child(skill, "Select", typeof(Image));
                view.isFirstSkill = i == 0;
                view.neverLocked = i < 4; // moves 4 (a rewarded video) and 5 (the store) are locked
                view.useRvLock = i == 4;
            }
            dance.designDanceOkButton = ShowButton(dance.gameObject, "DesignDanceOK", () => steps.Step(DanceStep.PlayDance));
            Child(Child(dance.designDanceOkButton, "Frame", typeof(Image)), "Lock");
            var play = Child(ui, "PlayDance", typeof(PlayDanceManagerView)).GetComponent<PlayDanceManagerView>();
            play.targetUIParent = play.gameObject;
            play.pauseButtonObj = ShowButton(play.gameObject, "Pause", steps.Pause);
            ShowTab(play.gameObject, "EffectTab", DanceStep.PlayDance, "UIPrefabs/Show_Items_Particles");
            Child(ui, "Replay", typeof(Image), typeof(ShowReplayButtonView));
        };
        Resources.Prefabs["UIPrefabs/Show_Items_Bgs"] = root =>
        {
            var grid = Child(root, "Grid");
            foreach (string name in new[] { "bg_01", "bg_02", "bg_03" })
                Child(grid, name, typeof(Image), typeof(DanceUIItemView)).GetComponent<DanceUIItemView>().targetDanceStep = DanceStep.DesignStage;
        };
        Resources.Prefabs["UIPrefabs/Show_Items_Particles"] = root =>
        {
            var idle = root.AddComponent<AutoDestoryUIView>();
            idle.targetDestoryObj = root;
            idle.targetDanceStep = DanceStep.PlayDance;
            idle.toPos = Vector3.right * 80f;
            idle.delayTime = 3f;
            var grid = Child(root, "Grid");
            foreach (string name in new[] { "Particle_Star_1", "Sound_Clap_1", "Shadow_Light_1" })
                Child(grid, name, typeof(Image), typeof(DanceUIItemView)).GetComponent<DanceUIItemView>().targetDanceStep = DanceStep.PlayDance;
            var clap = grid.transform.Find("Sound_Clap_1").gameObject;
            GameHost.Set(clap.AddComponent<PlayDanceAudioEffectView>(), "targetDanceStep", DanceStep.PlayDance);
            clap.AddComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sounds/clap");
        };
        Resources.Prefabs["ShowVideoRecordPopup"] = root =>
        {
            GameHost.Set(root.AddComponent<ShowVideoRecordPopup>(), "videoPrefabs", Resources.Load<GameObject>("ShowVideoRecordItem"));
        };
        Resources.Prefabs["Show/ShowRecordVideoUIPopup"] = root =>
        {
            var list = root.AddComponent<ShowRecordVideoUIPopupView>();
            list.targetGride = Child(Child(root, "Scroll", typeof(ScrollRect)), "Grid", typeof(GridLayoutGroup));
        };
        Resources.Prefabs["ShowVideoRecordItem"] = root =>
            root.AddComponent<StagramMessageItem>().deletedBtn = Child(root, "Delete", typeof(CommonButtonBase)).GetComponent<CommonButtonBase>();
    }

    static GameObject ShowButton(GameObject parent, string name, UnityAction onClick)
    {
        var go = Child(parent, name, typeof(Image), typeof(Button));
        go.GetComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    static void ShowTab(GameObject parent, string name, DanceStep step, string menu)
    {
        var tab = Child(parent, name, typeof(Image), typeof(DanceUICategoryView)).GetComponent<DanceUICategoryView>();
        GameHost.Set(tab, "targetDanceStep", step);
        GameHost.Set(tab, "selfName", menu);
    }

    static CrewRandomWarmUpAnim ShowCrew(GameObject parent, string name)
    {
        return Child(parent, name, typeof(Animator), typeof(CrewRandomWarmUpAnim)).GetComponent<CrewRandomWarmUpAnim>();
    }
}

/// <summary>
/// The Show scene's steps (its manager is not in src/), in the order the views imply: entering →
/// DesignStage; the stage's next button → DesignDance; the routine's OK → PlayDance; the dance's end →
/// the final score: the show's record saved, the completed-show count, the new-video popup; the replay
/// button ("ShowFinalScoreReplay") → Replay of the recorded effects.
/// </summary>
public class ShowSceneSteps : GameSceneManagerBase
{
    public const float MoveSeconds = 4f; // each placed move dances this long
    [Inject]
    public StagramStateModel stagramModel { get; set; }
    public Transform[] slots;
    public CrewRandomWarmUpAnim[] crew;
    bool paused;

    // Runs before the views of the row register: a new show starts from empty data.
    protected override void OnRegister()
    {
        base.OnRegister();
        gameData.listDesignStageData.Clear();
        gameData.listRecordDesignStage.Clear();
        gameData.listRecordDanceEffect.Clear();
        gameData.designDanceDataArray = new[] { -1, -1, -1, -1 };
        gameData.listAvailableDanceItem = new List<Transform>(slots);
        gameData.curRecordVideoData = new RecordVideoData { isMy = true };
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
        while (!mainController.SceneTranstionFinished) yield return null;
        Step(DanceStep.DesignStage);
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

    void OnNameButton(string name)
    {
        if (name == "ShowFinalScoreReplay") Step(DanceStep.Replay);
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
        var recorded = replay ? new Queue<string>(record.danceEffectData) : new Queue<string>();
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
        string json = JsonMapper.ToJson(record);
        recordStateModel.ShowRecordList = new List<string>(recordStateModel.ShowRecordList) { json };
        recordStateModel.ShowVideoTotalNum++;
        recordStateModel.ShowCompleteTimes++;
        gameData.showSceneComplete = true;
        stagramModel.AddItem(new StagramItemData(record.preViewTexturePath, 0, record.saveTime, true) { viedoData = json });
        mainController.ShowPopup("ShowVideoRecordPopup", IModalMaskType.Masked);
    }
}
