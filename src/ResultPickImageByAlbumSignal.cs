/*
 * Declares the signal that carries TallenorAssetData holding the picked image path.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class ResultPickImageByAlbumSignal : Signal<TallenorAssetData>
{

}
