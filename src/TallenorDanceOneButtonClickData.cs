/*
 * Holds a button's X and Y float coordinates, set only through the constructor.
 */
using UnityEngine;

public class TallenorDanceOneButtonClickData
{
    public TallenorDanceOneButtonClickData(float pButtonPosX, float pButtonPosY)
    {
        ButtonPosX = pButtonPosX;
        ButtonPosY = pButtonPosY;
    }

    public float ButtonPosX{ get; private set; }

    public float ButtonPosY { get; private set; }

}
