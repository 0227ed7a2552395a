using System;
using System.Collections;
using strange.extensions.context.impl;
using UnityEngine;
using strange.extensions.signal.impl;
using strange.extensions.command.impl;
using strange.extensions.mediation.impl;
using System.Collections.Generic;
using strange.extensions.injector.impl;
using TabTale.Publishing;
using TabTale;
using System.IO;
using UnityEngine.UI;

public class GamePluginManager : GameView
{
	const float recorDuration = 60f;
	public int curAlbumImageIndex = 0; // 0 is no selected
	bool clickRvIsDebugMode = false;
	IModalHandle watchRvConfirmPopup;

	//{  devices issue
	List<string> listFrontCamScaleXReverseDevices;
	List<string> listFrontCamScaleYReverseDevices;
	List<string> listBackCamScaleXReverseDevices;
	List<string> listBackCamScaleYReverseDevices;
	//}

	static GamePluginManager instance = null;
	GameLanguage mLanguage;

	#region record time and show recommend dialog
	float timeRecord;
	#endregion

	#region permission
	public const string PERMISSION_READ_EXTERNAL_STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
	public const string PERMISSION_WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";
	public const string PERMISSION_CAMERA = "android.permission.CAMERA";

	Dictionary<string, int> mPermissionFlagsMapping;
	#endregion
	bool processing = true;
    bool clickOne = false;


	[Inject]
	public IAnalyticsService flurryAnalystics { get; set; }

	[Inject]
	public IRewardedAds rewardedAds { get; set; }

	[Inject]
	public IModalityManager modalityManager { get; set; }

	[Inject]
	public GameRecordStateModel recordStateModel { get; set; }

	[Inject]
	public GameData gameData { get; set; }

	[Inject]
	public RewardedAdReadySignal rewardedAdReadySignal { get; set; }

	public static GamePluginManager Instance{
		get{
			return instance;
		}
	}

	public bool MusicIsOn{ get; set;}

	#region life cycle
	protected override void  OnRegister ()
	{
		base.OnRegister ();
        if (instance != null)
        {
            Destroy(this);
            return;
        }
		instance = this;
		MusicIsOn = true;
		
		rewardedAdReadySignal.AddListener (ProcessRvReadyEvetnt);

		InitRecordTime ();

		InitScaleReverseDevices ();

		InitLanguage ();

		RegistNotification ();

		InitPermissionFlagMapping ();

	}// end  OnRegister();

	protected override void OnUnRegister ()
	{
		rewardedAdReadySignal.RemoveListener (ProcessRvReadyEvetnt);
		base.OnUnRegister ();
	}


	void Update(){
		CheckRecordTime ();
	}// end Update();

	#endregion

	public void ShowPrivacyPolicyPage(){
		string pUrl = "https://www.kidsgames.example/privacy_policy_none_multiview.html";
		GameData data = GameData.Instance;
		string id = string.Empty;
		if (data.CurSceneID == GameSceneID.Map)
		{
			id = "Map";
		}
		else if (data.CurSceneID == GameSceneID.CoverPage)
		{
			id = "Cover_Page";
		}

		if (!string.IsNullOrEmpty(id))
		{
			LogEvent(id, "Clicks", "For_Parents");
		}

		if (Application.platform == RuntimePlatform.Android){

			EtceteraAndroid.showWebView(pUrl);
			}else{
			#if UNITY_EDITOR
			#else
			#if !UNITY_WEBGL
			Application.OpenURL(pUrl);
			#endif
			#endif
		}
	}

	#region RV

	void ProcessRvReadyEvetnt(bool pIsReady){
		Debug.LogError ("XXXXXXProcessRvReadyEvetnt "+pIsReady);
		TallenorSignals.refreshButtonRvSignal.Dispatch ();
	}

	public bool ClickRvIsDebugMode{
		get{
			return clickRvIsDebugMode;
		}
	}

	public bool RvIsReady{
		get{
			bool result = false;
			if (GameMainController.Instance.IsPurchased(GameProductId.NoAds))
			{
				return false;
			}
			result = rewardedAds.IsAdReady();
			return result;
		}
	}

	public IEnumerator ShowWatchRvConfirmPopup(Action<bool, bool> pAction){
		bool pPopupIsOpen = false;
		bool pShouldReward = false;
		if (clickRvIsDebugMode) {
			watchRvConfirmPopup = modalityManager.Add (new AppModalHandle ("UIPrefabs/DebugWatchRvPopup", IModalMaskType.NonMasked), true, false);
			pPopupIsOpen = true;
			Button pYesButton = watchRvConfirmPopup.Parent.transform.FindNode ("Image_Yes").GetComponent<Button> ();
			pYesButton.onClick.AddListener (() => {
				pPopupIsOpen = false;
				pShouldReward = true;
			});
			Button pNoButton = watchRvConfirmPopup.Parent.transform.FindNode ("Image_No").GetComponent<Button> ();
			pNoButton.onClick.AddListener (() => {
				pPopupIsOpen = false;
				pShouldReward = false;
			});
		}
		while (pPopupIsOpen) {
			yield return new WaitForEndOfFrame ();
		}
	    if (pAction != null){
			pAction (clickRvIsDebugMode, pShouldReward);
		}
		yield break;
	}
	#endregion

	#region picture in album and capturing camera
	public Texture2D TakeCameraScreenCapture(Camera pCamera, int pImageWidth, int pImageHeight){
		RenderTexture pRenderTexture = new RenderTexture(pImageWidth, pImageHeight, 24);
		pCamera.targetTexture = pRenderTexture;
		pCamera.Render ();
		RenderTexture.active = pRenderTexture;
		Texture2D pResultTextrue = new Texture2D (pImageWidth, pImageHeight, TextureFormat.RGB24, false);
		pResultTextrue.ReadPixels(new Rect(0,0,pImageWidth, pImageHeight), 0, 0);
		pResultTextrue.Apply ();
		pCamera.targetTexture = null;
		RenderTexture.active = null;
		pRenderTexture.Release ();
		Destroy (pRenderTexture);
		return pResultTextrue;
	}

	public string characterAvatarImagePath {
		get {
			return "characterAvatarImage";
		}
	}

	public string characterAvatarImagePathForSmall {
		get {
			//small -> for fitporm
			return "characterAvatarImageSamll";
		}
	}

	public string characterAvatarImagePathForBig {
		get {
			//Big -> for fitstagram
			return "characterAvatarImageBig";
		}
	}

	public string TempTextureName {
		get {
			return "ShowRecordTexture_";
		}
	}

	public void SaveTextureToPersistentDataPath(Texture2D pTargetTexture, string pTextureName){
		//_ txtNoExt -> name
		byte[] bytes = pTargetTexture.EncodeToPNG ();
		File.WriteAllBytes (GetTexturePersistentDataPath (pTextureName), bytes);
	}

	public string GetTexturePersistentDataPath(string pTextureName){
		string result = Application.persistentDataPath + "/" + pTextureName + ".png";

		return result;
	}

	public IEnumerator ProcessDownloadImage(string pImagePath, Action<Texture2D> pImageCallBack){
		Texture2D pPreViewTexture = null;
		{
			string pHeaderPath = Application.platform == RuntimePlatform.Android ? "file://":"file://";
			pImagePath = pHeaderPath + pImagePath;
		}
		using(WWW www = new WWW(pImagePath))
		{
			yield return www;
			
			if (!string.IsNullOrEmpty (www.error))
			{
				Debug.LogError(www.error);
				pPreViewTexture = null;
			}else{
				pPreViewTexture = www.texture;
			}
		}//end using{...}
		
		//_ only token null or not
		pImageCallBack(pPreViewTexture);
		
		yield break;
	}// end ProcessDownloadImage();
	#endregion



	#region devices issue
	void InitScaleReverseDevices(){
		
		//{ preset
		listFrontCamScaleXReverseDevices = new List<string>();
		listFrontCamScaleYReverseDevices = new List<string>();
		listBackCamScaleXReverseDevices = new List<string>();
		listBackCamScaleYReverseDevices = new List<string>();
		
		listFrontCamScaleXReverseDevices.Add("Amazon KF");
		listFrontCamScaleXReverseDevices.Add("KFJW");
		
		listFrontCamScaleYReverseDevices.Add("Amazon KF");
		listFrontCamScaleYReverseDevices.Add("KFJW");
		
		listBackCamScaleXReverseDevices.Add("Amazon KF");
		listBackCamScaleXReverseDevices.Add("Nexus 5X");

		listBackCamScaleYReverseDevices.Add("Amazon KF");
		listBackCamScaleYReverseDevices.Add("Nexus 5X");
		
		//}
		
	}//end InitScaleReverseDevices()
	
	
	public float FrontCamScaleXReverse{
		get{
			float result = Application.platform == RuntimePlatform.Android ? -1f : 1f;
			foreach (string pDeviceName in listFrontCamScaleXReverseDevices) {
				if( SystemInfo.deviceModel.Contains(pDeviceName)){
					result = -result;
					break;
				}
			}
			
			return result;
		}
	}
	
	public float FrontCamScaleYReverse{
		get{
			float result = 1f;
			foreach (string pDeviceName in listFrontCamScaleYReverseDevices) {
				if( SystemInfo.deviceModel.Contains(pDeviceName)){
					result = -result;
					break;
				}
			}
			
			return result;
		}
	}

	public float BackCamScaleXReverse{
		get{
			float result = 1f;
			foreach (string pDeviceName in listBackCamScaleXReverseDevices) {
				if( SystemInfo.deviceModel.Contains(pDeviceName)){
					result = -result;
					break;
				}
			}
			
			return result;
		}
	}
	
	public float BackCamScaleYReverse{
		get{
			float result = Application.platform == RuntimePlatform.Android ? -1f : 1f;
			foreach (string pDeviceName in listBackCamScaleYReverseDevices) {
				if( SystemInfo.deviceModel.Contains(pDeviceName)){
					result = -result;
					break;
				}
			}
			
			return result;
		}
	}
	
	#endregion

	#region language
	void InitLanguage()
	{
		mLanguage = GameLanguage.English;
		if(Application.platform != RuntimePlatform.Android)
		{
			switch(Application.systemLanguage)
			{
			case SystemLanguage.Chinese:
				mLanguage = GameLanguage.ChineseSimplified;
				break;
			case SystemLanguage.Japanese:
				mLanguage = GameLanguage.Japanese;
				break;
			case SystemLanguage.Korean:
				mLanguage = GameLanguage.Korean;
				break;
            case SystemLanguage.Russian:
                    mLanguage = GameLanguage.Russia;
                    break;
			}
		}else{
			string result = TallenorCommonAndroid.GetCurrentLanguage();
			if(result.StartsWith("zh_CN")){
				mLanguage = GameLanguage.ChineseSimplified;
			}else if(result.StartsWith("ja")){
				mLanguage= GameLanguage.Japanese;
			}else if(result.StartsWith("ko")){
				mLanguage= GameLanguage.Korean;
			}else if(result.StartsWith("zh_TW") || result.StartsWith("zh_HK")){
				mLanguage= GameLanguage.ChineseTraditional;
			}
            else if (result.StartsWith("ru"))
            {
                mLanguage = GameLanguage.Russia;
            }
		}
		
		GameLocalization.localizationHasBeenSet = true;
		
		switch(mLanguage)
		{
			case GameLanguage.ChineseSimplified:
				GameLocalization.language = "language_zh_hans";
				break;
			case GameLanguage.Japanese:
				GameLocalization.language = "language_ja";
				break;
			case GameLanguage.Korean:
				GameLocalization.language = "language_ko";
				break;
			case GameLanguage.ChineseTraditional:
				GameLocalization.language = "language_zh_hans";
				break;
		case GameLanguage.Russia:
			GameLocalization.language = "language_ru";
			break;
			default:
				GameLocalization.language = "language_en";
				break;
		}
	}

	public GameLanguage Language
	{
		get{ return mLanguage;}
	}
	#endregion

	public bool IsGFWCustomized{
		get{
			return false;
		}
	}

	/// <summary>
	/// Raises the application focus event.
	/// ref to  http://docs.unity3d.com/ScriptReference/MonoBehaviour.OnApplicationFocus.html
	/// </summary>
	/// <param name="focus">If set to <c>true</c>  then focus.</param>
	void OnApplicationFocus(bool focus)
	{
		if(!focus)
		{
			recordStateModel.CloseAppTime = DateTime.Now;
		}else{
			RegistNotification();
		}
	}

	void OnApplicationQuit()
	{
		recordStateModel.CloseAppTime = DateTime.Now;
	}

	#region AnalytisLogging

	#region Notification setting
	public void RegistNotification()
	{
		ClearLocalNotifications();

		if(!GameMainController.Instance.isGuideOver)
		{
			return;
		}
	}
	#endregion

	void ClearLocalNotifications()
	{
	}// end  ClearLocalNotifications();




	#region record time and show recommend dialog
	void InitRecordTime(){
		timeRecord = Time.time + recorDuration;
		recordStateModel.totalSessionNum ++;
	}

	void CheckRecordTime(){
		if(timeRecord < Time.time){
			timeRecord = Time.time + recorDuration;
			recordStateModel.totalTime ++;
		}
	}
	#endregion


	#region Flurry
	public void LogEvent(string pEventName)
	{
		var pEventParameters = new Dictionary<string, object>();

		flurryAnalystics.LogEvent (pEventName, pEventParameters, false);
		LogFlurry (pEventName, pEventParameters);
	}

	public void ShowSceneEndDurationFlurry(string pEvent, bool isLocked = false)
	{
		string pText = isLocked ? "_duration_locked" : "_duration_unlocked";
		pEvent += pText;

		LogEndEvent (pEvent);
	}

	public void ShowSceneStartDurationFlurry(string pEvent, bool isLocked = false)
	{
		string pText = isLocked ? "_duration_locked" : "_duration_unlocked";
		pEvent += pText;
		LogStartEvent(pEvent);
	}

	public void ShowVideoUIPopupFlurry(string pKey, string pValue)
	{
		string pTextStr = "Videos_PopUp";
		LogEvent (pTextStr, pKey, pValue);
		
	}

	public void LogEvent(string pEventName, Dictionary<string, object> pParameterDic)
	{
		flurryAnalystics.LogEvent (pEventName, pParameterDic, false);
		LogFlurry ("LogEvent:" + pEventName, pParameterDic);
	}

	public void LogStartEvent(string pEventName){
		var pEventParameters = new Dictionary<string, object>();
		flurryAnalystics.LogEvent (pEventName, pEventParameters, true);
		LogFlurry ("LogStartEvent:" + pEventName, pEventParameters);
	}

	public void LogEndEvent(string pEventName){
		var pEventParameters = new Dictionary<string, object>();
		flurryAnalystics.EndLogEvent (pEventName, pEventParameters);
		LogFlurry ("LogEndEvent:" + pEventName, pEventParameters);
	}

	public void LogEvent(string pEventName, string pParaName, string pParaValue)
	{
		var pEventParameters = new Dictionary<string, object>();
		pEventParameters.Add (pParaName, pParaValue);
		flurryAnalystics.LogEvent (pEventName, pEventParameters, false);
		LogFlurry ("LogEvent:" + pEventName, pEventParameters);
	}

	public void LogStartEvent(string pEventName, string pParaName, string pParaValue){
		var pEventParameters = new Dictionary<string, object>();
		pEventParameters.Add (pParaName, pParaValue);
		flurryAnalystics.LogEvent (pEventName, pEventParameters, true);
		LogFlurry ("LogStartEvent:" + pEventName, pEventParameters);
	}

	public void LogEndEvent(string pEventName, string pParaName, string pParaValue){
		var pEventParameters = new Dictionary<string, object>();
		pEventParameters.Add (pParaName, pParaValue);
		flurryAnalystics.EndLogEvent (pEventName, pEventParameters);
		LogFlurry ("LogEndEvent:" + pEventName, pEventParameters);
	}

	public void LogEvent(string pEventName, string[] pParaNames, string[] pParaValues)
	{
		var pEventParameters = new Dictionary<string, object>();
		Debug.Assert (pParaNames.Length == pParaValues.Length);
		for (int i=0; i<pParaNames.Length; i++)
		{
			pEventParameters.Add (pParaNames [i], pParaValues [i]);
		}
		flurryAnalystics.LogEvent (pEventName, pEventParameters, false);
		LogFlurry ("LogEvent:" + pEventName, pEventParameters);
	}

	public void StartCurSceneDurationFlurry(GameSceneID id, bool pLock)
	{
		if (pLock) 
		{
			LogStartEvent(GetFlurryStringBySceneId(id) + "_duration_locked");
		}
		else
		{
			LogStartEvent(GetFlurryStringBySceneId(id) + "_duration_unlocked");
		}

	}

	public void ChangeCurSceneDurationFlurry()
	{
		LogEndEvent(GetFlurryStringBySceneId(gameData.CurSceneID) + "_duration_locked");
		LogStartEvent(GetFlurryStringBySceneId(gameData.CurSceneID) + "_duration_unlocked");
	}

	public void EndCurSceneDurationFlurry(GameSceneID id, bool pLock)
	{
		if (pLock) 
		{
			LogEndEvent(GetFlurryStringBySceneId(id) + "_duration_locked");
		}
		else
		{
			LogEndEvent(GetFlurryStringBySceneId(id) + "_duration_unlocked");
		}
	}

	public void SceneEntryRecord(GameSceneID id, bool pLock)
	{
		var pEventParameters = new Dictionary<string, object>();
		pEventParameters.Add ("Game_Duration", recordStateModel.totalTime.ToString ());
		pEventParameters.Add ("Session_Number", recordStateModel.totalSessionNum.ToString ());
		pEventParameters.Add ("Progress", recordStateModel.currentStar.ToString ());
		string pKey = string.Empty;
		if (pLock)
		{
			pKey = GetFlurryStringBySceneId(id) + "_entry_locked";
		}
		else
		{
			pKey = GetFlurryStringBySceneId(id) + "_entry_unlocked";
		}
		flurryAnalystics.LogEvent(pKey, pEventParameters, false);
		LogFlurry (pKey , pEventParameters);
	}

	public void SceneEntryRecord(string popName, bool pLock = false)
	{
		
		var pEventParameters = new Dictionary<string, object>();
		pEventParameters.Add ("Game_Duration", recordStateModel.totalTime.ToString ());
		pEventParameters.Add ("Session_Number", recordStateModel.totalSessionNum.ToString ());
		pEventParameters.Add ("Progress", recordStateModel.currentStar.ToString ());
		string pKey = string.Empty;
		if (pLock)
		{			
			pKey = popName + "_entry_locked";
		}
		else
		{
			pKey = popName + "_entry_unlocked";
		}
		flurryAnalystics.LogEvent(pKey, pEventParameters, false);
		LogFlurry (pKey , pEventParameters);
	}

	public void StartSceneEntryFlurry(bool pLock, GameSceneID pId = GameSceneID.None)
	{
		var id = pId == GameSceneID.None ? gameData.CurSceneID : pId;
		StartSceneEntryFlurry (gameData.ClickEnteySceneType, pLock, GetFlurryStringBySceneId (id));
	}

	public void StartSceneEntryFlurry(EnteySceneClickType pType, bool pLock, string pName)
	{
		var pKey = "From_Other";
		var pValue = pName;
		string pKind = pLock ? "_locked" : "_unlocked";
		string pGuideStr = GameMainController.Instance.isGuideOver ? "2_" : "1_"; 
		
		switch (pType)
		{
		case EnteySceneClickType.From_Other:
			pKey = "From_Other";
			break;
		case EnteySceneClickType.From_Phone_Click:
			pKey = "From_Phone_Click";
			pValue = pName + pKind;
			break;
		case EnteySceneClickType.From_Thought_Bubble_Click:
			pKey = "From_Thought_Bubble_Click";
			pValue = pName + pKind;
			break;
		case EnteySceneClickType.From_Invite_Click:
			pKey = "From_Invite_Click";
			pValue = pName + pKind;
			break;
		case EnteySceneClickType.From_Activity_Select_Click:
			pKey = "From_Activity_Select_Click";
			pValue = pName + pKind;
			break;
		case EnteySceneClickType.From_Done_Click:
			gameData.clickNumVbutton += 1;
			pKey = "From_Done_Click";
			pValue = pGuideStr + pName + pKind;
			break;
		case EnteySceneClickType.From_Map_Click:
			pKey = "From_Map_Click";
			break;
		default:
			pKey = "From_Other";
			pValue = pName;
			break;
		}

		var pEventParameters = new Dictionary<string, object>();
		pEventParameters.Add(pKey, pValue);
		pEventParameters.Add(pGuideStr + "Progress", gameData.clickNumVbutton.ToString());

		flurryAnalystics.LogEvent("Scene_Entry", pEventParameters, false);
		LogFlurry("Scene_Entry", pEventParameters);
	}

	public void StartAppCloseFlurry(bool pLock , GameSceneID pId = GameSceneID.None)
	{
		var id = pId == GameSceneID.None ? gameData.CurSceneID : pId;
		var pKey = "From_Other";
		var pValue = GetFlurryStringBySceneId(id);
		if (id == GameSceneID.Map && gameData.mobilestagramPopupIsShow)
		{
			pValue = "map_phone";
		}
		string pKind = pLock ? "_locked" : "_unlocked";
		string pGuideStr = GameMainController.Instance.isGuideOver ? "2_" : "1_"; 
		
		switch (gameData.ClickEnteySceneType)
		{
		case EnteySceneClickType.From_Other:
			pKey = "From_Other";
			break;
		case EnteySceneClickType.From_Phone_Click:
			pKey = "From_Phone_Click";
			pValue = GetFlurryStringBySceneId(id) + pKind;
			break;
		case EnteySceneClickType.From_Thought_Bubble_Click:
			pKey = "From_Thought_Bubble_Click";
			pValue = GetFlurryStringBySceneId(id) + pKind;
			break;
		case EnteySceneClickType.From_Invite_Click:
			pKey = "From_Invite_Click";
			pValue = GetFlurryStringBySceneId(id) + pKind;
			break;
		case EnteySceneClickType.From_Activity_Select_Click:
			pKey = "From_Activity_Select_Click";
			pValue = GetFlurryStringBySceneId(id) + pKind;
			break;
		case EnteySceneClickType.From_Done_Click:
			pKey = "From_Done_Click";
			pValue = pGuideStr + GetFlurryStringBySceneId(id) + pKind;
			break;
		case EnteySceneClickType.From_Map_Click:
			pKey = "From_Map_Click";
			break;
		}
		
		var pEventParameters = new Dictionary<string, object>();
		pEventParameters.Add(pKey, pValue);
		pEventParameters.Add(pGuideStr + "Progress", gameData.clickNumVbutton.ToString());
		
		flurryAnalystics.LogEvent("App_Closed", pEventParameters, false);
		LogFlurry("App_Closed", pEventParameters);
	}

	//_ for debug

	public void LogFlurry(string pEventName, Dictionary<string, object> pParameterDic)
	{
		string logStr = string.Format (" Flurry : {0} ", pEventName);
		foreach (var kv in pParameterDic) 
		{
			logStr += string.Format("[{0} => {1}]", kv.Key, kv.Value);
		}
		Debug.LogError (logStr);
	}
	#endregion

	#region Permission request
	void InitPermissionFlagMapping(){
		mPermissionFlagsMapping = new Dictionary<string, int>();
		mPermissionFlagsMapping.Add (PERMISSION_CAMERA, 1 << 0);
		mPermissionFlagsMapping.Add (PERMISSION_READ_EXTERNAL_STORAGE, 1 << 1);
		mPermissionFlagsMapping.Add (PERMISSION_WRITE_EXTERNAL_STORAGE, 1 << 1);
	}

	/// <summary>
	/// Request Premission with Request Rationale
	/// </summary>
	/// <param name='pPermission'>
	/// Single permisssion only
	/// </param>
	/// <param name='pRequestRationale'>
	/// Request rationale
	/// </param>
	/// <param name='pEndAction'>
	/// Action to perform at end.
	/// Boolean to tell if grant is given.
	/// </param>
	public IEnumerator RequestPremission(string pPermission, string pRequestRationale, Action<bool> pEndAction){
		bool granted = false;
		Debug.LogWarning ("RequestPremission: ["+pPermission+"] "+pRequestRationale); 
		if (mPermissionFlagsMapping.ContainsKey (pPermission)) {
			var wrapper = AndroidPermissionsWrapper.Instance;
			bool shouldShowRationale = false;
			bool shouldRequested = true;

			if (wrapper.CheckSelfPermission (pPermission)) {
				granted = true;
				shouldRequested = false;
			} 
			else if (wrapper.ShouldShowRequestPermissionRationale (pPermission)) {
				Debug.Log ("RequestPremission: ShouldShowRequestPermissionRationale -> true");
				shouldShowRationale = true;
			} 
			else if ((recordStateModel.PermissionRequestFlag & mPermissionFlagsMapping [pPermission]) != 0) {
				shouldShowRationale = true;
				shouldRequested = false;
				Debug.Log ("RequestPremission: already request");
			}

			if (shouldShowRationale) {
				Debug.Log ("RequestPremission: show request rationale");
				string title = GameLocalization.Get("txt_prompt_title_info");
				string okButton = GameLocalization.Get("txt_prompt_button_ok");
				string cancelButton = string.Empty;
				if (!shouldRequested){
					okButton = GameLocalization.Get("txt_permission_open_settings");
					cancelButton = GameLocalization.Get("txt_prompt_button_cancel");
				}
				bool clickOK = false;
				yield return StartCoroutine(ShowAlert (title, pRequestRationale, okButton, cancelButton, (bool ok) => {
					clickOK = ok;
				}));

				if (!shouldRequested && clickOK) {
					Debug.Log ("RequestPremission: OpenAppSettings start");
					OpenAppSettings ();
					yield return new WaitForEndOfFrame();
					yield return new WaitForEndOfFrame();
					shouldRequested = true;
					Debug.LogError ("RequestPremission: OpenAppSettings end");
				}
			}

			if (shouldRequested) {
				recordStateModel.PermissionRequestFlag |= mPermissionFlagsMapping [pPermission];
				Debug.Log ("RequestPremission: request start");

				bool processing = true;
				Action<string[], bool[]> requestResultEvent = (permissions, grants) =>  {
					for(int i = 0 ; i < permissions.Length ; ++i) {
						Debug.LogError ("RequestPremission: ["+permissions[i]+"]<->["+pPermission+"]: "+grants[i]);
						if (permissions[i] == pPermission) {
							granted = grants[i];
							break;
						}
					}
					processing = false;
				};

				wrapper.OnRequestPermissionsResultEvent += requestResultEvent;
				wrapper.RequestPermissions (pPermission);

				if(Application.platform == RuntimePlatform.Android) {
					while (processing) {
						yield return new WaitForEndOfFrame ();
					}
				}else{
					yield return new WaitForSeconds(1f);
					granted = UnityEngine.Random.value < 0.5f;
					processing = false;
				}

				wrapper.OnRequestPermissionsResultEvent -= requestResultEvent;

				Debug.Log ("RequestPremission: request end -> granted: " + granted);
			}
		}

		if (pEndAction != null) {
			pEndAction (granted);
		}
	}

	IEnumerator ShowAlert(string pTitle, string pMessage, string pButtonOne, string pButtonTwo, Action<bool> pEndAction){
        clickOne = false;
        bool onlyOneButton = string.IsNullOrEmpty (pButtonTwo);
		processing = true;
		TallenorSignals.tallenorUIButtonNameSignal.AddListener (clickEvent);
		IModalHandle handle = modalityManager.Add (new AppModalHandle ("Commons/ShowAlertViewUIPrefab", IModalMaskType.NonMasked), true, false);
		GameUIAlertViewContentAdjuster adjuster = handle.Parent.GetComponentInChildren<GameUIAlertViewContentAdjuster> ();
		adjuster.UpdateContent (pTitle, pMessage, pButtonOne, pButtonTwo);
		while (processing) {
			yield return null;
		}
		// Either button ends the alert.
		handle.Parent.GetComponent<AppModalView> ().Close ();
		TallenorSignals.tallenorUIButtonNameSignal.RemoveListener (clickEvent);
		if (pEndAction != null)
        {
            pEndAction(clickOne);
		}
	}
	
	void OpenAppSettings ()
	{
		AndroidJavaClass javaUtility = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject unityActivity = javaUtility.GetStatic<AndroidJavaObject> ("currentActivity");
		AndroidJavaClass nativeUtility = new AndroidJavaClass ("android.provider.Settings");
		String action = nativeUtility.GetStatic<String> ("ACTION_APPLICATION_DETAILS_SETTINGS");
		String packageName = unityActivity.Call<String> ("getPackageName");
		AndroidJavaClass classUri = new AndroidJavaClass ("android.net.Uri");
		AndroidJavaObject uri = classUri.CallStatic<AndroidJavaObject> ("parse", "package:" + packageName);
		AndroidJavaObject intent = new AndroidJavaObject ("android.content.Intent", action, uri);
		unityActivity.Call ("startActivity", intent);
	}
	#endregion

	#region Rv record 
	public void ButtonRvAvailableRecord(object pParameterValues, object pIndex, bool pIsReady){
		string pTextStr = pParameterValues.ToString ();
		string[] pNameGroup = new string[]{"Dressup_", "Makeup_"};
		for (int i = 0; i < pNameGroup.Length; i++)
		{
			if (pTextStr.Contains (pNameGroup[i]))
			{
				pTextStr = pTextStr.Replace (pNameGroup[i], string.Empty);
			}
		}
		if (pTextStr.Equals ("Earrings"))
		{
			pTextStr = "Bracelets";
		}
		pTextStr = GetFlurryStringBySceneId (gameData.CurSceneID) + "_" + pTextStr + "_" + ((int)pIndex + 1).ToString ();
		ButtonRvStatusFlurry (pIsReady, pTextStr);
	}

	public void ButtonRvClickedRecord(object pParameterValues, object pIndex){
		string pTextStr = pParameterValues.ToString ();
		string[] pNameGroup = new string[]{"Dressup_", "Makeup_"};
		for (int i = 0; i < pNameGroup.Length; i++)
		{
			if (pTextStr.Contains (pNameGroup[i]))
			{
				pTextStr = pTextStr.Replace (pNameGroup[i], string.Empty);
			}
		}
		pTextStr = GetFlurryStringBySceneId (gameData.CurSceneID) + "_" + pTextStr + "_" + ((int)pIndex + 1).ToString ();
		ButtonRvClickFlurry (pTextStr);
	}

	public void ButtonRvStatusFlurry(bool pIsReady, string pValue){
		string pTextStr = pIsReady ? "Video_Available_Impression" : "Video_NOT_Available_Impression";
		LogEvent (pTextStr, "Impression", pValue);

	}

	public void ButtonRvClickFlurry(string pValue){
		LogEvent ("Video_Clicked", "Clicks", pValue);
	}
	#endregion

	#region store record
	public string GetStoreNameByType(TallenorStoreType type){
		string pType = "main_store_popup";
		switch (type) {
		case TallenorStoreType.None:
			break;
		case TallenorStoreType.Mini:
			pType = "mini_store_popup";
			break;
		default:
			break;
		}
		return pType;
	}
	#endregion

	#region purchase
	public void PurchaseRecord(TallenorStoreType type){
		recordStateModel.totalPurchaseNum++;
		string pType = GetStoreNameByType (type);
		var pEventParameters = new Dictionary<string, object>();
		pEventParameters.Add ("Session_Number", recordStateModel.totalSessionNum.ToString ());
		pEventParameters.Add ("Game_Duration", recordStateModel.totalTime.ToString ());
		pEventParameters.Add ("Scene_Name", GetFlurryStringBySceneId (gameData.CurSceneID) + "_" + pType);
		flurryAnalystics.LogEvent("On_Purchase",pEventParameters,false);
		LogFlurry("On_Purchase", pEventParameters);
	}

	public void StoreItemClickFlurry(string storename , string clickitem){
		storename = GetFlurryStringBySceneId (gameData.CurSceneID) + "_" + storename;
		var pEventParameters = new Dictionary<string, object>();
		pEventParameters.Add ("Clicks", clickitem);
		pEventParameters.Add ("Session_Number", recordStateModel.totalSessionNum.ToString ());
		pEventParameters.Add ("Game_Duration", recordStateModel.totalTime.ToString ());
		flurryAnalystics.LogEvent(storename ,pEventParameters, false);
		LogFlurry(storename, pEventParameters);
	}
	#endregion
	#endregion

	public string GetFlurryStringBySceneId(GameSceneID pID)
	{
		string result = string.Empty;
		switch (pID)
		{
		case GameSceneID.Map:
			result = "Map";
			break;
		case GameSceneID.Dress:
			result = "DU";
			break;
		case GameSceneID.Spa:
			result = "Spa";
			break;
		case GameSceneID.MakeUp:
			result = "MakeUp";
			break;
        case GameSceneID.Photo:
            result = "Fitstagram take picture";
            break;
        case GameSceneID.Show:
            result = "Aerobic Dancing Party";
            break;
        case GameSceneID.Shaping:
            result = "Face";
            break;
		case GameSceneID.HairSalon:
			result = "Hair Salon";
			break;
        case GameSceneID.Clinic:
            result = "Doctor";
            break;
        case GameSceneID.Restaurant:
            result = "Restaurant";
            break;
		case GameSceneID.CoverPage:
			result = "CoverPage";
			break;
		case GameSceneID.Gym:
			result = "Gym";
			break;
		case GameSceneID.CoverShoot:
			result = "Phototbooth";
			break;
		}
		return result;
	}

    private void clickEvent(string pButtonName)
    {
        StartCoroutine(waitForTimeClickEvent(pButtonName));
    }

    private IEnumerator waitForTimeClickEvent(string pButtonName)
    {
        yield return new WaitForSeconds(0.3f);
        clickOne = (pButtonName == "ShowAlertViewOne");
        processing = false;
    }
}
