/*
 * Registers the dance show scene and the menus it opens. The scene's three UI panels run in order
 * through ShowSceneManager: DesignStageNext calls Step(DesignDance), DesignDanceOK calls
 * Step(PlayDance), and Pause goes to the manager's Pause. Each tab carries a menu key as its
 * selfName, and that key matches a prefab builder registered below. Menu item names match stage
 * objects: bg_01 in the bg slot, and Particle_Star_1 and Shadow_Light_1 on the stage. The
 * video-list popup and its items are registered here too, with ShowButton, ShowTab and ShowCrew as
 * the shared builders.
 */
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
            var root = Scene("Show", typeof(ShowSceneManager));
            var steps = root.GetComponent<ShowSceneManager>();
            // The back button is identified by its buttonId rather than by a click listener.
            Child(root, "BackHome", typeof(TallenorUIButtonView)).GetComponent<TallenorUIButtonView>().buttonId = TallenorUIButtonId.BackHome;
            // The stage: one model slot per design category, the effects, the roses and the crew.
            var stage = Child(root, "Stage");
            var bg = Child(stage, "BgSlot", typeof(DesignStageModelView)).GetComponent<DesignStageModelView>();
            GameHost.Set(bg, "targetDanceStep", DanceStep.DesignStage);
            GameHost.Set(bg, "selfCategoryName", "bg");
            bg.targetModelObj = Child(bg.gameObject, "bg_01"); // the slot's first child, at its scale
            GameHost.Set(Child(stage, "Particle_Star_1", typeof(PlayDanceParticleEffectView), typeof(ParticleSystem)).GetComponent<PlayDanceParticleEffectView>(), "targetDanceStep", DanceStep.PlayDance);
            GameHost.Set(Child(stage, "Shadow_Light_1", typeof(PlayDanceShadowEffectView)).GetComponent<PlayDanceShadowEffectView>(), "targetDanceStep", DanceStep.PlayDance);
            Child(Child(stage, "Roses"), "Drop", typeof(ShowDropRoseView));
            // Two crew members, each with an Animator and the warm-up component, are held by the
            // manager.
            steps.crew = new[] { ShowCrew(stage, "Crew_1"), ShowCrew(stage, "Crew_2") };
            // The UI: a camera canvas with the three step panels and the final score's replay button.
            var ui = Child(root, "UI", typeof(Camera), typeof(CanvasScaler));
            ui.GetComponent<RectTransform>().sizeDelta = new Vector2(1366f, 768f);
            var uiCamera = ui.GetComponent<Camera>();
            uiCamera.orthographic = true;
            // Half of the 768-unit canvas height, so the camera sees the whole 1366×768 canvas at
            // one world unit per canvas pixel.
            uiCamera.orthographicSize = 384f; // a unit a pixel
            // Tagged MainCamera, so Camera.main resolves to this UI camera.
            ui.tag = "MainCamera";
            var design = Child(ui, "DesignStage", typeof(DesignStageManagerView)).GetComponent<DesignStageManagerView>();
            design.targetUIParent = design.gameObject;
            design.targetNextButton = ShowButton(design.gameObject, "DesignStageNext", () => steps.Step(DanceStep.DesignDance));
            ShowTab(design.gameObject, "StageTab", DanceStep.DesignStage, "UIPrefabs/Show_Items_Bgs");
            var dance = Child(ui, "DesignDance", typeof(DesignDanceManagerView)).GetComponent<DesignDanceManagerView>();
            dance.danceListParent = Child(dance.gameObject, "DanceList");
            // The four dance slots, Slot_1 to Slot_4, are kept by the manager as transforms.
            steps.slots = Enumerable.Range(0, 4).Select(i => Child(dance.danceListParent, "Slot_" + (i + 1)).transform).ToArray();
            // The slots sit 200 units apart, at x = -300, -100, 100 and 300.
            for (int i = 0; i < 4; i++) steps.slots[i].localPosition = new Vector3(-300f + 200f * i, 0f, 0f);
            dance.skillListParent = Child(dance.gameObject, "SkillList");
            var grid = Child(Child(dance.skillListParent, "Scroll", typeof(ScrollRect)), "Grid", typeof(GridLayoutGroup), typeof(Image));
            for (int i = 0; i < 6; i++)
            {
                var skill = Child(grid, "Skill_" + i, typeof(Image), typeof(DesignDanceSkillItemView));
                // Skill i sits at x = -600 + 120i: skill 0 at -600 and skill 5 at 0.
                skill.transform.localPosition = new Vector3(-600f + 120f * i, 0f, 0f); // the grid's cells
                skill.GetComponent<Image>().sprite = Resources.Load<Sprite>("dance_move_" + i);
                var view = skill.GetComponent<DesignDanceSkillItemView>();
                view.targetAnimIndex = i;
                view.targetMoveObj = Child(Child(skill, "Icon"), "Move");
                view.targetDragParent = dance.gameObject;
                view.selectEffectObj = Child(skill, "Select", typeof(Image));
                view.isFirstSkill = i == 0;
                view.neverLocked = i < 4; // moves 4 (a rewarded video) and 5 (the store) are locked
                // Only move 4 uses the rewarded-video lock. Move 5 is locked without it, and move
                // 0 is marked as the first skill.
                view.useRvLock = i == 4;
            }
            dance.designDanceOkButton = ShowButton(dance.gameObject, "DesignDanceOK", () => steps.Step(DanceStep.PlayDance));
            Child(Child(dance.designDanceOkButton, "Frame", typeof(Image)), "Lock");
            var play = Child(ui, "PlayDance", typeof(PlayDanceManagerView)).GetComponent<PlayDanceManagerView>();
            play.targetUIParent = play.gameObject;
            // Pause is passed as a method group, so each click calls the manager's Pause.
            play.pauseButtonObj = ShowButton(play.gameObject, "Pause", steps.Pause);
            ShowTab(play.gameObject, "EffectTab", DanceStep.PlayDance, "UIPrefabs/Show_Items_Particles");
            Child(ui, "Replay", typeof(Image), typeof(ShowReplayButtonView));
        };
        Resources.Prefabs["UIPrefabs/Show_Items_Bgs"] = root =>
        {
            var grid = Child(root, "Grid");
            // The item names follow the bg slot's bg_01 naming, and each item belongs to the
            // DesignStage step.
            foreach (string name in new[] { "bg_01", "bg_02", "bg_03" })
                Child(grid, name, typeof(Image), typeof(DanceUIItemView)).GetComponent<DanceUIItemView>().targetDanceStep = DanceStep.DesignStage;
        };
        Resources.Prefabs["UIPrefabs/Show_Items_Particles"] = root =>
        {
            // The menu root is its own target for AutoDestoryUIView, with the PlayDance step, a 3
            // s delay and a target position 80 units to the right.
            var idle = root.AddComponent<AutoDestoryUIView>();
            idle.targetDestoryObj = root;
            idle.targetDanceStep = DanceStep.PlayDance;
            idle.toPos = Vector3.right * 80f;
            idle.delayTime = 3f;
            var grid = Child(root, "Grid");
            foreach (string name in new[] { "Particle_Star_1", "Sound_Clap_1", "Shadow_Light_1" })
                Child(grid, name, typeof(Image), typeof(DanceUIItemView)).GetComponent<DanceUIItemView>().targetDanceStep = DanceStep.PlayDance;
            // The clap item is found by name right after the loop creates it, so Find does not
            // return null here. It then also gets the audio effect and its clip.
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
            list.shieldImage = Child(root, "Shield", typeof(Image));
            // The Close button gets two handlers: its onClick calls ClosePopup, and
            // ModalButtonClose also closes the enclosing AppModalView on the same click.
            ShowButton(root, "Close", list.ClosePopup).AddComponent<ModalButtonClose>();
        };
        Resources.Prefabs["Show/ShowRecordVideoItemPrefab"] = root =>
        {
            root.AddComponent<Image>();
            root.AddComponent<Button>();
            root.AddComponent<ShowRecordVideoItemView>();
        };
        // The recorded-video item reuses StagramMessageItem, with its Delete child as the delete
        // button.
        Resources.Prefabs["ShowVideoRecordItem"] = root =>
            root.AddComponent<StagramMessageItem>().deletedBtn = Child(root, "Delete", typeof(CommonButtonBase)).GetComponent<CommonButtonBase>();
    }

    static GameObject ShowButton(GameObject parent, string name, UnityAction onClick)
    {
        var go = Child(parent, name, typeof(Image), typeof(Button));
        // Returns the GameObject rather than the Button, so callers can keep it as a view field or
        // add components to it.
        go.GetComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    static void ShowTab(GameObject parent, string name, DanceStep step, string menu)
    {
        var tab = Child(parent, name, typeof(Image), typeof(DanceUICategoryView)).GetComponent<DanceUICategoryView>();
        GameHost.Set(tab, "targetDanceStep", step);
        // selfName receives the menu's prefab key, the same string the builders above are
        // registered under.
        GameHost.Set(tab, "selfName", menu);
    }

    static CrewRandomWarmUpAnim ShowCrew(GameObject parent, string name)
    {
        return Child(parent, name, typeof(Animator), typeof(CrewRandomWarmUpAnim)).GetComponent<CrewRandomWarmUpAnim>();
    }
}
