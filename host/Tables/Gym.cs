/*
 * Registers the Gym scene, the catwalk button prefabs and the grade-select, description and result
 * panels. GymProp gives each stage's itemAnimator a hidden prop whose graph chains states when
 * they end. The rope stage also gets a countdown object, and the dumbbell adds a parameter-driven
 * fail state.
 */
using UnityEngine;
using UnityEngine.UI;

public static partial class HostTables
{
    // Gym: the manager and its four stages on the root; each stage's prop has an animator whose
    // states the stage waits for (rope and hoop loops, the dumbbell drop).
    static void RegisterGym()
    {
        SceneLoader.Scenes["Gym"] = () =>
        {
            GameObject root = Scene("Gym", typeof(GYMSceneManager), typeof(GYMRopeGame), typeof(GYMHulaGame), typeof(GYMBikeGame), typeof(GYMWeightGame));
            var rope = root.GetComponent<GYMRopeGame>();
            rope.countDown = Child(root, "countDown", typeof(Image), typeof(GYMCountDownView));
            rope.countDown.GetComponent<GYMCountDownView>().countDownSprites = FoodSprites(4);
            // The countdown starts inactive.
            rope.countDown.SetActive(false);
            // Read in pairs: start goes to ing, and ing goes back to itself, so the rope loops.
            rope.itemAnimator = GymProp(root, "rope", "skip_rope_start", "skip_rope_ing", "skip_rope_ing", "skip_rope_ing");
            // The hula hoop has three pairs, so both the start state and gym_hula_hoop lead into
            // the looping ing state.
            root.GetComponent<GYMHulaGame>().itemAnimator = GymProp(root, "hula_hoop", "gym_hula_hoop_start", "gym_hula_hoop_ing",
                "gym_hula_hoop_ing", "gym_hula_hoop_ing", "gym_hula_hoop", "gym_hula_hoop_ing");
            // No names are passed, so the bike's graph has no transitions.
            root.GetComponent<GYMBikeGame>().itemAnimator = GymProp(root, "bike");
            Animator dumbbell = GymProp(root, "dumbbell");
            // Setting DumbFail enters dumbbell_end_01.
            dumbbell.runtimeAnimatorController.onParameter["DumbFail"] = "dumbbell_end_01";
            root.GetComponent<GYMWeightGame>().itemAnimator = dumbbell;
        };
        Prefab("Catwalk_Button_One", typeof(Image), typeof(DanceSceneButton));
        Prefab("Catwalk_Button_Double", typeof(DanceSceneDoubleButton));
        Resources.Prefabs["UIPrefabs/GYMSelectGradePrefab"] = go =>
        {
            go.AddComponent<GYMSelectGradeView>();
            foreach (string grade in new[] { "GYMGradeEasy", "GYMGradeNormal", "GYMGradeHard" })
                Child(go, grade, typeof(Image), typeof(TallenorUIButtonView));
        };
        // This panel gets only its close button and no view component.
        Resources.Prefabs["UIPrefabs/GYMDescPanel"] = go => Child(go, "GymDescCloseButton", typeof(Image), typeof(TallenorUIButtonView));
        Resources.Prefabs["UIPrefabs/GYMResultPanel"] = go =>
        {
            go.AddComponent<GYMResultView>();
            foreach (string button in new[] { "GYMResultYesBtn", "GYMResultHomeBtn" })
                Child(go, button, typeof(Image), typeof(TallenorUIButtonView));
        };
    }

    // An inactive prop with an animator; pairs of states: the first goes on to the second when it ends.
    static Animator GymProp(GameObject root, string name, params string[] afterEnd)
    {
        GameObject prop = Child(root, name, typeof(Animator));
        prop.SetActive(false);
        var graph = new RuntimeAnimatorController();
        // The test i + 1 < Length drops an unpaired last name. A repeated first name overwrites
        // its earlier pair.
        for (int i = 0; i + 1 < afterEnd.Length; i += 2) graph.afterEnd[afterEnd[i]] = afterEnd[i + 1];
        var animator = prop.GetComponent<Animator>();
        animator.runtimeAnimatorController = graph;
        return animator;
    }
}
