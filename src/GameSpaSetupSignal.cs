/*
 * Signal that carries the spa character's Transform from GameSpaSceneManager.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class GameSpaSetupSignal : Signal<Transform> { }
