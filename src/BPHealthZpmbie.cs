/*
 * On Start each zombie joins the level controller's enemy list, and both damage methods subtract
 * from health. The first time health reaches zero or below, the zombie leaves that list, raises
 * EnemyDied with the killer's number and is destroyed 3 seconds later.
 */
using UnityEngine;

/// <summary>
/// A zombie's health, on its root.
/// </summary>
public class BPHealthZpmbie : MonoBehaviour
{
    public float health;
    bool isDead;

    void Start()
    {
        GameManager.Instance.lvlController.enemiesList.Add(gameObject);
    }

    public void DecreaseHealth(float damage, Transform part, float force, Vector3 direction, int killer)
    {
        DecreaseHealthBuddy(damage, force, direction, killer);
    }

    public void DecreaseHealthBuddy(float damage, float force, Vector3 direction, int killer)
    {
        health -= damage;
        // The death steps run only once.
        if (health <= 0 && !isDead)
        {
            isDead = true;
            GameManager.Instance.lvlController.enemiesList.Remove(gameObject);
            RelayEvents.RaiseEvent(RelayEvents.CurrentEvent.EnemyDied, transform, killer);
            Destroy(gameObject, 3);
        }
    }
}
