using System;
using TabTale;

/// <summary>
/// The gym's grade popup ("UIPrefabs/GYMSelectGradePrefab"): a grade button ("GYMGradeEasy",
/// "GYMGradeNormal", "GYMGradeHard") sets gameData.GymCrtGrade, closes the popup and sends GymSelectGrade.
/// </summary>
public class GYMSelectGradeView : GameView
{
    [Inject]
    public GameData gameData { get; set; }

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
        GYMGrade grade;
        if (!btnName.StartsWith("GYMGrade") || !Enum.TryParse(btnName.Substring(8), out grade)) return;
        gameData.GymCrtGrade = grade;
        GetComponent<AppModalView>().Close();
        TallenorSignals.GymSelectGrade.Dispatch();
    }
}
