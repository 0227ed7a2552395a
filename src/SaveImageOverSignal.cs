/*
 * Declares the argument-free signal SaveImageCommand dispatches when saving finishes.
 */
using strange.extensions.signal.impl;

public class SaveImageOverSignal : Signal
{

}
