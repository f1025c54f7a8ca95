using System.Collections.Generic;
using UnityEngine;

public class CivilianMngr : MonoBehaviour
{
    public static CivilianMngr Instance;

    // The civilians the zombies may go for.
    public List<GameObject> _targets = new List<GameObject>();

    void Awake()
    {
        Instance = this;
    }
}
