/*
 * Makes water drops fall from this view whenever a salon signal carries its index. Registration
 * subscribes to the signal and unregistration unsubscribes. After a half-second delay, a loop
 * spawns a water prefab under the parent, tweens it down, destroys it, pauses, and repeats.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TabTale;
using UnityEngine;

public class HairSalonWaterDropDownView : GameView 
{
    public int index;
    public Vector2 RangeX;
    public GameObject targetObj;
    public GameObject dropObj;

    private string perfabName = "UIPrefabs/Water";

    protected override void OnRegister()
    {
        base.OnRegister();

        TallenorSignals.SalonSetWaterActiveSignal.AddListener(SetActive);
    }

    protected override void OnUnRegister()
    {
        TallenorSignals.SalonSetWaterActiveSignal.RemoveListener(SetActive);

        base.OnUnRegister();
    }

    /// <summary>
    /// Each matching signal starts another independent drop loop.
    /// </summary>
    private void SetActive(int i)
    {
        if (index == i)
        {
            StartCoroutine("ToStart");
        }
    }

    private IEnumerator ToStart()
    {
        yield return new WaitForSeconds(0.5f);

        StartCoroutine(GenerateWater());
    }

    private IEnumerator GenerateWater()
    {
        var water = Instantiate(Resources.Load(perfabName, typeof(GameObject))) as GameObject;
        water.transform.SetParent(transform.parent);
        water.transform.localScale = Vector3.one;
        // With x 20 and RangeX (-10, 10), x falls between 10 and 30; y starts 10 units below this
        // view.
        water.transform.localPosition = new Vector3(UnityEngine.Random.Range(transform.localPosition.x + RangeX.x, 
            transform.localPosition.x + RangeX.y), transform.localPosition.y - 10f, 0f);
        LeanTween.moveLocal(water, new Vector3(water.transform.localPosition.x, -150f, 0f), 0.5f);

        yield return new WaitForSeconds(0.5f);
        Destroy(water);
        
        // The integer Range excludes its maximum, so the pause is 1 to 4 whole seconds.
        var time = UnityEngine.Random.Range(1, 5);
        yield return new WaitForSeconds(time);

        // The loop ends only once dropObj is null or destroyed.
        if(dropObj==null)
        {
            yield break;
        }
        StartCoroutine(GenerateWater());
    }
}
