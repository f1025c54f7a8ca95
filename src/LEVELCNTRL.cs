using System.Collections.Generic;
using UnityEngine;

public class LEVELCNTRL : MonoBehaviour
{
    public List<GameObject> enemiesList = new List<GameObject>();
    public int currentWP;
    public int waypointCount;
    public GameObject levelCompletePanel;

    /// <summary>
    /// Reaching the last waypoint completes the day: "FirstMonthCompleted" counts the completed
    /// days, and curLevel counts from 0.
    /// </summary>
    public void WaypointReached()
    {
        if (currentWP >= waypointCount)
        {
            int day = PlayerPrefs.GetInt("curLevel") + 1;
            if (day > PlayerPrefs.GetInt("FirstMonthCompleted"))
            {
                PlayerPrefs.SetInt("FirstMonthCompleted", day);
            }
            levelCompletePanel.SetActive(true);
        }
    }
}
