using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One dressed character. Every worn item is an asset id in a category; it is shown by a child
/// part named after the id's part ("hair_009_3" -> "hair") that carries a SkinnedMeshRenderer.
/// The main character's worn set is saved into the player's dress record on every change.
/// </summary>
public class GameCharacterController : MonoBehaviour
{
    readonly List<TallenorAssetData> mWorn = new List<TallenorAssetData>();
    internal GamePlayerDressController owner;
    internal bool isMainCharacter;
    bool mSuspendSave;
    Coroutine mFaceRoutine;

    public string selfCharacterName { get; set; }
    public Transform mCharacterTrans { get { return transform; } }
    /// <summary>Items are built at once, so the character is ready right after each request.</summary>
    public bool IsAllClothReady { get { return true; } }
    /// <summary>True while the character turns to the camera.</summary>
    public bool IsFacingCamera { get; set; }

    /// <summary>Asset ids worn, in the order they were put on.</summary>
    internal List<string> WornIds
    {
        get { var ids = new List<string>(); foreach (TallenorAssetData d in mWorn) ids.Add(d.targetAssetId); return ids; }
    }

    /// <summary>What the character wears in this category, or null.</summary>
    public TallenorAssetData GetDressupStatusRef(AssetCategoryType category)
    {
        return mWorn.Find(d => d.targetCategoryType == category);
    }

    /// <param name="notifyUI">tell the category's item buttons which item is now selected.</param>
    public void RequestNewClothByClothAssetData(TallenorAssetData data, bool notifyUI = false)
    {
        if (data == null || string.IsNullOrEmpty(data.targetAssetId)) return;
        if (owner != null) owner.LearnCategory(data.targetAssetId, data.targetCategoryType);
        Wear(data.targetAssetId, data.targetCategoryType);
        if (notifyUI) TallenorSignals.UICategoryItemButtonSelectSignal.Dispatch(data);
    }

    public void RequestNewClothByDesign(string itemId, bool notifyUI)
    {
        if (string.IsNullOrEmpty(itemId)) return;
        AssetCategoryType category = owner != null ? owner.ResolveCategory(itemId) : GamePlayerDressController.CategoryByPart(itemId);
        TallenorAssetData worn = Wear(itemId, category);
        if (notifyUI) TallenorSignals.UICategoryItemButtonSelectSignal.Dispatch(worn);
    }

    public void RemoveClothByClothAssetData(TallenorAssetData data, bool notifyUI)
    {
        if (data == null) return;
        TallenorAssetData worn = GetDressupStatusRef(data.targetCategoryType);
        if (worn == null || worn.targetAssetId != data.targetAssetId) return;
        TakeOff(worn);
        Debug.Log(selfCharacterName + " took off " + data.targetAssetId);
        SaveIfMain();
        if (notifyUI)
        {
            // An empty id in the category deselects every item button of it.
            var none = new TallenorAssetData();
            none.targetCategoryType = data.targetCategoryType;
            none.targetAssetId = string.Empty;
            TallenorSignals.UICategoryItemButtonSelectSignal.Dispatch(none);
        }
    }

    /// <summary>Shows or hides the hair (and its decoration).</summary>
    public void ChangeHair(bool show)
    {
        foreach (TallenorAssetData d in mWorn)
            if (d.targetCategoryType == AssetCategoryType.HairSalon_Hair || d.targetCategoryType == AssetCategoryType.Dressup_Hair)
                foreach (SkinnedMeshRenderer smr in d.targetSMRs) smr.enabled = show;
    }

    /// <summary>Saves the worn set as the player's dress record.</summary>
    public void SaveClothRecord()
    {
        if (owner != null) owner.SaveDressRecord(WornIds);
    }

    /// <summary>Saves the worn set with the worn hair replaced by originalHairId.</summary>
    public void SaveHairRecord(string hairId, string originalHairId)
    {
        if (owner == null) return;
        List<string> ids = WornIds;
        TallenorAssetData hair = GetDressupStatusRef(AssetCategoryType.HairSalon_Hair);
        int at = ids.IndexOf(hair != null ? hair.targetAssetId : hairId);
        if (at >= 0) ids[at] = originalHairId; else ids.Add(originalHairId);
        owner.SaveDressRecord(ids);
    }

    /// <summary>Makes the lashes visible again after their paint was reset.</summary>
    public void ForceInitEyelashPaint()
    {
        TallenorAssetData lash = GetDressupStatusRef(AssetCategoryType.Basic_Eyelash);
        if (lash == null) return;
        foreach (SkinnedMeshRenderer smr in lash.targetSMRs) smr.enabled = true;
    }

    /// <summary>Turns the character (about its up axis) to face the camera over 0.3 s.</summary>
    public void MakeCharacterFaceToCamera(Transform cameraTrans = null, Action onFinish = null)
    {
        if (cameraTrans == null && Camera.main != null) cameraTrans = Camera.main.transform;
        if (cameraTrans == null || !gameObject.activeSelf) return;
        if (mFaceRoutine != null) StopCoroutine(mFaceRoutine);
        mFaceRoutine = StartCoroutine(FaceTo(cameraTrans, onFinish));
    }

    IEnumerator FaceTo(Transform cameraTrans, Action onFinish)
    {
        IsFacingCamera = true;
        // The model's front is -z (scenes face it to a camera on -z with a zero yaw).
        Vector3 dir = cameraTrans.position - transform.position;
        float target = Mathf.Atan2(-dir.x, -dir.z) * Mathf.Rad2Deg;
        if (transform.parent != null) target -= transform.parent.eulerAngles.y;
        float start = transform.localEulerAngles.y, delta = Mathf.DeltaAngle(start, target);
        for (float t = 0f; t < 0.3f; t += Time.deltaTime)
        {
            transform.localEulerAngles = new Vector3(0f, start + delta * (t / 0.3f), 0f);
            yield return null;
        }
        transform.localEulerAngles = new Vector3(0f, target, 0f);
        IsFacingCamera = false;
        mFaceRoutine = null;
        if (onFinish != null) onFinish();
    }

    /// <summary>Puts on ids one after another without saving in between.</summary>
    internal void WearAll(IEnumerable<string> ids)
    {
        mSuspendSave = true;
        foreach (string id in new List<string>(ids)) RequestNewClothByDesign(id, false);
        mSuspendSave = false;
    }

    TallenorAssetData Wear(string id, AssetCategoryType category)
    {
        string part = GamePlayerDressController.PartName(id);
        // One item per category (unknown ids: one per part).
        TallenorAssetData old = category != AssetCategoryType.None ? GetDressupStatusRef(category)
            : mWorn.Find(d => d.targetCategoryType == AssetCategoryType.None && GamePlayerDressController.PartName(d.targetAssetId) == part);
        if (old != null) TakeOff(old);

        var go = new GameObject(part);
        go.transform.SetParent(transform);
        Vector3 pos, size;
        GamePlayerDressController.PartPlacement(part, out pos, out size);
        go.transform.localPosition = pos;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = size;
        // The face goes first: tools take the first renderer of the character as the face.
        if (part == "head") go.transform.SetSiblingIndex(0);
        var smr = go.AddComponent<SkinnedMeshRenderer>();
        smr.material = new Material();
        smr.material.name = id;

        var data = new TallenorAssetData();
        data.targetAssetId = id;
        data.targetCategoryType = category;
        data.targetSMRs = new List<SkinnedMeshRenderer> { smr };
        mWorn.Add(data);
        Debug.Log(selfCharacterName + " wears " + id + " (" + category + ")");
        SaveIfMain();
        return data;
    }

    void TakeOff(TallenorAssetData worn)
    {
        mWorn.Remove(worn);
        foreach (SkinnedMeshRenderer smr in worn.targetSMRs)
            if (smr != null) DestroyImmediate(smr.gameObject);
    }

    void SaveIfMain()
    {
        if (isMainCharacter && !mSuspendSave) SaveClothRecord();
    }
}

/// <summary>
/// Shapes the character's face for a design step (DesignFaceStep -> chosen index). The shapes are
/// morphs of the face mesh, which is missing art here, so a value set shows nothing.
/// </summary>
public class GameMorphController : MonoBehaviour
{
    public void SetMorphValue(DesignFaceStep step, int value)
    {
    }
}

/// <summary>Shadow of a crew character (only looked up by CrewData).</summary>
public class GamePlayerShadowController : MonoBehaviour
{
}

public static class GameCoverPageManager
{
    /// <summary>Shows a loaded cloth (source) on a renderer under the character (target).</summary>
    public static void tmpBindPart(SkinnedMeshRenderer source, SkinnedMeshRenderer target)
    {
        if (source == null || target == null) return;
        target.materials = source.materials;
        target.enabled = true;
    }
}
