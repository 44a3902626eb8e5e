/*
 * Spawns prefab particles that copy a ParticleEmitter's lifetime and local velocity, at one tenth
 * of its maximum emission rate. Update spawns while Emit is on and then destroys particles that
 * report dead. SwitchEmmit turns both this component and the emitter on or off together.
 */
using UnityEngine;
using System.Collections.Generic;
public class CS_Emitter : MonoBehaviour {
	public GameObject prefab;
	public ParticleEmitter m_Emitter;
	public float durition = 0.0f;
	public float emission = 0.0f;
	public Vector3 LocalVelocity;
	public bool Emit = false;
	public Vector3 Ellipsoid;
	List<CS_DetectionParticle> particles;
	float time = 0.0f;
	float targetTime = 0.0f;

	void Start () {
		particles = new List<CS_DetectionParticle>();
		durition = m_Emitter.maxEnergy;
		emission = m_Emitter.maxEmission * 0.1f;
		// Example: maxEmission 50 gives emission 5, so one particle every 0.2 s. A maxEmission of
		// 0 makes the interval infinite, so nothing spawns.
		targetTime = 1.0f / emission;
		// Starting at the full interval lets the first spawn happen on the first Update with Emit
		// on.
		time = targetTime;
		// Layer 10 is kept from colliding with these layers and with itself.
		Physics.IgnoreLayerCollision(8,10);
		Physics.IgnoreLayerCollision(9,10);
		Physics.IgnoreLayerCollision(0,10);
		Physics.IgnoreLayerCollision(10,10);
		Physics.IgnoreLayerCollision((int)LAYER.PLAYERCAR_MOVABLE,10);
		Physics.IgnoreLayerCollision((int)LAYER.PLAYERCAR_PATHFIND_MINIGAME,10);
		LocalVelocity = m_Emitter.localVelocity;
	}
	void EmitParticle(){
		GameObject tmp =(GameObject)Instantiate(prefab);
		tmp.transform.position =transform.position ;
		// The offset is drawn per axis within ±Ellipsoid, which fills a box rather than an
		// ellipsoid.
		float dx = Random.Range(-Ellipsoid.x,Ellipsoid.x);
		float dy = Random.Range(-Ellipsoid.y,Ellipsoid.y);
		float dz = Random.Range(-Ellipsoid.z,Ellipsoid.z);
		tmp.transform.position += new Vector3(dx,dy,dz);
		tmp.transform.rotation =transform.rotation ;
		// The local velocity is turned into world space with its magnitude kept.
		Vector3 ld = transform.TransformDirection(LocalVelocity.normalized);
		Vector3 v = ld * LocalVelocity.magnitude ;

		CS_DetectionParticle cs =tmp.GetComponent<CS_DetectionParticle>() ;
		cs.life = durition;
		cs.velocity = v;
			particles.Add(cs);

	}
	void Update () {
		targetTime = 1.0f / emission;
		time += Time.deltaTime;
		if(Emit && time > targetTime){
			time = 0.0f;
			EmitParticle();
		}

		// Walks a copy backwards so RemoveAt indices on the live list stay valid.
		CS_DetectionParticle[] ps = particles.ToArray();
		if(ps.Length > 0){
				for(int i = ps.Length - 1;i >= 0;i--){
					if(ps[i].dead)
					{
						particles.RemoveAt(i);	
						Destroy(ps[i].gameObject);

					}
				}
		}
	}
	public void SwitchEmmit(bool b){
		Emit = b;
		m_Emitter.emit = b;
	}
}
