using UnityEngine;

public class RelayEvents
{
    public enum CurrentEvent
    {
        EnemyDied
    }

    // The event, the enemy's root transform and who killed it: 1 the player, 2 and 3 the companions.
    public static event System.Action<CurrentEvent, Transform, int> EnemyRemoved;

    public static void RaiseEvent(CurrentEvent currEvent, Transform t, int killer)
    {
        if (EnemyRemoved != null)
        {
            EnemyRemoved(currEvent, t, killer);
        }
    }
}
