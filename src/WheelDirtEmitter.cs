/*
 * Spawns dirt particles at a wheel's first ground contact when the contact speed times the two
 * colliders' combined friction passes slipThreshold. It keeps a queue of spawned particles to
 * limit how many stay tracked. SpawnParticle turns slip intensity into a lifetime, jitters and
 * scales the contact velocity, and gives the lifetime, velocity and a random scale to each new
 * DirtParticle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WheelDirtEmitter : MonoBehaviour {

	private Queue<DirtParticle> particles = new Queue<DirtParticle>();
	public GameObject dirtParticlePrefab;
	public int maxParticleCount = 15;

	public float slipThreshold = 0.1f;
	public float particleLifeModifier = 0.3f;

	public Vector2 velocityModifier;

	public float offsetMinX;
	public float offsetMaxX;

	public float offsetMinY;
	public float offsetMaxY;

	public float minScale;
	public float maxScale;

	void OnCollisionStay2D(Collision2D col){
		ContactPoint2D[] contactPoints = col.contacts;

		if(contactPoints.Length > 0){
			if(contactPoints[0].rigidbody != null 
			   && contactPoints[0].rigidbody.gameObject.layer == LayerMask.NameToLayer("Ground")){
				ContactPoint2D contactPoint = contactPoints[0];
				float collidingVel = col.relativeVelocity.magnitude;
				// For example, relative speed 2 with frictions 0.5 and 0.4 gives an intensity of
				// 0.4, above the default threshold of 0.1. SpawnParticle then gets a lifetime of
				// 0.4 × 0.3 = 0.12.
				float frictionFactor = col.collider.friction * col.otherCollider.friction;
				float slipIntensity = collidingVel * frictionFactor;
				Vector2 spawnPos = contactPoint.point;
				spawnPos.y += 0.15f;

				if(slipIntensity > slipThreshold){
					SpawnParticle(contactPoint.relativeVelocity, slipIntensity, spawnPos);
				}
			}
		}

	}

	private void SpawnParticle(Vector2 vel, float intensity, Vector2 position){

		float rawLifetime = intensity * particleLifeModifier;
		float lifetime = Mathf.Clamp(rawLifetime, 0f, 1f);
		
		if(lifetime == 0f)return;

		vel.x += Random.Range(offsetMinX, offsetMaxX);
		vel.y += Random.Range(offsetMinY, offsetMaxY);

		vel.Scale(velocityModifier);

		GameObject go = GameObject.Instantiate(dirtParticlePrefab, position, Quaternion.identity) as GameObject;

		DirtParticle part = go.GetComponent<DirtParticle>();
		// The oldest particle is dropped only when the queue already holds more than
		// maxParticleCount, so it settles at maxParticleCount+1 entries. removed can be null if
		// its object was destroyed.
		if(particles.Count > maxParticleCount){
			DirtParticle removed = particles.Dequeue();
			if(removed != null){
				removed.ExcessParticleRemoval();
			}
		}
		particles.Enqueue(part);

		Vector3 scale = new Vector3();
		scale.x = Random.Range(minScale, maxScale);
		scale.y = Random.Range(minScale, maxScale);
		part.Initialize(lifetime, vel , scale);


	}
}
