/*
 * An empty class with only a parameterless constructor; it holds no state and does nothing.
 */
using UnityEngine;
using TabTale.Zenmenia;
using TabTale;
using UnityEngine.UI;

public class GameMapStarMove
{
    public GameMapStarMove()
    {
    }
}
