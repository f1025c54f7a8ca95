/*
 * Tracks the player's health. InjectDamage reacts to each hit with a health bar update and
 * screen-edge blood panels, and at most every 0.5 s with a hurt sound and animation. Start must
 * run first: it finds the bar and the four blood panels by name while they are still active, then
 * hides the panels. At zero health it plays a death sound and tells GameManager, PlayerControl and
 * cameraCNTRL that the player died.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerManager : MonoBehaviour {

    public float max_health = 100f;
    float hitTimeDelta = 0.5f;
    public AudioClip[] deaths, hurts;
    AudioSource aSource;
    public float health;
    GameObject[] lives;
    Image bar;
    Transform _transform;

    Vector3 point;
    GameObject bloodDown, bloodUp, bloodLeft, bloodRight;
    Animator anim;
    float hitTime;
    int currentHitState, idleState;


    // Use this for initialization
    void Start()
    {
        health = max_health;
        lives = null;
        bar = GameObject.Find("bar").GetComponent<Image>();
        _transform = transform;
        bloodDown = GameObject.Find("BloodyScreenPnlDown");
        bloodUp = GameObject.Find("BloodyScreenPnlUp");
        bloodLeft = GameObject.Find("BloodyScreenPnlLeft");
        bloodRight = GameObject.Find("BloodyScreenPnlRight");
        bloodDown.SetActive(false);
        bloodUp.SetActive(false);
        bloodLeft.SetActive(false);
        bloodRight.SetActive(false);
        anim = transform.parent.GetComponent<Animator>();
        idleState = Animator.StringToHash("Upper Layer.empty");
        aSource = GetComponent<AudioSource>();
    }

    /// <summary>
    /// Damage always lowers health, but the hurt reaction is rate limited: hits at t=1.0 and t=1.3
    /// give one sound, and hitTime becomes 1.5. The trigger is set only when upper layer 1 is in
    /// its empty state, so another upper-layer animation is not cut off.
    /// </summary>
    public void InjectDamage(Vector3 enemy, float damage)
    {
        health -= damage;

        if (health>0 && Time.time > hitTime)
        {
            if (anim.GetCurrentAnimatorStateInfo(1).fullPathHash == idleState)
            {
                anim.SetTrigger("takingDamage");
            }
            aSource.PlayOneShot(hurts[Random.Range(0, hurts.Length)]);
            hitTime = Time.time + hitTimeDelta;
            
        }

        // The bar shows the fraction of health left: 40 of 100 gives 0.4.
        bar.fillAmount = health / max_health;

        // The enemy position in the player's local space picks the panels: negative x is left and
        // positive z is in front, so an enemy ahead and to the right shows the up and right
        // panels. A panel pair appears only while its up or down panel is hidden, and an x or z of
        // exactly 0 shows none.
        point = _transform.InverseTransformPoint(enemy);
        if (point.x < 0 && point.z > 0 && bloodUp.activeSelf == false) { bloodUp.SetActive(true); bloodLeft.SetActive(true); }
        else if (point.x < 0 && point.z < 0 && bloodDown.activeSelf == false) { bloodDown.SetActive(true); bloodLeft.SetActive(true); }
        if (point.x > 0 && point.z > 0 && bloodUp.activeSelf == false) { bloodUp.SetActive(true); bloodRight.SetActive(true); }
        else if (point.x > 0 && point.z < 0 && bloodDown.activeSelf == false) { bloodDown.SetActive(true); bloodRight.SetActive(true); }
        if (health <= 0)
        {
            GameObject.Find("Main Camera").GetComponent<AudioSource>().PlayOneShot(deaths[Random.Range(0, deaths.Length)]);
            // GameOver is invoked by name with no delay.
            GameManager.Instance.Invoke("GameOver", 0);
            anim.SetTrigger("die");
            transform.root.GetComponent<PlayerControl>().Died();
            Camera.main.GetComponent<cameraCNTRL>().Died();
        }

    }

    void Deactivate()
    {
        lives[0].SetActive(false);
    }


}
