/*
 * Blocks touches by activating a mask object; IsMaskPresent reports the mask's own active flag.
 */
using UnityEngine;
using TabTale;

public class ScreenMaskControl : GameView
{
    [SerializeField]
    private GameObject m_ScreenMask;

    public void SetTouchEnable(bool enable)
    {
        m_ScreenMask.SetActive(!enable);
    }

    public bool IsMaskPresent
    {
        get
        {
            return m_ScreenMask.activeSelf;
        }
    }
}
