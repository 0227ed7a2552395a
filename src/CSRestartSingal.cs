/*
 * Signal with no payload; the cover-shoot scene manager listens for it to reset its shots.
 */
using UnityEngine;
using strange.extensions.signal.impl;

public class CSRestartSingal : Signal {
	public CSRestartSingal() {

	}
}
