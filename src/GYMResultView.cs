/*
 * Result popup that fills three labels from gameData once on Start: txtTime gets MaxCombooNum,
 * txtScore gets ScoreNum and txtCal gets PerfectNum. It routes two named buttons to scene loads,
 * the yes button to Clinic and the home button to Map. The listener is added on register and
 * removed on unregister.
 */
using UnityEngine;
using TabTale;
using UnityEngine.UI;

public class GYMResultView : GameView {

    public Text txtTime;
    public Text txtScore;
    public Text txtCal;

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public GameLoadLevelSignal loadLevelSignal{get;set;}

    void Start(){

        txtTime.text = gameData.MaxCombooNum.ToString();
        txtScore.text = gameData.ScoreNum.ToString();
        txtCal.text = gameData.PerfectNum.ToString();
	}
	
	protected override void OnRegister(){
		base.OnRegister();
		TallenorSignals.tallenorUIButtonNameSignal.AddListener(btnNameHandler);
	}
	
	protected override void OnUnRegister(){
		base.OnUnRegister();
		TallenorSignals.tallenorUIButtonNameSignal.RemoveListener(btnNameHandler);
	}

    void btnNameHandler(string btnname){
        if(btnname.Equals("GYMResultYesBtn")){
            loadLevelSignal.Dispatch(GameSceneID.Clinic);
        }else if(btnname.Equals("GYMResultHomeBtn")){
            loadLevelSignal.Dispatch(GameSceneID.Map);
        }
    }
}
