/*
 * Strange signal carrying the CoverPhotoID that CSCoverControl displays.
 */
using strange.extensions.signal.impl;

public class CSStartSelectedSingal : Signal<CoverPhotoID>
{

}
