/*
 * Acts as an obstacle that takes hits from layer-10 objects carrying CS_DetectionParticle. Each
 * hit spawns a short-lived smoke effect and marks the hitting object dead. m_Lift counts the hits
 * left before the object hides its renderer and collider and disables itself. A starting value of
 * 0 makes it undie, so it is never removed.
 */
using UnityEngine;

public class CS_Ice : MonoBehaviour {

	public GameObject m_SmokePrefab;
	public int m_Lift;
	public bool undie;
	// Use this for initialization
	void Start () {
		
		// These are global layer settings. Layer 11 ignores layers 0 to 18, then collisions with
		// layer 10 are re-enabled, so of those layers only layer 10 reaches OnCollisionEnter.
		for (int i = 0; i <= 18; i++) {
			Physics.IgnoreLayerCollision(i, 11);
		}
		Physics.IgnoreLayerCollision(10, 11, false);
		Physics.IgnoreLayerCollision((int)GAMEOBJECT_LAYER.GO_CAR_COLLIDER_CHECKGROUND, 10);
		if( m_Lift == 0 )
			undie = true;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnParticleCollision(GameObject other) {
	}

	void OnCollisionEnter(Collision collision) {
		
		if( collision.gameObject.layer != 10 )
			return;
		
		CS_DetectionParticle detection = collision.gameObject.GetComponent<CS_DetectionParticle>();
		
		if( detection == null )
			return;
		
		GameObject go = (GameObject)Instantiate(m_SmokePrefab);
		// Smoke is placed 0.1 units behind the first contact point, against its normal, and
		// destroyed after 3 seconds.
		go.transform.position = collision.contacts[0].point + collision.contacts[0].normal * -0.1f;
		Destroy(go, 3);
		
		detection.dead = true;
		
		if( undie )
			return;
		
		m_Lift--;
		
		if( m_Lift <= 0 ){
			renderer.enabled = false;
			collider.enabled = false;
			enabled = false;
		}
		
	}
}
