using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// Its string payload is passed to listeners.
/// </summary>
public class SaveImageSignal : Signal<string>
{

}

/// <summary>
/// Saves a photo into the phone feed: a file from elsewhere (the cover shoot's cache) is copied
/// under persistentDataPath and posted; one the feed already holds stays as it is. Then
/// SaveImageOverSignal tells the saver it is done.
/// </summary>
public class SaveImageCommand : strange.extensions.command.impl.Command
{
    [Inject]
    public string path { get; set; }

    [Inject]
    public StagramStateModel stagramModel { get; set; }

    [Inject]
    public SaveImageOverSignal saveImageOverSignal { get; set; }

    public override void Execute()
    {
        string name = System.IO.Path.GetFileName(path);
        if (!stagramModel.GetItems().Exists(item => item.imageUrl == name))
        {
            System.IO.File.Copy(path, Application.persistentDataPath + "/" + name, true);
            stagramModel.AddItem(name, false);
        }
        saveImageOverSignal.Dispatch();
    }
}
