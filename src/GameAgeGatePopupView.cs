using System.Globalization;
using TabTale;
using UnityEngine.UI;

/// <summary>
/// The cover page's age gate ("GameAgeGatePopup"): the player types an age into ageInput and taps
/// "AgeGateOk". A whole number is saved under mainController.AgeGateAgeKey, the popup is marked as
/// shown (AgeGatePopupKey) and its modal closes; an empty or non-number age keeps it open.
/// </summary>
public class GameAgeGatePopupView : GameView
{
    [Inject]
    public GameRecordStateModel recordStateModel { get; set; }
    [Inject]
    public GameMainController mainController { get; set; }

    public InputField ageInput;

    protected override void OnRegister()
    {
        base.OnRegister();
        TallenorSignals.tallenorUIButtonNameSignal.AddListener(btnNameHandler);
    }

    protected override void OnUnRegister()
    {
        base.OnUnRegister();
        TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(btnNameHandler);
    }

    void btnNameHandler(string btnName)
    {
        int age;
        if (btnName != "AgeGateOk" || !int.TryParse(ageInput.text, NumberStyles.None, CultureInfo.InvariantCulture, out age)) return;
        recordStateModel.SetData(mainController.AgeGateAgeKey, age);
        recordStateModel.SetData(mainController.AgeGatePopupKey, true);
        GetComponent<AppModalView>().Close();
    }
}
