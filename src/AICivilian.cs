/*
 * Runs a civilian NPC that exists only if GameManager.isBuddy is set when it wakes, and clears
 * that flag; otherwise it hides itself and its health bar and leaves the civilian target list. On
 * start it scales max health by the saved level and registers with the radar after half a second.
 * Damage lowers health, plays sounds and updates the bar. At zero it plays the death animation,
 * detaches its waypoint, stops its AIProtector and destroys itself after three seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class AICivilian : MonoBehaviour
{
	public GameObject healthGO;
	Image healthBar;

	public float health;
	public float max_health = 100;
	float hitDelay = 0.5f;
	float hurtDelay = 3;
	public Transform waypoint;

	Animator anim;
	float lastHitTime, lastHurttime;

	AudioSource asource;
	public AudioClip[] hits, hurts, died;

	GameObject waveObj;
	TMPro.TextMeshProUGUI waveTxt;

    LEVELCNTRL lvlController;
    AIProtector protector;
	void Awake()
	{
		if (!GameManager.isBuddy)
		{
			gameObject.SetActive(false);
			healthGO.SetActive(false);
			CivilianMngr.Instance._targets.Remove(gameObject);
		}
		else
			GameManager.isBuddy = false;
	}

    [SerializeField]
    private GameObject hammer, tomahawk;

    private bool isDead = false;
	// Use this for initialization
	void Start()
	{
        protector = GetComponent<AIProtector>();
		int level = PlayerPrefs.GetInt("curLevel");
		// With the default 100, level 3 gives 100 + 27 = 127.
		max_health += (level * 9);
		if(level > 10)
        {
			hammer.SetActive(false);
			tomahawk.SetActive(true);
        }
        health = max_health;

		anim = GetComponent<Animator>();
		if (anim == null) {
			anim = GetComponentInChildren<Animator>();
		}
		Invoke("StartTracking", 0.5f);
		healthGO.SetActive(true);

		healthBar = healthGO.transform.GetChild(0).GetComponent<Image>();
		asource = GetComponentInChildren<AudioSource>();
	}

	void StartTracking()
	{
		Radar.Instance.TrackCivilians(gameObject);
	}

    public static int ragdolls = 0;
	public void Damage(float damage)
	{
		health -= damage;

		asource.PlayOneShot(hits[Random.Range(0, hits.Length)]);
		// Health still drops and a hit sound still plays after death, but the death sequence runs
		// only once.
		if (isDead) return;
		healthBar.fillAmount = (health / max_health);
		if (health <= 0)
		{
            isDead = true;
			asource.Stop();
			asource.PlayOneShot(died[Random.Range(0, died.Length)]);
			anim.SetTrigger("die");
			CivilianMngr.Instance._targets.Remove(gameObject);
			if (waypoint)
			{
				waypoint.parent = null;
			}
            protector.StopAllCoroutines();
            protector.CancelInvoke();
            protector.enabled = false;
			Destroy(gameObject, 3);

		}
		else
		{
			SetHit();
			if (Time.time > lastHurttime && asource)
			{
				asource.PlayOneShot(hurts[Random.Range(0, hurts.Length)]);
				// Hurt sounds are spaced at least hurtDelay (3 seconds) apart.
				lastHurttime = Time.time + hurtDelay;
			}
		}
	}
	void SetHit()
	{

		if (Time.time > lastHitTime)
		{
			lastHitTime = Time.time + hitDelay;
		}
	}
}
