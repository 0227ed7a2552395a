using strange.extensions.signal.impl;
using UnityEngine;

/// <summary>
/// Its string payload is passed to listeners.
/// </summary>
public class SaveImageSignal : Signal<string>
{

}
