/*
 * Lets the player pick a photo from the album and reports it through ResultPickImageByAlbumSignal.
 * After the storage permission is granted, the command opens the album chooser and waits for its
 * success or cancel event. A picked file that loads as a texture is re-encoded as PNG under
 * persistentDataPath. The resulting path, or an empty one, is stored in tallenorAssetData and
 * dispatched, and the command is released.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class RequestPickImageByAlbumCommand : strange.extensions.command.impl.Command
{
    private ProcessResult mProcessResult;


    string targetImagePath = string.Empty;

    [Inject]
    public GameMainController mainController {get;set;}

    [Inject]
    public ResultPickImageByAlbumSignal resultPickImageSignal{get;set;}
    
    [Inject]
    public TallenorAssetData tallenorAssetData {get;set;}

    [Inject]
    public GamePluginManager pluginManager {get;set;}

    public override void Execute ()
    {
        // Retain keeps the command alive after Execute returns. Release runs in
        // OnPickImageFinished.
        Retain ();
        // The coroutine runs on mainController because the command is not a MonoBehaviour.
        mainController.StartCoroutine (ProcessPickImageByAlbum ());
    }

    IEnumerator ProcessPickImageByAlbum()
    {
        mProcessResult = ProcessResult.None;

        bool granted = false;
        // granted changes only through the permission callback, so it stays false unless
        // permission is given.
        yield return pluginManager.StartCoroutine(pluginManager.RequestPremission("android.permission.READ_EXTERNAL_STORAGE", GameLocalization.Get("txt_permission_rationale_pick_from_gallery"), (bool passed)=>{granted = passed;}));

        if(granted)
        {
            // Handlers are attached before the chooser opens and removed after the result, so
            // later picks do not reach this command.
            EtceteraAndroidManager.albumChooserSucceededEvent += PhotoAlbumImagePicked;
            EtceteraAndroidManager.albumChooserCancelledEvent += PhotoAlbumImagePickCancelled;

            string pictureName = Path.GetFileNameWithoutExtension(Application.temporaryCachePath);

            EtceteraAndroid.promptForPictureFromAlbum(pictureName);

            //等待返回结果
            if(Application.platform == RuntimePlatform.Android)
            {
                // Polls once per frame until a success or cancel handler changes mProcessResult.
                while(mProcessResult == ProcessResult.None)
                {
                    yield return new WaitForEndOfFrame ();
                }
            }
            else
            {
                // On other platforms, after one second a bundled texture path is fed in as if it
                // had been picked.
                yield return new WaitForSeconds(1);
                string path = UnityEngine.Application.dataPath + "/TallenorCommon/CommonTools/Textures/texture_loading_indicator.png";//debug test
                PhotoAlbumImagePicked (path);
            }

            EtceteraAndroidManager.albumChooserSucceededEvent -= PhotoAlbumImagePicked;
            EtceteraAndroidManager.albumChooserCancelledEvent -= PhotoAlbumImagePickCancelled;
        }

        // The result is dispatched on every path. targetImagePath is empty when permission is
        // denied, the pick is cancelled or the picked file cannot be read.
        tallenorAssetData.targetCategoryType = AssetCategoryType.Photo_AlbumImage;
        tallenorAssetData.targetIconPaths = new string[]{targetImagePath};

        OnPickImageFinished();
    }


    void OnPickImageFinished()
    {
        resultPickImageSignal.Dispatch (tallenorAssetData);
        Release ();
    }

    /// <summary>
    /// On success the PNG is written to albumtexture_N.png. N is pluginManager.curAlbumImageIndex,
    /// which is then incremented, so index 3 writes albumtexture_3.png and the next pick writes
    /// albumtexture_4.png.
    /// </summary>
    void PhotoAlbumImagePicked( string pPath )
    {
        targetImagePath = pPath;

        mProcessResult = ProcessResult.ProcessSucceed;

       var imageTexture = EtceteraAndroid.textureFromFileAtPath(targetImagePath);
        // A file that cannot be read as a texture fails the pick: nothing is written and the
        // result goes out with an empty path.
        if (imageTexture == null)
        {
            targetImagePath = string.Empty;
            mProcessResult = ProcessResult.ProcessFailed;
            return;
        }

        //save image and change path
        targetImagePath = Application.persistentDataPath + "/albumtexture_" + pluginManager.curAlbumImageIndex.ToString() + ".png";
        
        pluginManager.curAlbumImageIndex ++;
        byte[] bytes = imageTexture.EncodeToPNG();
        File.WriteAllBytes(targetImagePath, bytes);

		UnityEngine.Debug.LogWarning("textureFromFileAtPath " + (imageTexture == null) + " " + targetImagePath + " " + File.Exists(targetImagePath));

        // Any existing object named Cube is destroyed and replaced by a new one from Resources
        // that shows the picked texture.
        GameObject go = GameObject.Find("Cube");

        if (go != null)
        {
            GameObject.Destroy (go );
        }

        go= (GameObject)GameObject.Instantiate(UnityEngine.Resources.Load<GameObject>("Cube"));
        go.name = "Cube";
        go.GetComponent<Renderer>().material.mainTexture = imageTexture;
		

    }

    void PhotoAlbumImagePickCancelled()
    {
        targetImagePath = string.Empty;

        mProcessResult = ProcessResult.ProcessCancelled;
    }

    /// <summary>
    /// None means the chooser has not answered yet.
    /// </summary>
    enum ProcessResult
    {
        None,
        ProcessSucceed,
        ProcessFailed,
        ProcessCancelled
    }



}
