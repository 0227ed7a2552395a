// Stand-in for Prime31 Etcetera (Android plug-in): no native album or web view here; image files load from disk.
using System;
using System.IO;
using UnityEngine;

public class EtceteraAndroid
{
    // The album chooser is native Android UI; here nothing opens and no album event follows.
    public static void promptForPictureFromAlbum(string name)
    {
        Debug.Log("EtceteraAndroid: no photo album on this platform (" + name + ")");
    }

    public static void showWebView(string url)
    {
        Debug.Log("EtceteraAndroid: no web view on this platform (" + url + ")");
    }

    // Reads a PNG file into a new texture; null (with a warning) if it is missing or not a readable PNG.
    public static Texture2D textureFromFileAtPath(string filePath)
    {
        Color[] pixels = null;
        int w = 0, h = 0;
        bool alpha;
        try
        {
            if (File.Exists(filePath))
                pixels = Png.Decode(File.ReadAllBytes(filePath), out w, out h, out alpha);
        }
        catch (IOException e)
        {
            Debug.LogWarning("EtceteraAndroid: " + e.Message);
        }
        if (pixels == null)
        {
            Debug.LogWarning("EtceteraAndroid: no readable PNG at " + filePath);
            return null;
        }
        var tex = new Texture2D(w, h, TextureFormat.ARGB32, false);
        tex.SetPixels(pixels);
        tex.Apply();
        return tex;
    }
}

// Album results come from the Android side; on this platform they are never raised.
public class EtceteraAndroidManager : MonoBehaviour
{
    public static event Action<string> albumChooserSucceededEvent;
    public static event Action albumChooserCancelledEvent;
}
