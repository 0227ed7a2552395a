/*
 * A StrangeIoC signal that carries no parameters.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class TallenorGameStartSignal : Signal
{
}
