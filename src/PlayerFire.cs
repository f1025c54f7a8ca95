/*
 * Fires the player's shotgun or AK47 from aimTarget with raycasts, spending clip ammo and
 * refilling the clip from reserve. StartFire starts one Fire coroutine for the weapon in curWeapon
 * at that moment, and StopFire stops it. StopFire therefore needs a prior StartFire, and a weapon
 * change takes effect only on the next StartFire. Hits on layer 14 get pooled blood and damage on
 * the root's BPHealthZpmbie, layer 17 objects explode, and other hits get a pooled ground effect.
 * Reload runs as its own coroutine started by name, so stopping fire does not stop a reload in
 * progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerFire : MonoBehaviour {

    public ParticleSystem muzzleFireShotgun, muzzleFireAK47;
    public AudioClip shotgunShot, ak47Shot, reload, reloadShotgun;
    public GameObject _sparks, _blood, _bloodSplat;

    /// <summary>
    /// Damage scale for a single shotgun pellet, set on each hit from its distance.
    /// </summary>
    float shotgunMultiplier;
    [HideInInspector] public PlayerControl.Weapon curWeapon;
    Vector3 dir;
    /// <summary>
    /// Built once in Start from the aim axes of that moment; Fire uses only its length of 5 and
    /// recomputes each direction from the current aim.
    /// </summary>
    Vector3[] shotGunBlast;
    public Transform aimTarget;

    IEnumerator fireCR;
    AudioSource _playerASource;

    public float shotgunDistance = 20f;

    /// <summary>
    /// Seconds between shots: the shotgun fires every 0.8 s and the AK47 every 0.13 s, about 7.7
    /// shots a second, so a full 50-round clip empties in about 6.5 s.
    /// </summary>
    float fireRateShotGun = 0.8f, fireRateBatong = 1f, fireRateAK47 = 0.13f;

    /// <summary>
    /// Each TotAmmo holds the reserve outside the clip, which Reload drains into the clip.
    /// </summary>
    int shotgunAmmo = 8, shotgunClipSize = 8;
    [HideInInspector] public int shotgunTotAmmo = 8;
    int ak47Ammo = 50, ak47ClipSize = 50;
    [HideInInspector] public int ak47TotAmmo = 50;
    float nextFire;


    // Use this for initialization
    void Start()
    {
        shotGunBlast = new Vector3[] { aimTarget.forward, aimTarget.forward * 25 - aimTarget.up, aimTarget.forward * 25 + aimTarget.up, aimTarget.forward * 25 + aimTarget.right, aimTarget.forward * 25 - aimTarget.right };
        _playerASource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartFire()
    {
        fireCR = Fire();
        StartCoroutine(fireCR);
    }

    public void StopFire()
    {
        StopCoroutine(fireCR);
    }

    IEnumerator Fire()
    {

        switch (curWeapon)
        {
            case PlayerControl.Weapon.shotgun:
                while (true)
                {
                    // An empty clip fires nothing and waits for Reload, or for good when no
                    // reserve is left.
                    if (shotgunAmmo == 0)
                    {
                        yield return null;
                        continue;
                    }
                    shotgunAmmo--;
                    // Reload starts the moment the last round leaves, so the empty-clip wait lasts
                    // the reload's 0.8 s. With no reserve left, Reload is never started.
                    if (shotgunAmmo == 0 && shotgunTotAmmo > 0)
                    {
                        StartCoroutine("Reload");
                    }
                    _playerASource.PlayOneShot(shotgunShot);
                    muzzleFireShotgun.Emit(1);
                    for (int i = 0; i < shotGunBlast.Length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                dir = aimTarget.forward;
                                break;
                            case 1:
                                // Four pellets tilt off forward by one unit against 25, about 2.3
                                // degrees up, down, right and left, since Transform axes have unit
                                // length.
                                dir = ((aimTarget.forward * 25) - aimTarget.up);
                                break;
                            case 2:
                                dir = ((aimTarget.forward * 25) + aimTarget.up);
                                break;
                            case 3:
                                dir = ((aimTarget.forward * 25) + aimTarget.right);
                                break;
                            case 4:
                                dir = ((aimTarget.forward * 25) - aimTarget.right);
                                break;
                        }
                        RaycastHit hit;
                        if (Physics.Raycast(aimTarget.position, dir, out hit, Mathf.Infinity))
                        {
                            //if shot zombie
                            if (hit.collider.gameObject.layer == 14)
                            {
                                // Damage scales with closeness: shotgunDistance 20 over a hit
                                // distance of 10 gives 2, over 40 gives 0.5, and under 5 units the
                                // clamp holds it at 4.
                                shotgunMultiplier = Mathf.Clamp(shotgunDistance / hit.distance, 0, 4);
                                ObjectPoolController.Instance.GiveGunBlood(hit.point, transform.rotation * Quaternion.Euler(180, 0, 0), hit.transform, 0);
                                hit.transform.root.GetComponent<BPHealthZpmbie>().DecreaseHealth(shotgunMultiplier, hit.transform, 1, aimTarget.forward, 1);

                                // After a zombie hit the loop waits one frame, so the remaining
                                // pellets are cast along the aim of the next frame.
                                yield return 0;
                            }
                            else if (hit.collider.gameObject.layer == 17) //Explode
                            {
                                hit.transform.GetComponent<Grenade_explosion>().Explode();
                            }
                            else if(hit.collider.gameObject.layer != 18)//if not ether shot
                            {
                                ObjectPoolController.Instance.GiveGroundShot(hit.point, Quaternion.identity);
                            }
                        }
                    }
                    yield return new WaitForSeconds(fireRateShotGun);
                }
            case PlayerControl.Weapon.ak47:
                // The first AK47 round leaves 0.15 s after StartFire.
                yield return new WaitForSeconds(0.15f);
                while (true)
                {
                    if (ak47Ammo == 0)
                    {
                        yield return null;
                        continue;
                    }
                    ak47Ammo--;
                    if (ak47Ammo == 0 && ak47TotAmmo > 0)
                    {
                        StartCoroutine("Reload");
                    }
                    _playerASource.PlayOneShot(ak47Shot);
                    muzzleFireAK47.Emit(1);
                    dir = aimTarget.forward;
                    ObjectPoolController.Instance.GiveBulletLineFriend(aimTarget.position, Quaternion.LookRotation(dir));
                    RaycastHit hit;
                    if (Physics.Raycast(aimTarget.position, dir, out hit, Mathf.Infinity))
                    {
                        if (hit.collider.gameObject.layer == 14)
                        {
                            ObjectPoolController.Instance.GiveGunBlood(hit.point, transform.rotation * Quaternion.Euler(180, 0, 0), hit.transform, 0);
                            // Each rifle hit deals a fixed 1.5, unlike the distance-scaled shotgun
                            // value.
                            hit.transform.root.GetComponent<BPHealthZpmbie>().DecreaseHealth(1.5f, hit.transform, 0.3f, aimTarget.forward, 1);

                        }
                        else //if not zombie
                        {
                            ObjectPoolController.Instance.GiveGroundShot(hit.point, Quaternion.identity);
                        }
                    }
                    yield return new WaitForSeconds(fireRateAK47);
                }
            // Any other weapon waits 0.1 s, and the coroutine then ends without firing.
            default:
                yield return new WaitForSeconds(0.1f);
                break;
        }

    }

    /// <summary>
    /// Refills whichever weapon is current when Reload starts, after the same 0.8 s wait for both
    /// weapons. Example: an empty AK47 clip with 120 in reserve ends at 50 and 70; with 30 in
    /// reserve it ends at 30 and 0.
    /// </summary>
    IEnumerator Reload()
    {
        bool rifle = curWeapon == PlayerControl.Weapon.ak47;
        _playerASource.PlayOneShot(rifle ? reload : reloadShotgun);
        yield return new WaitForSeconds(fireRateShotGun);
        // The weapon's clip fills up to its size from its reserve, as far as that goes.
        while (rifle && ak47Ammo < ak47ClipSize && ak47TotAmmo > 0)
        {
            ak47Ammo++;
            ak47TotAmmo--;
        }
        while (!rifle && shotgunAmmo < shotgunClipSize && shotgunTotAmmo > 0)
        {
            shotgunAmmo++;
            shotgunTotAmmo--;
        }
    }
}
