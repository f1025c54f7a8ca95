/*
 * Runs the main-menu shop and menu transitions, keeping all progress in PlayerPrefs: cash, grenade
 * count, a "weapons" string of owned item digits, one key per bought weapon, and
 * "FirstMonthCompleted" for days cleared. A purchase takes two calls. ActivateConfirm or
 * ActivateGrenadeConfirm checks ownership, unlock day and cash, shows a confirm panel and stores
 * the chosen item id under "buy". BuyStuff later reads "buy", checks again and charges. Increase
 * and Decrease set the grenade quantity shown in grenAmount, which BuyStuff parses back as the
 * count to buy. Start must run first, as it finds the cash label, animators and audio source the
 * other methods use.
 */
using UnityEngine;
using TMPro;

public class MenuControl : MonoBehaviour
{
    Animator shopAnim;
    Animator levelAnim;
    Animator camAnim;
    TextMeshProUGUI cashText;

    /// <summary>
    /// Prices for each buyable item, set in the Inspector; AdjustGrenPrize overwrites grenPrize for
    /// most completed-day counts.
    /// </summary>
    public int hammersPrize;
    public int sammutinPrize;
    public int axePrize;
    public int swordPrize;
    public int grenPrize;
    public int tomasPrize;

    /// <summary>
    /// Equipment objects that BuyStuff switches on once the matching weapon is bought.
    /// </summary>
    public GameObject hammerEqu;
    public GameObject fireEqu;
    public GameObject axeEqu;
    public GameObject tomasEqu;
    public GameObject swordEqu;
    AudioSource aSource;
    /// <summary>
    /// confirm is the single-item purchase panel, with its question in askText; confirmGren is the
    /// grenade panel, whose quantity and cost labels are grenAmount and grenCost.
    /// </summary>
    public GameObject confirm;
    public GameObject confirmGren;
    public TextMeshProUGUI grenAmount, grenCost, grenAmountShop, askText;

    /// <summary>
    /// Days completed, read from "FirstMonthCompleted" in Start; on a first run it stays 0, so the
    /// grenade price tiers apply only from a later launch.
    /// </summary>
    int compLevels;

    public TextMeshProUGUI grenPrizeTMP;

    public AudioClip noFunds, gotNewStuff;
    /// <summary>
    /// Text object that is animated with a "Complete day N to unlock" message when a weapon's
    /// unlock day is not yet reached.
    /// </summary>
    public GameObject completeLevels;
    TextMeshProUGUI compLevelsPro;

    void Start()
    {
        // Scene objects are found by name, so "cash", "shoppi" and "LevelsPanel" must exist and be
        // active when Start runs, or GameObject.Find returns null.
        cashText = GameObject.Find("cash").GetComponent<TextMeshProUGUI>();

        shopAnim = GameObject.Find("shoppi").GetComponent<Animator>();
        levelAnim = GameObject.Find("LevelsPanel").GetComponent<Animator>();
        // The main camera must carry both an Animator and the AudioSource used for every shop
        // sound.
        camAnim = Camera.main.GetComponent<Animator>();
        compLevelsPro = completeLevels.GetComponent<TextMeshProUGUI>();




        aSource = Camera.main.GetComponent<AudioSource>();
        // A missing "grenades" key is taken as a first run: the player gets 1 grenade, weapon "1"
        // as owned and 20 cash.
        if (!PlayerPrefs.HasKey("grenades"))
        {
            PlayerPrefs.SetInt("grenades", 1);
            PlayerPrefs.SetString("weapons", "1");
            PlayerPrefs.SetInt("cash", 20);
        }
        else
        {
            compLevels = PlayerPrefs.GetInt("FirstMonthCompleted");
        }
        grenAmountShop.text = PlayerPrefs.GetInt("grenades").ToString();
        cashText.text = "Cash: " + PlayerPrefs.GetInt("cash") + " $";
        // Runs after compLevels is set, so the grenade price label matches the days completed.
        AdjustGrenPrize();
    }

    /// <summary>
    /// Maps days completed to the grenade price: 3 or 4 give 15, 6 or 7 give 20, 8 to 10 give 35,
    /// and 11 and above give 50. With 0, 1, 2 or 5 the Inspector value of grenPrize stays. For
    /// example, compLevels 9 gives 35 and the label reads "35 $".
    /// </summary>
    void AdjustGrenPrize()
    {
        if (compLevels == 3)
        {
            grenPrize = 15;
        }
        else if (compLevels == 4)
        {
            grenPrize = 15;
        }
        else if (compLevels == 6 || compLevels == 7)
        {
            grenPrize = 20;
        }
        else if (compLevels > 7 && compLevels < 11)
        {
            grenPrize = 35;
        }
        else if (compLevels >= 11)
        {
            grenPrize = 50;
        }
        grenPrizeTMP.text = grenPrize + " $";
    }

    /// <summary>
    /// Sets the camera trigger and the shop panel trigger together; whether this shows or hides the
    /// shop depends on the transitions in the animator controllers.
    /// </summary>
    public void ShowHideShop()
    {
        camAnim.SetTrigger("showShop");
        shopAnim.SetTrigger("sho");
    }

    public void ShowLevels()
    {
        camAnim.SetTrigger("showPlay");
        levelAnim.SetTrigger("show");
    }

    /// <summary>
    /// Item ids are 2 hammers, 3 axe, 4 fire extinguisher, 5 tomahawks and 6 sword. Each case does
    /// nothing if the item's key already exists. For ids 3 to 6 it then blocks until
    /// FirstMonthCompleted reaches day 4, 6, 10 or 14, and only after that compares cash with the
    /// price. The id is stored under "buy" only on success; any other id does nothing.
    /// </summary>
    public void ActivateConfirm(int item)
    {
        switch (item)
        {
            case 2:
                if (PlayerPrefs.HasKey("hammers"))
                {
                    return;
                }
                // Without a "cash" key the player counts as having no funds; the noFunds object is
                // found by name each time and must be active.
                if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= hammersPrize)
                {
                    confirm.SetActive(true);
                    askText.text = "Buy hammers for " + hammersPrize + " $";
                    // The pending choice is kept in PlayerPrefs rather than a field, so it stays
                    // until BuyStuff reads it; Cancel leaves it set.
                    PlayerPrefs.SetInt("buy", item);
                }
                else
                {
                    GameObject.Find("noFunds").GetComponent<Animation>().Play();
                    aSource.PlayOneShot(noFunds);
                }
                break;
            case 3:
                if (PlayerPrefs.HasKey("axe"))
                {
                    return;
                }
                // Days are read fresh from PlayerPrefs here, not from compLevels, so a day
                // finished since Start already counts. Example: FirstMonthCompleted 3 shows the
                // day 4 message and returns before any cash check.
                if (PlayerPrefs.GetInt("FirstMonthCompleted") < 4)
                {
                    completeLevels.GetComponent<Animation>().Play();
                    compLevelsPro.text = "Complete day 4 to unlock";
                    return;
                }
                if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= axePrize)
                {
                    confirm.SetActive(true);
                    askText.text = "Buy axe for " + axePrize + " $";
                    PlayerPrefs.SetInt("buy", item);
                }
                else
                {
                    GameObject.Find("noFunds").GetComponent<Animation>().Play();
                    aSource.PlayOneShot(noFunds);
                }
                break;
            case 4:
                if (PlayerPrefs.HasKey("fire"))
                {
                    return;
                }
                if (PlayerPrefs.GetInt("FirstMonthCompleted") < 6)
                {
                    completeLevels.GetComponent<Animation>().Play();
                    compLevelsPro.text = "Complete day 6 to unlock";
                    return;
                }
                if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= sammutinPrize)
                {
                    confirm.SetActive(true);
                    askText.text = "Buy fire extinguisher for " + sammutinPrize + " $";
                    PlayerPrefs.SetInt("buy", item);
                }
                else
                {
                    GameObject.Find("noFunds").GetComponent<Animation>().Play();
                    aSource.PlayOneShot(noFunds);
                }
                break;
            case 5:
                if (PlayerPrefs.HasKey("tomas"))
                {
                    return;
                }
                if (PlayerPrefs.GetInt("FirstMonthCompleted") < 10)
                {
                    completeLevels.GetComponent<Animation>().Play();
                    compLevelsPro.text = "Complete day 10 to unlock";
                    return;
                }
                if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= tomasPrize)
                {
                    confirm.SetActive(true);
                    askText.text = "Buy tomahawks for " + tomasPrize + " $";
                    PlayerPrefs.SetInt("buy", item);
                }
                else
                {
                    GameObject.Find("noFunds").GetComponent<Animation>().Play();
                    aSource.PlayOneShot(noFunds);
                }
                break;
            case 6:
                if (PlayerPrefs.HasKey("sword"))
                {
                    return;
                }
                if (PlayerPrefs.GetInt("FirstMonthCompleted") < 14)
                {
                    completeLevels.GetComponent<Animation>().Play();
                    compLevelsPro.text = "Complete day 14 to unlock";
                    return;
                }
                if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= swordPrize)
                {
                    confirm.SetActive(true);
                    askText.text = "Buy sword for " + swordPrize + " $";
                    PlayerPrefs.SetInt("buy", item);
                }
                else
                {
                    GameObject.Find("noFunds").GetComponent<Animation>().Play();
                    aSource.PlayOneShot(noFunds);
                }
                break;
        }
    }

    /// <summary>
    /// Stores item under "buy" and resets the order to 1 grenade at one grenade's price. BuyStuff
    /// buys grenades only when "buy" is 0.
    /// </summary>
    public void ActivateGrenadeConfirm(int item)
    {
        // Cash is checked against a single grenade, the smallest possible order.
        if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= grenPrize)
        {
            confirmGren.SetActive(true);
            PlayerPrefs.SetInt("buy", item);
            grenCost.text = grenPrize + "$";
            grenAmount.text = "1";
            PlayerPrefs.SetInt("buy", item);
        }
        else
        {
            GameObject.Find("noFunds").GetComponent<Animation>().Play();
            aSource.PlayOneShot(noFunds);
        }
    }

    /// <summary>
    /// Adds one grenade only if cash covers the enlarged order, that is cash &gt;= amount*grenPrize
    /// + grenPrize. With cash 50 and price 15, an amount of 2 becomes 3 at "45$", while 3 stays at
    /// 3 because 60 &gt; 50. The count lives only in grenAmount.text, so that label must hold a
    /// plain integer.
    /// </summary>
    public void Increase()
    {
        if (PlayerPrefs.GetInt("cash") >= int.Parse(grenAmount.text)*grenPrize+grenPrize)
        {
            grenAmount.text = (int.Parse(grenAmount.text) + 1).ToString();
            grenCost.text = int.Parse(grenAmount.text) * grenPrize +"$";
        }
    }
    /// <summary>
    /// Keeps the order at one grenade or more and recomputes the cost the same way Increase does.
    /// </summary>
    public void Decrease()
    {
        if (int.Parse(grenAmount.text) > 1)
        {
            grenAmount.text = (int.Parse(grenAmount.text) - 1).ToString();
            grenCost.text = int.Parse(grenAmount.text) * grenPrize + "$";
        }
    }

    /// <summary>
    /// Hides both panels. The "buy" key and the grenade quantity stay until the next Activate call
    /// overwrites them.
    /// </summary>
    public void Cancel()
    {
        confirmGren.SetActive(false);
        confirm.SetActive(false);
    }

    /// <summary>
    /// Completes the purchase stored under "buy" by the Activate methods. Each weapon case checks
    /// ownership and cash again, then writes the ownership key, subtracts the price, shows the
    /// equipment object, refreshes the cash label and appends the item digit to "weapons". Unlock
    /// days are not checked again here.
    /// </summary>
    public void BuyStuff()
    {
        switch (PlayerPrefs.GetInt("buy"))
        {
            case 2:
                if (PlayerPrefs.HasKey("hammers"))
                {
                    return;
                }
                if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= hammersPrize)
                {
                    PlayerPrefs.SetString("hammers","hammers");
                    PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash") - hammersPrize);
                    hammerEqu.SetActive(true);
                    GameObject.Find("cash").GetComponent<TextMeshProUGUI>().text = "Cash: "+PlayerPrefs.GetInt("cash")+"$";
                    // Owned weapons are kept as a string of digits: starting from "1", buying the
                    // hammers and then the sword gives "126".
                    PlayerPrefs.SetString("weapons", PlayerPrefs.GetString("weapons") + "2");
                    aSource.PlayOneShot(gotNewStuff);
                }
                else
                {
                    GameObject.Find("noFunds").GetComponent<Animation>().Play();
                }
                break;
            case 3:
                if (PlayerPrefs.HasKey("axe"))
                {
                    return;
                }
                if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= axePrize)
                {
                    PlayerPrefs.SetString("axe", "axe");
                    PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash") - axePrize);
                    axeEqu.SetActive(true);
                    GameObject.Find("cash").GetComponent<TextMeshProUGUI>().text = "Cash: " + PlayerPrefs.GetInt("cash") + "$";
                    PlayerPrefs.SetString("weapons", PlayerPrefs.GetString("weapons") + "3");
                    aSource.PlayOneShot(gotNewStuff);
                }
                else
                {
                    GameObject.Find("noFunds").GetComponent<Animation>().Play();
                }
                break;
            case 4:
                if (PlayerPrefs.HasKey("fire"))
                {
                    return;
                }
                if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= sammutinPrize)
                {
                    PlayerPrefs.SetString("fire", "fire");
                    PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash") - sammutinPrize);
                    fireEqu.SetActive(true);
                    GameObject.Find("cash").GetComponent<TextMeshProUGUI>().text = "Cash: " + PlayerPrefs.GetInt("cash") + "$";
                    PlayerPrefs.SetString("weapons", PlayerPrefs.GetString("weapons") + "4");
                    aSource.PlayOneShot(gotNewStuff);
                }
                else
                {
                    GameObject.Find("noFunds").GetComponent<Animation>().Play();
                }
                break;
            case 5:
                if (PlayerPrefs.HasKey("tomas"))
                {
                    return;
                }
                if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= tomasPrize)
                {
                    PlayerPrefs.SetString("tomas", "tomas");
                    PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash") - tomasPrize);
                    tomasEqu.SetActive(true);
                    GameObject.Find("cash").GetComponent<TextMeshProUGUI>().text = "Cash: " + PlayerPrefs.GetInt("cash") + "$";
                    PlayerPrefs.SetString("weapons", PlayerPrefs.GetString("weapons") + "5");
                    aSource.PlayOneShot(gotNewStuff);
                }
                else
                {
                    GameObject.Find("noFunds").GetComponent<Animation>().Play();
                }
                break;
            case 6:
                if (PlayerPrefs.HasKey("sword"))
                {
                    return;
                }
                if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= swordPrize)
                {
                    PlayerPrefs.SetString("sword", "sword");
                    PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash") - swordPrize);
                    swordEqu.SetActive(true);
                    GameObject.Find("cash").GetComponent<TextMeshProUGUI>().text = "Cash: " + PlayerPrefs.GetInt("cash") + "$";
                    PlayerPrefs.SetString("weapons", PlayerPrefs.GetString("weapons") + "6");
                    aSource.PlayOneShot(gotNewStuff);
                }
                else
                {
                    GameObject.Find("noFunds").GetComponent<Animation>().Play();
                }
                break;
            // Grenades: the quantity is parsed from grenAmount, so buying 3 at 15 takes 45 cash
            // and adds 3 to "grenades". The shop count label is then updated from the stored
            // total.
            case 0:
                if (PlayerPrefs.HasKey("cash") && PlayerPrefs.GetInt("cash") >= grenPrize)
                {
                    PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash") - grenPrize * int.Parse(grenAmount.text));
                    PlayerPrefs.SetInt("grenades", PlayerPrefs.GetInt("grenades") + int.Parse(grenAmount.text));
                    grenAmountShop.text = PlayerPrefs.GetInt("grenades").ToString();
                    GameObject.Find("cash").GetComponent<TextMeshProUGUI>().text = "Cash: " + PlayerPrefs.GetInt("cash") + "$";
                    aSource.PlayOneShot(gotNewStuff);
                }
                else
                {
                    GameObject.Find("noFunds").GetComponent<Animation>().Play();
                }
                break;
        }



    }
}
