using System;
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using UnityEngine;

/// <summary>
/// Small helpers of the game: screenshots, time stamps, UI children, and the extension methods the
/// scripts call on Transform, string, float and LitJson's JsonData.
/// </summary>
public static class CommonKit
{
    const string TimeFormat = "yyyyMMddHHmmssfff";

    /// <summary>URL of the folder holding saved photos.</summary>
    public static string AssetpersistentDataRootUrl { get { return "file://" + Application.persistentDataPath + "/"; } }

    /// <summary>Time stamp used in photo file names and feed posts.</summary>
    public static string RecordCurTime()
    {
        return DateTime.Now.ToString(TimeFormat, CultureInfo.InvariantCulture);
    }

    /// <summary>How long ago a post was made, for the feed.</summary>
    public static string GetTimeTitle(string time)
    {
        DateTime then;
        if (!DateTime.TryParseExact(time, TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out then))
            return time;
        TimeSpan ago = DateTime.Now - then;
        if (ago.TotalMinutes < 1) return "Just now";
        if (ago.TotalHours < 1) return (int)ago.TotalMinutes + " min ago";
        if (ago.TotalDays < 1) return (int)ago.TotalHours + " h ago";
        return then.ToString("MMM d", CultureInfo.InvariantCulture);
    }

    /// <summary>The centre of the screen at the given width/height ratio, as the camera sees it.</summary>
    public static Texture2D GetScreenShot(float aspectRatio, Camera camera)
    {
        int height = Screen.height, width = Mathf.RoundToInt(height * aspectRatio);
        if (width > Screen.width)
        {
            width = Screen.width;
            height = Mathf.RoundToInt(width / aspectRatio);
        }
        RenderTexture target = new RenderTexture(Screen.width, Screen.height, 24);
        camera.targetTexture = target;
        camera.Render();
        RenderTexture.active = target;
        Texture2D shot = new Texture2D(width, height, TextureFormat.RGB24, false);
        shot.ReadPixels(new Rect((Screen.width - width) / 2, (Screen.height - height) / 2, width, height), 0, 0);
        shot.Apply();
        camera.targetTexture = null;
        RenderTexture.active = null;
        target.Release();
        return shot;
    }

    public static Sprite TextureToSprite(Texture2D tex)
    {
        return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>World position on the UI plane under a screen point.</summary>
    public static Vector3 GetScreenToUIWorldPos(Camera camera, Vector2 screenPos)
    {
        Vector3 world = camera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0f));
        world.z = 0f;
        return world;
    }

    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return GYMSceneManager.AddChild(parent, prefab);
    }
}

public class TallenorCommonAndroid
{
    /// <summary>The device locale as Android names it, e.g. "en_US".</summary>
    public static string GetCurrentLanguage()
    {
        return CultureInfo.CurrentUICulture.Name.Replace('-', '_');
    }
}

public static class TransformExtensions
{
    /// <summary>First descendant with the name (breadth first); inactive ones only when asked.</summary>
    public static Transform FindNode(this Transform trans, string name, bool includeInactive = false)
    {
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(trans);
        while (queue.Count > 0)
        {
            Transform current = queue.Dequeue();
            for (int i = 0; i < current.childCount; i++)
            {
                Transform child = current.GetChild(i);
                if (!includeInactive && !child.gameObject.activeSelf)
                    continue;
                if (child.name == name)
                    return child;
                queue.Enqueue(child);
            }
        }
        return null;
    }

    /// <summary>The direct children, copied so the caller may move them.</summary>
    public static IEnumerable<Transform> GetChildren(this Transform trans)
    {
        List<Transform> children = new List<Transform>();
        for (int i = 0; i < trans.childCount; i++)
            children.Add(trans.GetChild(i));
        return children;
    }

    public static void RemoveAllChildren(this Transform trans)
    {
        foreach (Transform child in trans.GetChildren())
        {
            child.SetParent(null);
            UnityEngine.Object.Destroy(child.gameObject);
        }
    }
}

public static class StringExtensions
{
    public static bool IsNullOrEmpty(this string value) { return string.IsNullOrEmpty(value); }
}

public static class FloatExtensions
{
    public static bool IsNumber(this float value) { return !float.IsNaN(value) && !float.IsInfinity(value); }
}

public static class JsonDataExtensions
{
    // LitJson 0.19 only has GetString as an explicit IJsonWrapper member.
    public static string GetString(this JsonData data) { return ((IJsonWrapper)data).GetString(); }
}
