/*
 * Declares RequestPickImageByAlbumSignal, a strange signal dispatched without arguments.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class RequestPickImageByAlbumSignal : Signal
{
}
