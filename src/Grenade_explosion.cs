/*
 * Pooled grenade: Start caches the transform and rigidbody, then deactivates the object;
 * DetonateGreande hands the body to physics and schedules Explode after time seconds, which spawns
 * the effect, damages nearby layer-14 colliders, freezes the body and returns it to the pool.
 */
using UnityEngine;

public class Grenade_explosion : MonoBehaviour {

	public GameObject explosion;
	private Collider[] colliders;
	private Transform _transform;
	 Rigidbody _rbody;

	public int time = 10;
	public float expRad  = 6.0f;
	private float dist;
	public float expPow  = 5000.0F;
	
	void Start()
	{
		_transform = transform;
		_rbody = GetComponent<Rigidbody>();
		gameObject.SetActive(false);
	}

	public void DetonateGreande()
	{
		_rbody.isKinematic = false;
		Invoke("Explode", time);
	}
	
	public  void Explode(){
		Instantiate(explosion, _transform.position, Quaternion.identity);

		colliders = Physics.OverlapSphere(_transform.position, expRad);
		
		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i] && colliders[i].gameObject.layer == 14)
				{
				dist = Vector3.Distance(_transform.position, colliders[i].transform.position);
				if (colliders[i].gameObject.layer == 14 && !colliders[i].transform.CompareTag("WormHead"))
					{
					// Damage falls off with distance: at 4 units 6*clamp(0.5)=3, within 2 units it
					// caps at 6, and beyond 20 it floors at 0.6. Colliders tagged WormHead are
					// skipped.
					colliders[i].transform.root.gameObject.GetComponent<BPHealthZpmbie>().DecreaseHealth(6.0f*Mathf.Clamp((2.0f/dist),0.1f,1.0f), colliders[i].transform, 0.4f, colliders[i].transform.position - _transform.position, 1);
					}
				}
		}
		_rbody.isKinematic = true;
		
		ObjectPoolController.Instance.StartPutPool(_transform, 0);
	}
}
