/*
 * Drives a friendly companion that escorts the player, hunts the nearest visible enemy from the
 * level controller's list and fights it in melee. Behaviour is a state machine: delFunc holds the
 * current state (Idle, Walk, WPWalking, TrackPlayer, Charge or Attack), and Update2 runs it every
 * 0.13 s. Each state hands over by replacing delFunc and setting the animator's walk or run bool.
 * CheckVisual refreshes line of sight and the squared enemy distance every 0.3 s, and CheckTargets
 * picks an enemy every second. Update turns the character toward moveTarget each frame and lands
 * melee hits on a timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIProtector : MonoBehaviour
{
	public float damage;
	public AudioClip gunShot;
	public ParticleSystem muzzle;
	public Transform eyes;
	public Transform aimTarget;
	public float waitMin;
	public float waitMax;
	public GameObject sniperbullet;
	public LayerMask lmask;
	private Transform _transform;
	public Transform enemy;
	private Vector3 noTargetPos;
	private Animator anim;
	/// <summary>
	/// True when no lmask collider lies between the eyes and a point 1 unit above the player; when
	/// false, following switches to A* path walking.
	/// </summary>
	private bool isVisual;
	public bool reportWP;
	public bool followPlayer;
	private Astar_algorithm _astar;
	private AudioSource _audiosource;
	private bool firing;
	/// <summary>
	/// Running angular velocity for SmoothDampAngle, kept between frames so turning eases in and
	/// out.
	/// </summary>
	private float velocity;
	private const string ATTACK_STICK = "stick";
	private const string ATTACK_KNIFE = "knife";
	private const string ATTACK_DOUBLEKNIFE = "doubleknife";
	private const string ATTACK_BAT = "bat";
	private const string ATTACK_SLEDGE = "sledge";
	private string attackType;
	private float attackTime;
	private float attackStart;
	private float damageAmount;
	private bool attacking;
	protected LEVELCNTRL lvlController;
	private bool walk;
	private CharacterController cc;
	private bool shooting;
	public Transform[] waypoints;
	public Transform curWP;
	private int idxWP;
	private int finishWP = 1;
	/// <summary>
	/// Current behaviour state, invoked by Update2; states replace it to hand over control.
	/// </summary>
	private DelFunc delFunc;
	public GameObject _blood;
	/// <summary>
	/// Compared with squared distances, so 100 means enemies within 10 units are considered.
	/// </summary>
	public float rangeSq = 100f;
	private Transform clone;
	private Transform closest;
	private float distance;
	/// <summary>
	/// Squared distance to the enemy, refreshed by CheckVisual and CheckTargets and read by Charge
	/// and Attack.
	/// </summary>
	private float targetDist;
	public float maxRotSpeed = 100f;
	private IEnumerator shootingCR;
	private IEnumerator waitingCR;
	public float minTime = 0.01f;
	[SerializeField]
	private GameObject[] bloods;
	[SerializeField]
	private AudioClip[] hits;
	public Gun gun;
	public Sex sex;
	private float fireRate;
	private float minAccX;
	private float maxAccX;
	private float minAccY;
	private float maxAccY;
	public float speed = 0.5f;
	public bool patrolOn;
	private int killer;
	private Vector3 dir = Vector3.zero;
	/// <summary>
	/// Length of the aim vector before the random offsets are added; larger values shrink the
	/// spread, e.g. a vertical offset of 1 on length 20 tilts a shot by about 2.9 degrees.
	/// </summary>
	public int accuracy = 20;
	private float targetDistSqr;
	public float fireRateSniper = 3f;
	[SerializeField]
	private Transform _player;
	/// <summary>
	/// Compared with a squared distance, so 25 makes Idle start following beyond 5 units;
	/// TrackPlayer stops inside 4 units, and the gap keeps the two from toggling.
	/// </summary>
	public float folPlayerDist = 25f;
	private float gunFMult;
	private YieldInstruction astarWait = new WaitForSeconds(0.5f);
	public List<Transform> _waypoints;
	private int indx;
	/// <summary>
	/// Set while UpdateTrack runs so only one path-refresh loop exists; states that leave path
	/// walking stop it and clear the flag.
	/// </summary>
	private bool coroutineRunning;
	/// <summary>
	/// What LookTarget turns toward and WPWalking measures arrival against: the player, an A* node
	/// or the enemy.
	/// </summary>
	private Transform moveTarget;
	private IEnumerator aStarCR;
	[SerializeField]
	private float attackRange = 4f;
	/// <summary>
	/// Seconds between melee hits per weapon; the attackStart values give the delay before the
	/// first hit. Start applies only the stick values.
	/// </summary>
	private float attackRateStick = 0.9f;
	private float attackRateKnife = 0.6647f;
	private float attackRateBat = 0.938f;
	private float attackRateDoubleknife = 0.8986f;
	private float attackRateSledge = 1.6235f;
	private float attackStartStick = 0.52f;
	private float attackStartKnife = 0.456f;
	private float attackStartBat = 0.3848f;
	private float attackStartDoubleknife = 0.5994f;
	private float attackStartSledge = 0.6423f;
	public float damageStick = 5f;
	public float damageKnife = 5f;
	public float damageBat = 10f;
	public float damageDoubleknife = 15f;
	public float damageSledge = 25f;
	private float attackRate = 1.3f;
	/// <summary>
	/// Start adds 0.15 per level, e.g. level 4 gives 1.1 + 0.6 = 1.7 per hit.
	/// </summary>
	private float meleeDamage = 1.1f;

	void Start()
	{
		this.attackType = ATTACK_STICK;
		this.attackRate = this.attackRateStick;
		this.attackStart = this.attackStartStick;
		this.meleeDamage += PlayerPrefs.GetInt("curLevel") * 0.15f;
		this._astar = base.GetComponent<Astar_algorithm>();
		this.isVisual = true;
		this.moveTarget = this._player;
		this._transform = base.transform;
		this.anim = base.GetComponent<Animator>();
		// Integer Random.Range excludes the upper bound, so Blend gets 0, 1 or 2.
		this.anim.SetFloat("Blend", Random.Range(0, 3));
		base.InvokeRepeating("Update2", 0.13f, 0.13f);
		base.InvokeRepeating("CheckVisual", 0.2f, 0.3f);
		// CheckTargets first runs after 2 s, so no enemy is picked before then.
		base.InvokeRepeating("CheckTargets", 2f, 1f);
		this._audiosource = base.GetComponent<AudioSource>();
		this.lvlController = GameManager.Instance.lvlController;
		// Assigned waypoints take priority over followPlayer; with neither, the companion waits in
		// Idle. The parent's CharacterController is enabled only for the moving modes.
		if (this.waypoints.Length > 0)
		{
			this.cc = base.transform.GetComponentInParent<CharacterController>();
			this.cc.enabled = true;
			this.delFunc = new DelFunc(this.Walk);
			this.walk = true;
			// Speed above 1.7 selects the run bool instead of walk; every state repeats this test
			// so starting and stopping touch the same bool.
			if (this.speed > 1.7f)
			{
				this.anim.SetBool("run", true);
			}
			else
			{
				this.anim.SetBool("walk", true);
			}
			this.curWP = this.waypoints[0];
			this.finishWP = this.waypoints.Length - 1;
		}
		else if (this.followPlayer)
		{
			this.cc = base.transform.GetComponentInParent<CharacterController>();
			this.cc.enabled = true;
			this.delFunc = new DelFunc(this.TrackPlayer);
			this.walk = true;
			if (this.speed > 1.7f)
			{
				this.anim.SetBool("run", true);
			}
			else
			{
				this.anim.SetBool("walk", true);
			}
		}
		else
		{
			this.delFunc = new DelFunc(this.Idle);
		}
		switch (this.sex)
		{
		case Sex.guy:
			this.killer = 2;
			break;
		case Sex.girl:
			this.killer = 3;
			break;
		}
		// Each gun sets hit-force multiplier, delay between shots and aim offset ranges; shotGun
		// and batong have no case and keep these at zero.
		switch (this.gun)
		{
		case Gun.pistol:
			this.gunFMult = 0.5f;
			this.fireRate = 0.7f;
			this.minAccX = -0.5f;
			this.maxAccX = 0.5f;
			this.minAccY = -1f;
			this.maxAccY = 1f;
			break;
		case Gun.ak47:
			this.gunFMult = 0.7f;
			this.fireRate = 0.2f;
			this.minAccX = -0.6f;
			this.maxAccX = 0.6f;
			this.minAccY = -1f;
			this.maxAccY = 1f;
			break;
		case Gun.sniper:
			this.gunFMult = 1.2f;
			this.fireRate = this.fireRateSniper;
			this.minAccX = -0.4f;
			this.maxAccX = 0.4f;
			this.minAccY = -0.6f;
			this.maxAccY = 0.6f;
			break;
		}
	}

	void OnEnable()
	{
		RelayEvents.EnemyRemoved += this.CheckForEvents;
	}

	void OnDisable()
	{
		RelayEvents.EnemyRemoved -= this.CheckForEvents;
	}

	/// <summary>
	/// Stops this component's coroutines and disables it when t is this object's parent.
	/// </summary>
	private void FriendDied(Transform t)
	{

		if (t == base.transform.parent)
		{
			base.StopAllCoroutines();
			base.enabled = false;
		}
	}

	public void SetWaitTime(int min, int max)
	{
		this.waitMin = min;
		this.waitMax = max;
	}

	/// <summary>
	/// Acts only while stopped: ends the pause begun by Walk at once and resumes the route.
	/// </summary>
	public void InterruptWait()
	{
		if (!this.walk)
		{
			base.StopCoroutine(this.waitingCR);
			this.walk = true;
			if (this.speed > 1.7f)
			{
				this.anim.SetBool("run", true);
			}
			else
			{
				this.anim.SetBool("walk", true);
			}
			this.delFunc = new DelFunc(this.Walk);
		}
	}

	/// <summary>
	/// Leaves for Charge on an enemy or, when following, once the player is beyond folPlayerDist;
	/// with the player in sight it steers straight at them, otherwise it starts an A* refresh and
	/// walks the path.
	/// </summary>
	private void Idle()
	{
		if (this.enemy)
		{
			this.walk = true;
			if (this.speed > 1.7f)
			{
				this.anim.SetBool("run", true);
			}
			else
			{
				this.anim.SetBool("walk", true);
			}
			this.delFunc = new DelFunc(this.Charge);
		}
		else if (this.followPlayer && this._player)
		{
			if ((base.transform.position - this._player.position).sqrMagnitude > this.folPlayerDist)
			{
				this.walk = true;
				if (this.speed > 1.7f)
				{
					this.anim.SetBool("run", true);
				}
				else
				{
					this.anim.SetBool("walk", true);
				}
				if (this.isVisual)
				{
					this.delFunc = new DelFunc(this.TrackPlayer);
					this.moveTarget = this._player;
				}
				else
				{
					this.aStarCR = this.UpdateTrack(this._player);
					base.StartCoroutine(this.aStarCR);
					this.delFunc = new DelFunc(this.WPWalking);
				}
			}
		}
	}

	/// <summary>
	/// Walks an A* path one node at a time. An enemy, regained sight of the player or a used-up
	/// path each stop the refresh and hand over to Charge or TrackPlayer.
	/// </summary>
	private void WPWalking()
	{
		if (this.enemy)
		{
			if (this.coroutineRunning)
			{
				base.StopCoroutine(this.aStarCR);
				this.coroutineRunning = false;
			}
			if (this.speed > 1.7f)
			{
				this.anim.SetBool("run", true);
			}
			else
			{
				this.anim.SetBool("walk", true);
			}
			this.delFunc = new DelFunc(this.Charge);
		}
		else if (this.isVisual)
		{
			if (this.coroutineRunning)
			{
				base.StopCoroutine(this.aStarCR);
				this.coroutineRunning = false;
			}
			if (!this.enemy)
			{
				if (this.speed > 1.7f)
				{
					this.anim.SetBool("run", true);
				}
				else
				{
					this.anim.SetBool("walk", true);
				}
				this.delFunc = new DelFunc(this.TrackPlayer);
				this.moveTarget = this._player;
			}
		}
		else if (this._waypoints != null && this.indx < this._waypoints.Count)
		{
			// A node counts as reached within squared distance 3 (about 1.73 units).
			if ((this._transform.position - this.moveTarget.position).sqrMagnitude < 3f)
			{
				this.indx++;
				// After the last node indx equals Count, so the next tick takes the final branch.
				if (this.indx < this._waypoints.Count)
				{
					this.moveTarget = this._waypoints[this.indx];
				}
			}
		}
		else
		{
			if (this.coroutineRunning)
			{
				base.StopCoroutine(this.aStarCR);
				this.coroutineRunning = false;
			}
			if (!this.enemy)
			{
				this.delFunc = new DelFunc(this.TrackPlayer);
				if (this.speed > 1.7f)
				{
					this.anim.SetBool("run", true);
				}
				else
				{
					this.anim.SetBool("walk", true);
				}
				this.moveTarget = this._player;
			}
		}
	}

	/// <summary>
	/// Heads straight for the player and returns to Idle inside 4 units (squared 16). Both tests
	/// run in one tick, so losing sight can override that Idle hand-off with path walking.
	/// </summary>
	private void TrackPlayer()
	{
		if (this.enemy)
		{
			if (this.coroutineRunning)
			{
				base.StopCoroutine(this.aStarCR);
				this.coroutineRunning = false;
			}
			if (this.speed > 1.7f)
			{
				this.anim.SetBool("run", true);
			}
			else
			{
				this.anim.SetBool("walk", true);
			}
			this.delFunc = new DelFunc(this.Charge);
		}
		else
		{
			if (this._player && (base.transform.position - this._player.position).sqrMagnitude < 4f * 4f)
			{
				this.walk = false;
				if (this.speed > 1.7f)
				{
					this.anim.SetBool("run", false);
				}
				else
				{
					this.anim.SetBool("walk", false);
				}
				this.anim.SetFloat("Blend", Random.Range(0, 3));
				this.delFunc = new DelFunc(this.Idle);
			}
			if (!this.isVisual && !this.coroutineRunning)
			{
				this.aStarCR = this.UpdateTrack(this._player);
				base.StartCoroutine(this.aStarCR);
				if (this.speed > 1.7f)
				{
					this.anim.SetBool("run", true);
				}
				else
				{
					this.anim.SetBool("walk", true);
				}
				this.delFunc = new DelFunc(this.WPWalking);
			}
		}
	}

	/// <summary>
	/// Re-plans a path to tgt every 0.5 s while tgt exists, restarting at the first node each time;
	/// a null result leaves moveTarget as it was and sends WPWalking to its final branch.
	/// </summary>
	private IEnumerator UpdateTrack(Transform tgt)
	{
		// The early exit keeps a second call from starting a parallel loop.
		if (this.coroutineRunning)
		{
			yield break;
		}
		this.coroutineRunning = true;
		while (tgt)
		{
			this._waypoints = this._astar.ExecuteAstar(tgt);
			this.indx = 0;
			if (this._waypoints != null)
			{
				this.moveTarget = this._waypoints[0];
			}
			yield return this.astarWait;
		}
	}

	/// <summary>
	/// Ends the chase in Idle when the enemy is gone; otherwise waits for targetDist to drop under
	/// attackRange, then starts the attack animation and schedules the first hit attackStart
	/// seconds ahead for Update.
	/// </summary>
	private void Charge()
	{
		if (this.enemy == null)
		{
			this.walk = false;
			if (this.speed > 1.7f)
			{
				this.anim.SetBool("run", false);
			}
			else
			{
				this.anim.SetBool("walk", false);
			}
			this.moveTarget = this._player;
			this.anim.SetFloat("Blend", Random.Range(0, 3));
			this.delFunc = new DelFunc(this.Idle);
		}
		else if (this.targetDist < this.attackRange)
		{
			this.delFunc = new DelFunc(this.Attack);
			if (this.speed > 1.7f)
			{
				this.anim.SetBool("run", false);
			}
			else
			{
				this.anim.SetBool("walk", false);
			}
			this._audiosource.Stop();
			this.anim.SetBool(this.attackType, true);
			this.attackTime = Time.time + this.attackStart;
			this.attacking = true;
		}
	}

	/// <summary>
	/// Ends the attack when the enemy is gone or beyond attackRange + 1 in squared units; the extra
	/// 1 keeps it from flickering between Charge and Attack at the edge.
	/// </summary>
	private void Attack()
	{
		if (this.enemy == null)
		{
			this.moveTarget = this._player;
			this.anim.SetBool(this.attackType, false);
			this.attacking = false;
			// attacking is already false here, so this scan may set a new enemy before Charge
			// runs.
			this.CheckTargets();
			if (this.speed > 1.7f)
			{
				this.anim.SetBool("run", true);
			}
			else
			{
				this.anim.SetBool("walk", true);
			}
			this.delFunc = new DelFunc(this.Charge);
		}
		else if (this.targetDist > this.attackRange + 1f)
		{
			if (this.speed > 1.7f)
			{
				this.anim.SetBool("run", true);
			}
			else
			{
				this.anim.SetBool("walk", true);
			}
			this.delFunc = new DelFunc(this.Charge);
			this.anim.SetBool(this.attackType, false);
			this.attacking = false;
		}
	}

	/// <summary>
	/// Advances when within squared distance 2 (about 1.41 units) of curWP, reporting each step
	/// through currentWP and WaypointReached. With 3 waypoints idxWP goes 1, 2, then 3 equals
	/// Length, which stops in Idle or, with patrolOn, wraps to the first waypoint and resets
	/// currentWP to 0.
	/// </summary>
	private void Walk()
	{
		if (this.waypoints.Length > this.idxWP && (base.transform.position - this.curWP.position).sqrMagnitude < 2f)
		{
			this.idxWP++;
			if (this.waypoints.Length == this.idxWP)
			{
				if (!this.patrolOn)
				{
					this.walk = false;
					if (this.speed > 1.7f)
					{
						this.anim.SetBool("run", false);
					}
					else
					{
						this.anim.SetBool("walk", false);
					}
					this.delFunc = new DelFunc(this.Idle);
					this.lvlController.currentWP++;
					this.lvlController.WaypointReached();
					// The return skips the wait below after the final waypoint.
					return;
				}
				this.idxWP = 0;
				this.curWP = this.waypoints[0];
				this.lvlController.currentWP = 0;
				this.lvlController.WaypointReached();
			}
			else
			{
				this.curWP = this.waypoints[this.idxWP];
				this.lvlController.currentWP++;
				this.lvlController.WaypointReached();
			}
			// A wait happens only when waitMax is positive. WaitInWP parks the state in Idle and
			// restores Walk when the timer and any fight begun meanwhile have ended.
			if (this.waitMax > 0f)
			{
				this.waitingCR = this.WaitInWP();
				base.StartCoroutine(this.waitingCR);
			}
		}
	}

	/// <summary>
	/// The float Random.Range may return either bound, so the pause lasts between waitMin and
	/// waitMax seconds.
	/// </summary>
	private IEnumerator WaitInWP()
	{
		this.walk = false;
		if (this.speed > 1.7f)
		{
			this.anim.SetBool("run", false);
		}
		else
		{
			this.anim.SetBool("walk", false);
		}
		this.delFunc = new DelFunc(this.Idle);
		yield return new WaitForSeconds(Random.Range(waitMin, waitMax));
		// A fight begun during the wait is seen through first: Charge clears walk and returns to
		// Idle once the enemy is gone.
		while (this.walk || this.enemy)
		{
			yield return null;
		}
		this.walk = true;
		if (this.speed > 1.7f)
		{
			this.anim.SetBool("run", true);
		}
		else
		{
			this.anim.SetBool("walk", true);
		}
		this.delFunc = new DelFunc(this.Walk);
	}

	/// <summary>
	/// While attacking, each time attackTime passes a hit lands if the enemy is within squared
	/// distance 6.3 (about 2.5 units), and the next swing is scheduled attackRate later, e.g. stick
	/// hits at 0.52 s, then every 0.9 s. A miss still uses up the swing.
	/// </summary>
	private void Update()
	{
		this.LookTarget();
		if (this.attacking && Time.time > this.attackTime)
		{
			if (enemy != null)
			{
				if ((enemy.position - _transform.position).sqrMagnitude < 6.3f)
				{
					Instantiate(this.bloods[0], enemy.position + Vector3.up, Random.rotation);
					// Push direction is forward with up to 1.5 units of sideways spread; at the
					// extreme, forward*2 + right*1.5 points about 37 degrees off.
					enemy.root.GetComponent<BPHealthZpmbie>().DecreaseHealthBuddy(this.meleeDamage, 0.17f, (this._transform.forward * 2f + Random.Range(-1.5f, 1.5f) * this._transform.right).normalized, 1);
					this._audiosource.PlayOneShot(this.hits[Random.Range(0, this.hits.Length)]);
				}
			}
			this.attackTime = Time.time + this.attackRate;
		}
	}

	private void Update2()
	{
		if (this.delFunc != null)
		{
			this.delFunc();
		}
	}

	private void CalculateTDist()
	{
		if (enemy != null)
		{
			this.targetDist = (_transform.position - enemy.position).sqrMagnitude;
		}
	}

	/// <summary>
	/// With an enemy this refreshes targetDist; otherwise, when following, isVisual is true only if
	/// no lmask collider blocks the line from the eyes to 1 unit above the player.
	/// </summary>
	private void CheckVisual()
	{
		if (this.enemy)
		{
			Physics.Linecast(this.eyes.position, this.enemy.position + Vector3.up, this.lmask);
			this.targetDist = (_transform.position - enemy.position).sqrMagnitude;
		}
		else if (this.followPlayer)
		{
			if (Physics.Linecast(this.eyes.position, this._player.position + Vector3.up, this.lmask))
			{
				this.isVisual = false;
			}
			else
			{
				this.isVisual = true;
			}
		}
	}

	/// <summary>
	/// Skipped during shooting or melee so the current target is kept. Picks the nearest enemy
	/// within rangeSq whose line from the eyes to 1 unit above it is clear of lmask; with no match,
	/// the current enemy stays.
	/// </summary>
	private void CheckTargets()
	{
		if (!this.shooting && !this.attacking)
		{
			this.closest = null;
			this.distance = Mathf.Infinity;
			for (int i = 0; i < this.lvlController.enemiesList.Count; i++)
			{
				this.targetDist = (this._transform.position - this.lvlController.enemiesList[i].transform.position).sqrMagnitude;
				if (this.targetDist < this.rangeSq && this.targetDist < this.distance && !Physics.Linecast(this.eyes.position, this.lvlController.enemiesList[i].transform.position + Vector3.up, this.lmask))
				{
					this.closest = this.lvlController.enemiesList[i].transform;
					this.distance = this.targetDist;
				}
			}
			if (this.closest != null)
			{
				this.enemy = this.closest;
				this.isVisual = true;
				// The loop left targetDist holding the last candidate's distance, so it is
				// recomputed for the chosen enemy.
				this.CalculateTDist();
				this.targetDistSqr = (this._transform.position - this.enemy.position).sqrMagnitude;
				this.moveTarget = this.enemy;
				// Shoot clears target state afterwards only when this flag is set.
				this.firing = true;
			}
		}
	}

	/// <summary>
	/// After 2 s (sniper) or 0.9 s, fires every fireRate seconds while the enemy exists, leaving
	/// early if following and the player is over 10 units away (squared 100). A raycast along the
	/// shot applies damage to layer 14 hits; afterwards target state is cleared and a rescan runs.
	/// </summary>
	private IEnumerator Shoot()
	{
		if (this.gun == Gun.sniper)
		{
			yield return new WaitForSeconds(2f);
		}
		else
		{
			yield return new WaitForSeconds(0.9f);
		}
		while (this.enemy)
		{
			if (this.followPlayer && this._player)
			{
				if ((this._player.position - this._transform.position).sqrMagnitude > 100f)
				{
					break;
				}
			}
			if (this.gun == Gun.sniper)
			{
				// The random offsets use the world up and right axes, not the character's.
				this.dir = (this.enemy.position + Vector3.up * 1.3f - this.aimTarget.position).normalized * this.accuracy + Vector3.up * Random.Range(this.minAccY, this.maxAccY) + Vector3.right * Random.Range(this.minAccX, this.maxAccX);
				Instantiate(this.sniperbullet, this.aimTarget.position, Quaternion.LookRotation(this.dir));
			}
			else
			{
				this.dir = (this.enemy.position + Vector3.up * 1.3f - this.aimTarget.position).normalized * this.accuracy + Vector3.up * Random.Range(this.minAccY, this.maxAccY) + Vector3.right * Random.Range(this.minAccX, this.maxAccX);
				ObjectPoolController.Instance.GiveBulletLineFriend(this.aimTarget.position, Quaternion.LookRotation(this.dir));
			}
			this.muzzle.Emit(1);
			this._audiosource.PlayOneShot(this.gunShot);
			RaycastHit hit;
			if (Physics.Raycast(this.aimTarget.position, this.dir, out hit, Mathf.Infinity))
			{
				if (hit.collider.gameObject.layer == 14)
				{
					ObjectPoolController.Instance.GiveGunBlood(hit.point, base.transform.rotation * Quaternion.Euler(180f, 0f, 0f), hit.collider.transform, 0);
					hit.transform.root.gameObject.GetComponent<BPHealthZpmbie>().DecreaseHealth(this.damage, hit.transform, this.gunFMult, base.transform.forward, this.killer);
				}
				else if (this.gun == Gun.sniper)
				{
					ObjectPoolController.Instance.GiveGroundShot(hit.point, Quaternion.identity);
				}
			}
			yield return new WaitForSeconds(this.fireRate);
		}
		if (this.firing)
		{
			this.isVisual = false;
			this.enemy = null;
			this.anim.SetBool("pistolShoot", false);
			this.shooting = false;
			this.firing = false;
		}
		this.CheckTargets();
	}

	/// <summary>
	/// Changes only yaw, keeping pitch and roll; SmoothDampAngle reaches the target in about
	/// minTime and turns no faster than maxRotSpeed degrees per second.
	/// </summary>
	private void LookTarget()
	{
		if (this.moveTarget)
		{
			Vector3 targetAngles = Quaternion.LookRotation(this.moveTarget.position - this._transform.position).eulerAngles;
			Vector3 angles = this._transform.rotation.eulerAngles;
			this._transform.rotation = Quaternion.Euler(angles.x, Mathf.SmoothDampAngle(angles.y, targetAngles.y, ref this.velocity, this.minTime, this.maxRotSpeed), angles.z);
		}
	}

	/// <summary>
	/// Clears enemy when that enemy dies, so Charge or Attack winds down on its next tick.
	/// </summary>
	private void CheckForEvents(RelayEvents.CurrentEvent currEvent, Transform t, int empty)
	{
		if (currEvent == RelayEvents.CurrentEvent.EnemyDied && t == this.enemy)
		{
			this.enemy = null;
		}
	}

	[HideInInspector]
	public enum Gun
	{
		shotGun,
		sniper,
		pistol,
		ak47,
		batong
	}

	[HideInInspector]
	public enum Sex
	{
		guy,
		girl
	}

	private delegate IEnumerator DelEnum();

	private delegate void DelFunc();
}
