/*
 * Static helpers for the cover-shoot UI kit, with no shared state. CCAction starts or cancels
 * LeanTween tweens with an ease. CCPosition changes one axis of a local position. CCLoad grabs and
 * rescales the screen or spawns a Resources prefab. CCTool gives file-name time stamps and hands
 * sprite creation to CommonKit.
 */
using System;
using UnityEngine;

/// <summary>Tweens of the cover-shoot UI kit.</summary>
public static class CCAction
{
    public static void MoveLocal(GameObject go, Vector3 to, float time, LeanTweenType ease) { LeanTween.moveLocal(go, to, time).setEase(ease); }
    public static void MoveLocalY(GameObject go, float to, float time, LeanTweenType ease) { LeanTween.moveLocalY(go, to, time).setEase(ease); }
    public static void ScaleTo(GameObject go, Vector3 to, float time, LeanTweenType ease) { LeanTween.scale(go, to, time).setEase(ease); }
    /// <summary>
    /// Cancels every tween on the object, so a new tween does not fight one still running.
    /// </summary>
    public static void Stop(GameObject go) { LeanTween.cancel(go); }
}

public static class CCPosition
{
    public static void SetLocal_Y(this Transform trans, float y)
    {
        // Vector3 is a struct, so the position is read, rebuilt with the new y and written back
        // whole.
        Vector3 p = trans.localPosition;
        trans.localPosition = new Vector3(p.x, y, p.z);
    }
}

public static class CCLoad
{
    /// <summary>The screen, scaled to the given width (height keeps the screen's aspect).</summary>
    public static Texture2D GetScreenShotWithWidth(int width)
    {
        var screen = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        screen.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screen.Apply();
        // Keeps the screen's aspect: a width of 540 on a 1080×1920 screen gives 540 × 1920 / 1080
        // = 960; Max keeps at least one row.
        int height = Mathf.Max(1, Mathf.RoundToInt(width * (float)Screen.height / Screen.width));
        var shot = new Texture2D(width, height, TextureFormat.RGB24, false);
        var pixels = new Color[width * height];
        for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
                pixels[y * width + x] = screen.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height);
        shot.SetPixels(pixels);
        shot.Apply();
        // Only the full-size capture is freed; the caller owns the returned texture.
        UnityEngine.Object.Destroy(screen);
        return shot;
    }

    /// <summary>Instantiates a Resources prefab under parent (resetLocal: at the parent's origin, unit scale).</summary>
    public static void LoadGameObject(string resourcePath, Transform parent, bool resetLocal)
    {
        GameObject prefab = Resources.Load(resourcePath, typeof(GameObject)) as GameObject;
        // A missing path or a non-GameObject asset creates nothing.
        if (prefab == null) return;
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        // SetParent keeps the world transform, so without resetLocal the copy keeps its prefab
        // pose; a reset does not touch rotation.
        go.transform.SetParent(parent);
        if (!resetLocal) return;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
    }
}

/// <summary>
/// GetTime's underscore format differs from CommonKit.RecordCurTime's, so CommonKit.GetTimeTitle
/// returns such a stamp unchanged.
/// </summary>
public static class CCTool
{
    /// <summary>The current time for file names, e.g. "20240131_154502123" (to the millisecond, one file per shot).</summary>
    public static string GetTime() { return DateTime.Now.ToString("yyyyMMdd_HHmmssfff"); }

    /// <summary>
    /// The sprite covers the whole texture with a centred pivot.
    /// </summary>
    public static Sprite TextureToSprite(Texture2D tex) { return CommonKit.TextureToSprite(tex); }
}
