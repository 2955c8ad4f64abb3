/*
 * Drives a speed-line particle effect from the parent Rigidbody2D's horizontal velocity each
 * frame. Below 10 the system is stopped and above 10 it is started, and from 10 upward its start
 * speed and emission rate rise in five steps at 10, 15, 20, 25 and 30.
 */
using UnityEngine;

public class SpeedTrailController : MonoBehaviour
{
	public float speed;
	private float speed1 = 10;
	private float speed2 = 15;
	private float speed3 = 20;
	private float speed4 = 25;
	private float speed5 = 30;
	
	private Rigidbody2D vehicle;
	private ParticleSystem particles;
	private ParticleSystem.MainModule main;
	private ParticleSystem.EmissionModule emission;

	// Use this for initialization
	void Start ()
	{
		this.particles = this.GetComponent<ParticleSystem> ();
		this.vehicle = this.GetComponentInParent<Rigidbody2D> ();
		this.main = particles.main;
		this.emission = particles.emission;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only the x component counts, so moving left gives a negative speed and stops the trail.
		this.speed = this.vehicle.velocity.x;

		if (speed < speed1) {
			if (particles.isPlaying) {
				particles.Stop ();
			}
		} else if (speed > speed1) {
			if (!particles.isPlaying) {
				particles.Play ();
			}
		}

		// Tiers are tested from the top down so the highest threshold reached wins; e.g. 22 passes
		// speed3 and gives start speed 3 and 20 particles per second.
		if (speed >= speed5) {
			main.startSpeed = 5f;
			emission.rateOverTime = 50f;
		} else if (speed >= speed4) {
			main.startSpeed = 4f;
			emission.rateOverTime = 35f;
		} else if (speed >= speed3) {
			main.startSpeed = 3f;
			emission.rateOverTime = 20f;
		} else if (speed >= speed2) {
			main.startSpeed = 2f;
			emission.rateOverTime = 10f;
		} else if (speed >= speed1) {
			main.startSpeed = 1f;
			emission.rateOverTime = 5f;
		}
	}
}
