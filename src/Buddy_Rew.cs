/*
 * Shows the buddy reward button only once an incentivized ad can be played, or hides the button
 * and shows buddyImg when the buddy is already owned. Otherwise Start hides the button's image,
 * its click handling and its first child, then polls for an ad. Disabling the object stops the
 * polling, and enabling it restarts polling while the button is still off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Heyzap;

public class Buddy_Rew : MonoBehaviour {

    public GameObject buddyImg;

	void Start () {
        if(GameManager.isBuddy){
            if(buddyImg){
                buddyImg.SetActive(true);
            }
            gameObject.SetActive(false);    
        }
        else{
            GetComponent<Image>().enabled = false;
            GetComponent<Button>().enabled = false;
            transform.GetChild(0).gameObject.SetActive(false);
            StartCoroutine(TestAdReadyness());
        }
	}

    IEnumerator TestAdReadyness(){
        // Availability is checked before the first wait, so the button appears at once when an ad
        // is already loaded.
        while(!HZIncentivizedAd.IsAvailable()){
            yield return new WaitForSeconds(0.5f);
        }
        GetComponent<Image>().enabled = true;
        GetComponent<Button>().enabled = true;
        transform.GetChild(0).gameObject.SetActive(true);
    }

    void OnEnable(){
        // Polling stops with the object, so it starts again if the button is still hidden.
        if(!GetComponent<Button>().enabled){
            StartCoroutine(TestAdReadyness());
        }
    }

    void OnDisable(){
        StopAllCoroutines();
    }
}
