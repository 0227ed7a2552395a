/*
 * Registers the face-shaping scene and its panels. Each entry of ShapingSteps yields a tab in the
 * scene and a panel builder. The builder's key, "UIPrefabs/Shaping_" plus the step, is the same
 * string the tab receives as its selfName, so the two stay paired by name. It also registers the
 * name-editing popup: its field forwards edits to TextEditView through NameInputChange, and its
 * two buttons close the popup through ModalButtonClose.
 */
using TabTale;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class HostTables
{
    /// <summary>
    /// Each name must also be a member name of DesignFaceStep, because the panel builder parses it;
    /// a name that is not a member makes Enum.Parse throw ArgumentException.
    /// </summary>
    static readonly string[] ShapingSteps = { "Face", "Eye", "Nose", "Mouth" };

    static void RegisterShaping()
    {
        SceneLoader.Scenes["Shaping"] = () =>
        {
            var root = Scene("Shaping", typeof(GameShapingSceneManager));
            Child(Child(root, "ItemsScroll", typeof(ScrollRect)), "Gride_CategoryItems", typeof(GridLayoutGroup));
            // The face tabs: each loads its panel of face items by name.
            foreach (string step in ShapingSteps)
                GameHost.Set(Child(root, "Tab_" + step, typeof(Image), typeof(GameShapingUICategoryView)).GetComponent<GameShapingUICategoryView>(),
                    "selfName", "UIPrefabs/Shaping_" + step);
        };
        // A panel per face step: six shapes "Step_i" (i = morph value); the last two are locked.
        foreach (string step in ShapingSteps)
            Resources.Prefabs["UIPrefabs/Shaping_" + step] = root =>
            {
                var grid = Child(root, "Gride", typeof(GridLayoutGroup));
                for (int i = 0; i < 6; i++)
                {
                    var item = Child(grid, step + "_" + i, typeof(Image), typeof(HomeUIItemView)).GetComponent<HomeUIItemView>();
                    GameHost.Set(item, "targetStep", System.Enum.Parse(typeof(DesignFaceStep), step));
                    // The item's name, for example "Eye_3", carries the same index as its
                    // targetMorphIndex of 3.
                    GameHost.Set(item, "selfName", step + "_" + i);
                    GameHost.Set(item, "targetMorphIndex", i);
                    item.neverLocked = i < 4;
                }
            };
        Prefab("UIPrefabs/Makeup_Eyecolor", typeof(GameMakeupCategoryView));
        Resources.Prefabs["UIPrefabs/HomeEditNameUIPrefab"] = root =>
        {
            var input = Child(root, "NameInput", typeof(Text), typeof(InputField), typeof(TextEditView), typeof(NameInputChange));
            var field = input.GetComponent<InputField>();
            // The field's Text is the same component the edit view gets as targetEditText, so
            // typing and the view act on one text.
            field.textComponent = input.GetComponent<Text>();
            field.placeholder = Child(input, "Placeholder", typeof(Text)).GetComponent<Text>();
            var view = input.GetComponent<TextEditView>();
            view.targetEditText = input.GetComponent<Text>();
            view.targetText = Child(root, "NameHint", typeof(Text)).GetComponent<Text>();
            Child(root, "HomeEditNameOk", typeof(TallenorUIButtonView), typeof(ModalButtonClose));
            Child(root, "HomeEditNameClose", typeof(TallenorUIButtonView), typeof(ModalButtonClose));
        };
    }
}

/// <summary>The name field's change event calls the view (the missing prefab's field event).</summary>
public class NameInputChange : MonoBehaviour
{
    void Awake()
    {
        // The listener drops the new value it is passed and calls ProcessTextChangeEvent on every
        // change.
        GetComponent<InputField>().onValueChanged.AddListener(s => GetComponent<TextEditView>().ProcessTextChangeEvent());
    }
}

/// <summary>A popup button that also closes its popup (the missing prefab's button event).</summary>
public class ModalButtonClose : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        // This needs an AppModalView on this object or on one of its ancestors; otherwise
        // GetComponentInParent yields null.
        GetComponentInParent<AppModalView>().Close();
    }
}
