/*
 * Awake makes this the shared Instance, and TrackCivilians appends to the list without checking
 * for duplicates.
 */
using System.Collections.Generic;
using UnityEngine;

public class Radar : MonoBehaviour
{
    public static Radar Instance;

    public List<GameObject> trackedCivilians = new List<GameObject>();

    void Awake()
    {
        Instance = this;
    }

    public void TrackCivilians(GameObject civilian)
    {
        trackedCivilians.Add(civilian);
    }
}
