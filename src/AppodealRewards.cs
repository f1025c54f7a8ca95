/*
 * Grants the reward for a finished incentivized video. ShowReward or ShowRewardBuddy sets the
 * static GameManager.isGren flag before showing the ad, and the listener registered in Start reads
 * it to choose between unlocking the buddy and adding grenades. Grenades are saved under the
 * "grenades" PlayerPrefs key and shown in the shop label, and a new ad is fetched. In the menu
 * scene, Start also rolls the first reward amount and restarts the camera and menu animators when
 * ApplicationModel1.showAd is 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Heyzap;
using UnityEngine.SceneManagement;

public class AppodealRewards : MonoBehaviour {

    public GameObject showReward, rewButton, buddyRew, buddyImg;
    public TextMeshProUGUI grenAmountShop;
    public Text grenButText;

    void Start () {
        if(SceneManager.GetActiveScene().name=="menu"){
            RandomizeReward();
            if(ApplicationModel1.showAd==1){
                GameObject.Find("CAM").GetComponent<Animator>().enabled = true;
                GameObject.Find("Menu").GetComponent<Animator>().enabled = true;
                ApplicationModel1.showAd = 0;
            }
        }
        // The delegate captures this instance, so it reads rewGrens and timesWatched as they are
        // when the ad finishes, not as they were when Start ran.
        HZIncentivizedAd.AdDisplayListener listener = delegate(string adState, string adTag) {
        if (adState.Equals("incentivized_result_complete")) {
                // The user has watched the entire video and should be given a reward
                if(GameManager.isGren==false){
                    buddyRew.SetActive(false);
                    GameManager.isBuddy = true;
                    if(buddyImg){
                        buddyImg.SetActive(true);
                    }
                    GameManager.Instance.GiveBuddy();
                    return;
                }
                timesWatched++;
                if(rewGrens==1){
                    showReward.GetComponent<TextMeshProUGUI>().text = "+" + rewGrens + " Grenade";
                }
                else{
                    showReward.GetComponent<TextMeshProUGUI>().text = "+" + rewGrens + " Grenades";
                }
                showReward.SetActive(true);
                // With 5 grenades saved and a reward of 3, the stored value becomes 8; with no key
                // yet, it becomes just the reward.
                if(PlayerPrefs.HasKey("grenades")){
                    PlayerPrefs.SetInt("grenades",PlayerPrefs.GetInt("grenades")+rewGrens);
                }
                else{
                    PlayerPrefs.SetInt("grenades",rewGrens);
                }
                grenAmountShop.text = PlayerPrefs.GetInt("grenades").ToString();
                HZIncentivizedAd.Fetch();
                // Only grenade rewards count here, so the button is hidden after the second one;
                // until then a fresh amount is rolled for the next offer.
                if(timesWatched>=2){
                    rewButton.SetActive(false);
                }
                else{
                    RandomizeReward();
                }
            }
            if (adState.Equals("incentivized_result_incomplete")) {
                // The user did not watch the entire video and should not be given a reward
            }
        };

        HZIncentivizedAd.SetDisplayListener(listener);
    }

    void OnEnable(){

    }

    void OnDisable(){

    }

    IEnumerator ShowAdStart(){
        yield return new WaitForSeconds(1f);
    }

    void RandomizeReward(){
        // The integer overload excludes the upper bound, so roll is 0 to 3 and only 1 of those 4
        // values gives 3 grenades.
        int roll = Random.Range(0,4);
        if(roll==1){
            grenButText.text = "Watch a video and get 3 grenades!";
            rewGrens = 3;
        }
        else{
            grenButText.text = "Watch a video and get 2 grenades!";
            rewGrens = 2;
        }
    }
    
    public void ShowInterstitial(){

    }

    public void ShowVideo(){

    }

    public void ShowRewardBuddy(){
        // The flag must be set before Show, because the listener checks it only when the ad
        // completes.
        GameManager.isGren = false;
        HZIncentivizedAd.Show();
    }
    /// <summary>
    /// The default of 2 applies outside the menu scene, where Start never rolls a reward.
    /// </summary>
    int rewGrens = 2;
    int timesWatched = 0;

    public void ShowReward(){
        GameManager.isGren = true;
        HZIncentivizedAd.Show();
    }
    

}
