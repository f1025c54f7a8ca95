/*
 * Died stops the PlayerFire found on this object or its children, then disables this script.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    public enum Weapon
    {
        shotgun,
        ak47,
        batong
    }

    public void Died()
    {
        GetComponentInChildren<PlayerFire>().StopFire();
        enabled = false;
    }
}
