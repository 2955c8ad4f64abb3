/*
 * Each physics step, eases this object's z toward a distance set by the tagged vehicle's x
 * velocity, so the view pulls back at higher speed.
 */
using UnityEngine;

/*
 * Dynamically scales the viewport depending
 * on the speed of the vehicle
 */
public class CameraScaler : MonoBehaviour {
    
    public float minDistanceZ;
    public float maxDistanceZ;

    public float speedScale = 3.5f;

    public float delayFactor;

    private Rigidbody2D targetBody;
    private new Camera camera;

	void Start () {
        targetBody = GameObject.FindGameObjectWithTag ("Vehicle").GetComponent<Rigidbody2D> ();
	}

    private void FixedUpdate () {
        Vector3 currPos = transform.position;

        // With minDistanceZ 10, maxDistanceZ 20, speedScale 3.5 and velocity 14, distance is -10 -
        // 4 = -14, inside the clamp range.
        float distance = -minDistanceZ - (targetBody.velocity.x / speedScale);
        if (distance < -maxDistanceZ)
            distance = -maxDistanceZ;
        if (distance > -minDistanceZ)
            distance = -minDistanceZ;

        currPos.z += (distance - currPos.z) * delayFactor;

        transform.position = currPos;

    }
}
