using TabTale;
using UnityEngine;
using UnityEngine.UI;

public static partial class HostTables
{
    static void RegisterGlobal()
    {
        // The rate-us popup: its view takes the RateUs_Close/Later/RateNow buttons.
        Prefab("Commons/RateUsPrefab", typeof(RateusPopView));
        // The cover page's age gate: the age field and its OK button.
        Resources.Prefabs["GameAgeGatePopup"] = root =>
        {
            var input = Child(root, "AgeInput", typeof(Text), typeof(InputField));
            input.GetComponent<InputField>().textComponent = input.GetComponent<Text>();
            root.AddComponent<GameAgeGatePopupView>().ageInput = input.GetComponent<InputField>();
            Child(root, "AgeGateOk", typeof(TallenorUIButtonView));
        };
        // The stores: a close button, and the back key closes the top store.
        foreach (string store in new[] { "UIPrefabs/MiniStorePrefab", "NormalStorePrefab" })
            Resources.Prefabs[store] = root =>
            {
                root.AddComponent<ModalBackClose>();
                Child(root, "StoreClose", typeof(ModalButtonClose));
            };
        // The alert: title, message and two buttons, each label on its button (the adjuster moves
        // the buttons); the buttons send their names, "ShowAlertViewOne" being OK.
        Resources.Prefabs["Commons/ShowAlertViewUIPrefab"] = root =>
        {
            var alert = root.AddComponent<GameUIAlertViewContentAdjuster>();
            alert.title = Child(root, "Title", typeof(Text)).GetComponent<Text>();
            alert.message = Child(root, "Message", typeof(Text)).GetComponent<Text>();
            alert.buttonOne = Child(Child(root, "ShowAlertViewOne", typeof(TallenorUIButtonView)), "Text", typeof(Text)).GetComponent<Text>();
            alert.buttonTwo = Child(Child(root, "ShowAlertViewTwo", typeof(TallenorUIButtonView)), "Text", typeof(Text)).GetComponent<Text>();
        };
    }
}

/// <summary>The back key closes the popup while it is open (the missing prefab's back-button listener).</summary>
public class ModalBackClose : GameView, IBackButtonListener
{
    [Inject]
    public IBackButtonService backButtonService { get; set; }

    protected override void OnRegister()
    {
        base.OnRegister();
        backButtonService.AddListener(this);
    }

    protected override void OnUnRegister()
    {
        backButtonService.RemoveListener(this);
        base.OnUnRegister();
    }

    public bool HandleBackButtonPress()
    {
        backButtonService.RemoveListener(this);
        GetComponent<AppModalView>().Close();
        return true;
    }
}
