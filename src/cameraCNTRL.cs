/*
 * Died only disables this component.
 */
using UnityEngine;

public class cameraCNTRL : MonoBehaviour
{
    public void Died()
    {
        enabled = false;
    }
}
