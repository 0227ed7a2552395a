/*
 * Signal carrying a makeup category and its pattern texture.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class GameMakeupSetupSignal : Signal<AssetCategoryType, Texture2D>
{
}
