/*
 * Strange signal carrying one GameSceneID to its listeners.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class CreateUICategorySignal : Signal<GameSceneID>
{
	
}
