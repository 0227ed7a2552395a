/*
 * Keeps one replaceable scene model for a single design category and swaps it when an item of that
 * category is picked for its dance step. The replacement is loaded from the Resources folder Show,
 * given the first model's scale and this object's layer, and renamed to the item name. The first
 * swap in each category is recorded in gameData.listRecordDesignStage and announced through
 * checkDesignStageOverSignal.
 */
using UnityEngine;
using TabTale;

public class DesignStageModelView : GameView
{
    #region Public properity

    [SerializeField]
    private DanceStep targetDanceStep;

    public GameObject targetModelObj;
    #endregion

    #region Private properity
    private Vector3 recordScale;
    [SerializeField]
    private string selfCategoryName = string.Empty;
    #endregion

    #region Inject

    [Inject]
    public GameData gameData { get; set; }

    [Inject]
    public SoundManager soundManager { get; set; }

    #endregion

    #region Unity lifecycle

    protected override void OnRegister()
    {
        base.OnRegister();

        // Falls back to the first child; the model's scale is recorded for the models that replace
        // it.
        if (targetModelObj == null && transform.GetChild(0) != null)
        {
            targetModelObj = transform.GetChild(0).gameObject;
        }
        recordScale = targetModelObj.transform.localScale;
        // Registers the starting model's name in the shared design-stage list.
        gameData.listDesignStageData.Add(targetModelObj.name);
        gameData.curDanceItemSelectSignal.AddListener(ProcessItemSelectEvent);
    }

    protected override void OnUnRegister()
    {
        gameData.curDanceItemSelectSignal.RemoveListener(ProcessItemSelectEvent);
        targetModelObj = null;
        base.OnUnRegister();
    }

    #endregion

    #region Private method

    private void ProcessItemSelectEvent(DanceStep pStep, string pName)
    {
        // Contains with an empty selfCategoryName matches every item name, so an unset category
        // accepts any item for the step.
        if (pStep != targetDanceStep || string.IsNullOrEmpty(pName) || !pName.Contains(selfCategoryName))
        {
            return;
        }

        // Picking the model already shown does nothing.
        if (targetModelObj.name != pName)
        {
            Destroy(targetModelObj);
            targetModelObj = Instantiate(Resources.Load("Show/" + pName, typeof(GameObject))) as GameObject;

            targetModelObj.transform.SetParent(this.transform);
            targetModelObj.transform.localScale = recordScale;
            targetModelObj.layer = this.gameObject.layer;
            // Renaming drops the (Clone) suffix added by Instantiate, so the name check above
            // matches when the same item is picked again.
            targetModelObj.transform.name = pName;

            // Only the first swap in each category is recorded and announced.
            if (!gameData.listRecordDesignStage.Contains(selfCategoryName))
            {
                gameData.listRecordDesignStage.Add(selfCategoryName);
                gameData.checkDesignStageOverSignal.Dispatch();
            }

            // A music model is stopped right after it is created whenever the music sound layer is
            // muted.
            if (targetModelObj.name.Contains("music"))
            {
                AudioSource audio = targetModelObj.GetComponent<AudioSource>();
                if (soundManager.IsLayerMuted(SoundLayer.Music))
                {
                    audio.playOnAwake = false;
                    audio.Stop();
                }
            }
            // Frees assets left unreferenced by the destroyed model.
            Resources.UnloadUnusedAssets();
        }
    }
    #endregion
}
