using System.Collections;
using UnityEngine;

public partial class CSResultPopup
{
    /// <summary>
    /// After OK: the OK button goes, the chosen photo pulses, then Save and Close appear.
    /// </summary>
    protected IEnumerator showSelectEffect()
    {
        dangban.enabled = true;
        mBtnOk.Hide();
        CCAction.ScaleTo(m_SelectedItem.gameObject, Vector3.one * 1.7f, 0.2f, LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.2f);
        CCAction.ScaleTo(m_SelectedItem.gameObject, Vector3.one * 1.5f, 0.2f, LeanTweenType.linear);
        yield return new WaitForSeconds(0.2f);
        mBtnSave.SetActive(true);
        m_BtnClose.SetActive(true);
        CCLoad.LoadGameObject("particle_getfree", mBtnSave.transform, true);
        dangban.enabled = false;
    }
}
