/*
 * Shows a looping hint gesture. After an optional five-second wait, the character is turned to the
 * camera. The hand then flips through its sprite frames, tweens toward the target and snaps back,
 * three times a round, and stays hidden for five seconds between rounds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TabTale;


public class FeedTipHandView : GameView
{
    public Sprite[] showSprite;
    public Image yours;

    Vector3 StartPosition;

    [Inject]
    public GamePlayerDressController dressController { get; set; }

    void Start()
    {
        StartPosition = transform.position;
        yours.enabled = false;
    }

    public void ShowAniGesture(Vector3 startPos,Vector3 endPos,bool rest)
    {
        transform.position = startPos;
        StartPosition = startPos;
        StartCoroutine(AniGesture(endPos, rest));
    }
    
    IEnumerator AniGesture(Vector3 pos,bool rest)
    {
        yours.enabled = false;
        if (rest)
        {
            yield return new WaitForSeconds(5);
        }
        dressController.mCurCharacterController.MakeCharacterFaceToCamera();
        while (true)
        {
            // With four sprites, a pass takes 0.8 seconds of frames and one second of movement, so
            // three passes last 5.4 seconds before the hidden pause.
            for (int a = 0; a < 3; a++)
            {
                yours.enabled = true;
                for (int i=0;i<showSprite.Length;i++)
                {                              
                    yours.sprite = showSprite[i];
                    yours.SetNativeSize();
                    yield return new WaitForSeconds(0.2f);
                }
               
                LeanTween.move(transform.gameObject, pos, 1f);

                yield return new WaitForSeconds(1f);
                transform.position = StartPosition;
            }
            yours.enabled = false;
            yield return new WaitForSeconds(5);
        }
    }
}
