/*
 * Holds a single setting, giftTime, whose field default is 6.
 */
using UnityEngine;

namespace TabTale.Zenmenia
{
	public class GameData
	{
		// default
		public double giftTime 			= 6; 
	}
}
