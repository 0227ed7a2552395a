/*
 * Shows an animated hand gesture that guides from the item list toward a face area for a makeup
 * category. A gameData request restarts one coroutine that first removes any previous gesture. It
 * stops there if asked to destroy, or if the current category name is already listed. Otherwise it
 * waits a second, picks the start item and end target, and spawns the gesture prefab under TipPar.
 * Selecting a category button destroys the gesture and stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GestureManager : TabTale.GameView
{
    [Inject]
    public GameData gameData { get; set; }

    /// <summary>
    /// End target set by getEndPos; it keeps its previous value when the category matches no case.
    /// </summary>
    Transform pos;
    public Transform pos1;
    public Transform pos2;
    public Transform pos3;
    public Transform pos4;
    public Transform[] transArray;
    public Transform TipPar;
    public GameObject gestureParent;
    public GameObject itemGride;
    GameObject GesObj;
    /// <summary>
    /// Handle of the running wait coroutine, kept so a newer request or a category selection can
    /// stop it.
    /// </summary>
    Coroutine third;

    Transform theStartTran;
    public Camera MainCamera;

    protected override void OnRegister()
    {
        base.OnRegister();
        gameData.ShowOrDestroy.AddListener(CreateGesture);
        TallenorSignals.UICategoryButtonSelectSignal.AddListener(destroyYou);
    }

    protected override void OnUnRegister()
    {
        gameData.ShowOrDestroy.RemoveListener(CreateGesture);
        TallenorSignals.UICategoryButtonSelectSignal.RemoveListener(destroyYou);
    }

    public void destroyYou(TallenorUICategoryData pTargetData)
    {
        if (GesObj != null)
        {
            Destroy(GesObj);
            GesObj = null;
        }

        if (third != null)
        {
            StopCoroutine(third);
            return;
        }
    }

    public void CreateGesture(AssetCategoryType tempType, bool test, bool destroy)
    {
        // Stopping the older coroutine lets only the latest request spawn a gesture.
        if (third != null)
        {
            StopCoroutine(third);
        }
        third = StartCoroutine(wait(tempType, test, destroy));
    }

    System.Collections.IEnumerator wait(AssetCategoryType tempType, bool test, bool destroy)
    {
        if (GesObj != null)
        {
            Destroy(GesObj);
        }
        if (destroy)
        {
            yield break;
        }
        // Categories whose current name is already in CategoryNameList get no gesture.
        if (gameData.CategoryNameList.Contains(gameData.curCategoryName))
        {
            yield break;
        }

        // During this delay a category selection or a newer request can stop the coroutine before
        // anything is spawned.
        yield return new WaitForSeconds(1);

        theStartTran = GetStartPos();
        getEndPos(tempType);
        // Unity's Destroy takes effect at frame end, so childCount stays fixed during the loop and
        // every child is removed.
        if (gestureParent.transform.childCount != 0)
        {
            for (int i = 0; i < gestureParent.transform.childCount; i++)
            {
                Destroy(gestureParent.transform.GetChild(i).gameObject);
            }
        }
        GesObj = Instantiate(Resources.Load("UIPrefabs/AniGesture", typeof(GameObject))) as GameObject;
        GesObj.transform.SetParent(TipPar);
        GesObj.transform.localPosition = Vector3.zero;
        // Placed at TipPar's origin at 70% scale; FeedTipHandView then animates from the start
        // item's world position to the end target's.
        GesObj.transform.localScale = Vector3.one * 0.7f;

        // In the first-gesture overload, the test flag is passed through to the animation
        // unchanged.
        GesObj.transform.GetComponent<FeedTipHandView>().ShowAniGesture(theStartTran.position, pos.position, test);
    }

    Transform GetStartPos()
    {
        // Reference point is 290 units up in the grid parent's space, in world coordinates. Only
        // vertical distance counts: children 40, 10 and 25 away give index 1.
        Vector3 selectedRolePos = itemGride.transform.parent.transform.TransformPoint(Vector3.up * 290f);
        float tempValue = float.MaxValue;
        int selectedChildIndex = 0;

        for (int i = 0; i < itemGride.transform.childCount; i++)
        {
            float tempY = Mathf.Abs((itemGride.transform.GetChild(i).position - selectedRolePos).y);
            if (tempY < tempValue)
            {
                tempValue = tempY;
                selectedChildIndex = i;
            }
        }

        return itemGride.transform.GetChild(selectedChildIndex);
    }

    void getEndPos(AssetCategoryType tempType)
    {
        // Above z 0.55 the four pos fields are used. Otherwise transArray is used, where cheek and
        // painting pick index 3 if the start item's name contains "painting_001", else index 2.
        if (MainCamera.transform.position.z > 0.55f)
        {
            switch (tempType)
            {
                case AssetCategoryType.Makeup_Eyelash:
                case AssetCategoryType.Makeup_Eyeline:
                case AssetCategoryType.Makeup_EyeShadow:
                    pos = pos1;
                    break;

                case AssetCategoryType.Makeup_Lipstick:
                case AssetCategoryType.Makeup_Lipgloss:
                    pos = pos2;
                    break;

                case AssetCategoryType.Makeup_Cheek:
                    pos = pos3;
                    break;

                case AssetCategoryType.Makeup_Painting:
                    pos = pos4;
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (tempType)
            {
                case AssetCategoryType.Makeup_Eyelash:
                case AssetCategoryType.Makeup_Eyeline:
                case AssetCategoryType.Makeup_EyeShadow:
                    pos = transArray[0];
                    break;

                case AssetCategoryType.Makeup_Lipstick:
                case AssetCategoryType.Makeup_Lipgloss:
                    pos = transArray[1];
                    break;

                case AssetCategoryType.Makeup_Cheek:
                case AssetCategoryType.Makeup_Painting:
                    if(theStartTran.name.Contains("painting_001"))
                    {
                        pos = transArray[3];
                    }
                    else
                    {
                        pos = transArray[2];
                    }
                    break;
                default:
                    break;
            }
        }
    }

}
