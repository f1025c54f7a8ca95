/*
 * Three public methods place an effect copy at a point and rotation. Each reuses an inactive copy
 * of the same prefab if there is one and otherwise instantiates a new one. A coroutine hides every
 * copy after lifetime seconds, which frees it for reuse; blood copies are also parented to the hit
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out pooled copies of the hit effects and puts them back after a short lifetime.
/// </summary>
public class ObjectPoolController : MonoBehaviour
{
    public static ObjectPoolController Instance;

    public GameObject[] gunBloods;
    public GameObject groundShot, bulletLineFriend;
    public int lifetime = 1;
    List<GameObject> pool = new List<GameObject>();

    void Awake()
    {
        Instance = this;
    }

    public void GiveGunBlood(Vector3 point, Quaternion rotation, Transform parent, int kind)
    {
        Give(gunBloods[kind], point, rotation).parent = parent;
    }

    public void GiveGroundShot(Vector3 point, Quaternion rotation)
    {
        Give(groundShot, point, rotation);
    }

    public void GiveBulletLineFriend(Vector3 point, Quaternion rotation)
    {
        Give(bulletLineFriend, point, rotation);
    }

    Transform Give(GameObject prefab, Vector3 point, Quaternion rotation)
    {
        // A copy left under a destroyed zombie is gone with it.
        GameObject copy = pool.Find(p => p && !p.activeSelf && p.name == prefab.name + "(Clone)");
        if (copy == null)
        {
            copy = Instantiate(prefab, point, rotation);
            pool.Add(copy);
        }
        else
        {
            copy.transform.parent = null;
            copy.transform.position = point;
            copy.transform.rotation = rotation;
            copy.SetActive(true);
        }
        StartPutPool(copy.transform, lifetime);
        return copy.transform;
    }

    public void StartPutPool(Transform t, int seconds)
    {
        StartCoroutine(PutPool(t, seconds));
    }

    IEnumerator PutPool(Transform t, int seconds)
    {
        // With zero or fewer seconds the copy is hidden at once, within the StartCoroutine call
        // itself.
        if (seconds > 0)
        {
            yield return new WaitForSeconds(seconds);
        }
        // Skips a copy that has already been destroyed.
        if (t)
        {
            t.gameObject.SetActive(false);
        }
    }
}
