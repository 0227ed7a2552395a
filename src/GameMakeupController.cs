using UnityEngine;

/// <summary>
/// Holds the paint kits of the character's face parts: the face kit (lips, cheek), the eye
/// shadow/eyeline kit, the eyelash kit, the face painting kit and the spa's main kit. The drag
/// tools set the targets, GameMakeupSetupCommand sets the step data (brush, masks, layer) and the
/// brush sizes; the kits then paint where the tools hit.
/// </summary>
public class GameMakeupController
{
    public Transform MakeupTargetTrans { get; set; }
    public Transform MakeupEyeShadowTarget { get; set; }
    public Transform MakeupEyeLashTarget { get; set; }
    public Transform MakeupPaintingTarget { get; set; }
    public Transform SpaTargetTrans { get; set; }

    public TallenorMakeupPaintKit mMakeupKit { get; set; }
    public TallenorMakeupPaintKit MakeupKit { get { return mMakeupKit; } set { mMakeupKit = value; } }
    public TallenorMakeupPaintKit mMakeupEyeShadowKit { get; set; }
    public TallenorMakeupPaintKit mMakeupEyeLashKit { get; set; }
    public TallenorMakeupPaintKit mMakeupPaintingKit { get; set; }
    public TallenorMakeupPaintKit mMainMakeupKit { get; set; }

    public MakeupStepData mCurrMakeupStepData { get; set; }
    public MakeupStepData mCurrEyeShadowMakeupStepData { get; set; }
    public MakeupStepData mCurrEyeLashMakeupStepData { get; set; }
    public MakeupStepData mCurrPaintingMakeupStepData { get; set; }

    public void SetMakeupTarget(Transform target)
    {
        mMakeupKit = KitFor(target, MakeupTargetTrans, mMakeupKit, null, mCurrMakeupStepData);
        MakeupTargetTrans = target;
    }

    public void SetMakeupEyeShadowTarget(Transform target)
    {
        mMakeupEyeShadowKit = KitFor(target, MakeupEyeShadowTarget, mMakeupEyeShadowKit, null, mCurrEyeShadowMakeupStepData);
        MakeupEyeShadowTarget = target;
    }

    public void SetMakeupEyeLashTarget(Transform target)
    {
        mMakeupEyeLashKit = KitFor(target, MakeupEyeLashTarget, mMakeupEyeLashKit, null, mCurrEyeLashMakeupStepData);
        MakeupEyeLashTarget = target;
    }

    public void SetMakeupPaintingTarget(Transform target, string texPropertyName)
    {
        mMakeupPaintingKit = KitFor(target, MakeupPaintingTarget, mMakeupPaintingKit, texPropertyName, mCurrPaintingMakeupStepData);
        MakeupPaintingTarget = target;
    }

    /// <summary>The spa paints through its own main kit; this only prepares the hit target.</summary>
    public void SetSpaTarget(Transform target, string texPropertyName)
    {
        SpaTargetTrans = target;
        AddHitCollider(target);
    }

    public void SetMakeupData(MakeupStepData data) { mCurrMakeupStepData = data; Apply(mMakeupKit, data); }
    public void SetMakeupEyeShadowData(MakeupStepData data) { mCurrEyeShadowMakeupStepData = data; Apply(mMakeupEyeShadowKit, data); }
    public void SetMakeupEyeLashData(MakeupStepData data) { mCurrEyeLashMakeupStepData = data; Apply(mMakeupEyeLashKit, data); }
    public void SetMakeupPaintingData(MakeupStepData data) { mCurrPaintingMakeupStepData = data; Apply(mMakeupPaintingKit, data); }

    public void UpdateBrushSize(float size) { SetSize(mMakeupKit, size); }
    public void UpdateEyeShadowBrushSize(float size) { SetSize(mMakeupEyeShadowKit, size); }
    public void UpdateEyeLashBrushSize(float size) { SetSize(mMakeupEyeLashKit, size); }
    public void UpdatePaintingBrushSize(float size) { SetSize(mMakeupPaintingKit, size); }

    public void ClearMakeupData()
    {
        mCurrMakeupStepData = null;
        mCurrEyeShadowMakeupStepData = null;
        mCurrEyeLashMakeupStepData = null;
        mCurrPaintingMakeupStepData = null;
    }

    /// <summary>Forgets targets and kits; the paint already shown stays on the materials.</summary>
    public void Clean()
    {
        MakeupTargetTrans = MakeupEyeShadowTarget = MakeupEyeLashTarget = MakeupPaintingTarget = SpaTargetTrans = null;
        mMakeupKit = mMakeupEyeShadowKit = mMakeupEyeLashKit = mMakeupPaintingKit = mMainMakeupKit = null;
        ClearMakeupData();
    }

    /// <summary>Releases the kits' canvases (the spa's paint goes with its character).</summary>
    public void CleanAssets()
    {
        foreach (TallenorMakeupPaintKit kit in new[] { mMakeupKit, mMakeupEyeShadowKit, mMakeupEyeLashKit, mMakeupPaintingKit, mMainMakeupKit })
            if (kit != null) kit.ReleaseTextures();
    }

    // Setting the same part again keeps its kit, so another tool does not wipe the paint.
    static TallenorMakeupPaintKit KitFor(Transform target, Transform current, TallenorMakeupPaintKit kit, string texPropertyName, MakeupStepData data)
    {
        if (target == current && kit != null) return kit;
        if (target == null) return null;
        AddHitCollider(target);
        var made = new TallenorMakeupPaintKit(target.gameObject, texPropertyName);
        Apply(made, data);
        return made;
    }

    // The tools ray-cast the painted part's own collider to find the uv under the tool.
    static void AddHitCollider(Transform target)
    {
        if (target != null && target.GetComponent<MeshCollider>() == null) target.gameObject.AddComponent<MeshCollider>();
    }

    static void Apply(TallenorMakeupPaintKit kit, MakeupStepData data)
    {
        if (kit == null || data == null) return;
        float size = kit.CurrentBrush != null ? kit.CurrentBrush.Size : 50f;
        kit.CurrentStepType = data.stepType;
        kit.SetCurrentCanvasLayer(data.layerId);
        kit.CurrentBrush = new TallenorMakeupBrush(data.brushMask) { Size = size };
        kit.EraseBrush = new TallenorMakeupBrush(data.eraseMask) { Size = size };
        kit.CurrentPaintMask = new TallenorMakeupMask(data.canvasMask);
        kit.CurrentPattern = new TallenorMakeupPattern(data.patternMask, data.patternFillMode);
        kit.IsEraseMode = false;
    }

    static void SetSize(TallenorMakeupPaintKit kit, float size)
    {
        if (kit == null) return;
        if (kit.CurrentBrush == null) kit.CurrentBrush = new TallenorMakeupBrush(null);
        kit.CurrentBrush.Size = size;
        if (kit.EraseBrush != null) kit.EraseBrush.Size = size;
    }
}
