using UnityEngine;
using Heyzap;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public static bool isBuddy, isGren;

    public LEVELCNTRL lvlController;
    // The level's buddy and game-over panel; the menu has neither.
    public GameObject buddy, gameOverPanel;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The first rewarded video; AppodealRewards fetches the next one after each reward.
        HZIncentivizedAd.Fetch();
    }

    /// <summary>
    /// In the menu the isBuddy flag alone carries the buddy into the next level.
    /// </summary>
    public void GiveBuddy()
    {
        if (buddy)
        {
            buddy.SetActive(true);
        }
    }

    void GameOver()
    {
        gameOverPanel.SetActive(true);
    }
}
