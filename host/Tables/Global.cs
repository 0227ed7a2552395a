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
