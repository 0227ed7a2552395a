/*
 * Fills an alert dialog's title, message and button labels, and lays out one or two buttons by
 * moving each label's parent transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameUIAlertViewContentAdjuster : MonoBehaviour
{
    public Text title;
    public Text message;
    public Text buttonOne;
    public Text buttonTwo;
    public float buttonOffsetX = 112;

    public void UpdateContent(string pTitle, string pMessage, string pButtonOne, string pButtonTwo)
    {
        title.text = pTitle;
        message.text = pMessage;
        buttonOne.text = pButtonOne;

        Transform tButtonOneTr = buttonOne.transform.parent;
        Transform tButtonTwoTr = buttonTwo.transform.parent;

        // With no second label, the second button is hidden and the first is centred at x 0.
        // Otherwise the buttons sit at -buttonOffsetX and +buttonOffsetX (-112 and 112 by
        // default), and the second button takes the first button's y and z.
        if (string.IsNullOrEmpty(pButtonTwo))
        {
            tButtonTwoTr.gameObject.SetActive(false);

            Vector3 tBtnPos = tButtonOneTr.localPosition;
            tBtnPos.x = 0;
            tButtonOneTr.localPosition = tBtnPos;
        }
        else
        {
            buttonTwo.text = pButtonTwo;
            tButtonTwoTr.gameObject.SetActive(true);

            Vector3 tBtnPos = tButtonOneTr.localPosition;
            tBtnPos.x = -buttonOffsetX;
            tButtonOneTr.localPosition = tBtnPos;

            tBtnPos.x = buttonOffsetX;
            tButtonTwoTr.localPosition = tBtnPos;
        }
    }
}
