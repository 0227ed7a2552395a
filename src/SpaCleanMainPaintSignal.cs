/*
 * Signal carrying a finished spa category and an erase flag.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class SpaCleanMainPaintSignal : Signal<AssetCategoryType, bool> { }
