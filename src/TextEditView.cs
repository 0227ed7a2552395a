using UnityEngine;
using strange.extensions.signal.impl;
using UnityEngine.UI;
using TabTale;

//---------------------------------------------------------------------
/// <summary>
/// Text edit view.
/// </summary>
public class TextEditView : GameView
{
    /// <summary>
    /// The target edit text.
    /// </summary>
    public Text targetEditText;

    /// <summary>
    /// The target text.
    /// </summary>
    public Text targetText;

    /// <summary>
    /// The game data.
    /// </summary>
    /// <returns>The data.</returns>
    [Inject]
    public GameData gameData { get; set; }

    /// <summary>
    /// Raises the register event.
    /// </summary>
    protected override void OnRegister()
    {
        base.OnRegister();
        // Only the InputField on targetEditText is filled here; without one, the stored name is
        // never loaded.
        InputField inputfiled = targetEditText.GetComponent<InputField>();

        if(inputfiled == null)
        {
            return;
        }
        inputfiled.text = gameData.curCharacterName;

        // The placeholder is switched off and unlinked, and targetText acts as the empty-field
        // hint instead.
        inputfiled.placeholder.enabled = false;
        inputfiled.placeholder = null;
    }

    /// <summary>
    /// Raises the un register event.
    /// </summary>
    protected override void OnUnRegister()
    {
        string name = (targetEditText == null) ? string.Empty : targetEditText.text;

        // The name is also sent on unregister so the last edit is saved even if no change event
        // fired.
        gameData.characterNameChangeSingal.Dispatch(name);

        base.OnUnRegister();
    }

    /// <summary>
    /// Processs the edit content changed event.
    /// </summary>
    public void ProcessTextChangeEvent()
    {
        string curName = (targetEditText == null) ? string.Empty : targetEditText.text;

        gameData.characterNameChangeSingal.Dispatch(curName);
    }

    private void Update()
    {
        // targetText is shown only while the edit text is empty.
        if (targetEditText.text.IsNullOrEmpty())
        {
            targetText.enabled = true;
        }
        else
        {
            targetText.enabled = false;
        }

        // While the field has focus its parent is lifted 185 units, likely to stay clear of the
        // on-screen keyboard, and goes back to the origin on blur.
        if (transform.GetComponent<InputField>().isFocused)
        {
            transform.parent.localPosition = new Vector3(0, 185, 0);
        }
        else
        {
            transform.parent.localPosition = Vector3.zero;
        }

    }
}
//---------------------------------------------------------------------
