/*
 * Checks every 1.5 seconds for an available incentivized ad and activates rewwi when one is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Heyzap;

public class CheckingRew : MonoBehaviour {


    public GameObject rewwi;

    void Start()
    {
        StartCoroutine(Check());
    }

    IEnumerator Check()
    {
        // If rewwi is already active at Start, the loop never runs.
        while (!rewwi.activeSelf)
        {
            yield return new WaitForSeconds(1.5f);
            if (HZIncentivizedAd.IsAvailable())
            {
                rewwi.SetActive(true);
                StopAllCoroutines();
            }
        }
    }
}
