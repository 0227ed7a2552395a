/*
 * Points the camera at a chosen bone of the character and moves it to one of several preset local
 * positions. Start and MoveInAction both pick the target bone by its scene name. Update turns the
 * camera a little toward that bone every frame, so the view eases round instead of snapping.
 * MoveIn selects a framing index. MoveInAction then sets the drift scale and tween time, chooses
 * the bone, and tweens to m_CameraPos at that index.
 */
using UnityEngine;
using System.Collections;
using TabTale;

public class CSCameraControl : GameView {

    [SerializeField]
    private Vector3[] m_CameraPos;
    [SerializeField]
    private Vector3[] m_CameraAngel;

    private Coroutine m_MoveCoroutine;

    Camera MainCamera;
    GameObject neck;
    [SerializeField]
    float movescale = 0.5f;
    protected override void Start()
    {
        base.Start();

        // GameObject.Find only returns active objects and gives null when nothing matches, so
        // reading .gameObject here throws if the bone is missing.
        neck = GameObject.Find("Bip001 RThighTwist").gameObject;
    }
    void Update()
    {
        Vector3 vec = transform.position;
        Vector3 direction = neck.transform.position - transform.position;
        Quaternion _lookRotation = Quaternion.LookRotation(direction);
        // With t = 0.95 the result is 95% of the current rotation and 5% of the look rotation, so
        // each frame closes about a twentieth of the remaining angle.
        Quaternion _rotation = Quaternion.Lerp(_lookRotation, transform.rotation, 0.95f);
        transform.rotation = _rotation;
    }

    /// <summary>
    /// Loops without end in six 5-second steps. Each step tweens X, Y and Z by ±0.5 × movescale
    /// from wherever the camera is at that moment. For example, at movescale 0.5 each step moves an
    /// axis by 0.25.
    /// </summary>
    IEnumerator showCameraAni()
    {
        while (true)
        {
            LeanTween.moveX(gameObject, transform.position.x + 0.5f * movescale, 5f);
            LeanTween.moveZ(gameObject, transform.position.z + 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
            LeanTween.moveX(gameObject, transform.position.x - 0.5f * movescale, 5f);
            LeanTween.moveY(gameObject, transform.position.y + 0.5f * movescale, 5f);
            LeanTween.moveZ(gameObject, transform.position.z - 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
            LeanTween.moveX(gameObject, transform.position.x - 0.5f * movescale, 5f);
            LeanTween.moveY(gameObject, transform.position.y - 0.5f * movescale, 5f);
            LeanTween.moveZ(gameObject, transform.position.z - 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
            LeanTween.moveX(gameObject, transform.position.x + 0.5f * movescale, 5f);
            LeanTween.moveY(gameObject, transform.position.y - 0.5f * movescale, 5f);
            LeanTween.moveZ(gameObject, transform.position.z + 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
            LeanTween.moveX(gameObject, transform.position.x + 0.5f * movescale, 5f);
            LeanTween.moveY(gameObject, transform.position.y + 0.5f * movescale, 5f);
            LeanTween.moveZ(gameObject, transform.position.z + 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
            LeanTween.moveX(gameObject, transform.position.x - 0.5f * movescale, 5f);
            LeanTween.moveZ(gameObject, transform.position.z - 0.5f * movescale, 5f);
            yield return new WaitForSeconds(5f);
        }
    }

    /// <summary>
    /// 0：全身；1：半身；2：头像
    /// </summary>
    public void MoveIn(int index)
    {
        if (m_MoveCoroutine != null)
        {
            StopCoroutine(m_MoveCoroutine);
            m_MoveCoroutine = null;
        }
        StartCoroutine(MoveInAction(index));
    }

    /// <summary>
    /// Index 0 gives movescale 0.5 and time 0.8. Index 1 gives 0.25 and 1.2. Index 2 gives 0.25 and
    /// 0.8. Any other index leaves the target bone unchanged but still reads m_CameraPos[index],
    /// which throws if the index is past the array's end.
    /// </summary>
    IEnumerator MoveInAction(int index)
    {

        if (index == 0)
        {
            movescale = 0.5f;
        }
        else
        {
            movescale = 0.25f;
        }
        float time = 0.8f;
        if (index == 1)
        {
            time += 0.4f;
        }
        if (index == 0)
        {
            neck = GameObject.Find("Bip001 RThighTwist").gameObject;
        }
        if (index == 1)
        {
            neck = GameObject.Find("Bip001 Spine2").gameObject;
        }
        if (index == 2)
        {
            neck = GameObject.Find("Bip001 Neck").gameObject;
        }
        // Stops any tween still running on the camera so that the new move does not fight an
        // earlier one.
        CCAction.Stop(gameObject);
        CCAction.MoveLocal(gameObject, m_CameraPos[index], time, LeanTweenType.easeInOutSine);
        yield return new WaitForSeconds(time);
    }
}
