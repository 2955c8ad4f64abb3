using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DestructibleBase : Indestructible {

    public static int maxObstaclePartsCount = 25;

    public float destructionImpulse = 500; //Minimum impulse by which the object gets destroyed

    public float innerExplosionVelocity = 1; //Final velocity of the shards after collapse

    private Rigidbody2D rBody;

    /// <summary>
    /// Static, so the cap of live parts is shared by every destructible in the scene.
    /// </summary>
    private static Queue<IndestructableObstaclePart> obstacleParts = new Queue<IndestructableObstaclePart> ();

    private bool isDestroyed;

    private float collisionDurationAccum; //How long the object has touched another object
    private float collisionCheckInterval = .1f; //The interval between collision checks

    // Use this for initialization
    void Start () {
        rBody = GetComponent<Rigidbody2D> ();
    }

    //First collision
    protected virtual void OnCollisionEnter2D (Collision2D collision) {
        if (!isDestroyed) {
            PerformCollisionCheck (collision);
            return;
        }
    }

    //Continuing collision events
    protected virtual void OnCollisionStay2D (Collision2D collision) {
        // Staying contacts are rechecked at most about every 0.1 seconds instead of every physics
        // step.
        if (!isDestroyed && collisionDurationAccum > collisionCheckInterval) {
            collisionDurationAccum = 0;
            PerformCollisionCheck (collision);
        }

        // Accumulates even after destruction; reset only on exit or on a check.
        collisionDurationAccum += Time.deltaTime;


    }

    protected virtual void OnCollisionExit2D (Collision2D collision) {
        collisionDurationAccum = 0;
    }

    /*
     * Checks if the object is collided with enough impulse to break it
     */
    private void PerformCollisionCheck (Collision2D collision) {
        Vector2 internalImpulse = Impulse;
        Vector2 externalImpulse = Vector2.zero;
        List<Collider2D> counted = new List<Collider2D> ();
        foreach (ContactPoint2D cp in collision.contacts) {
            // A collider touching at several points is counted once.
            if (counted.Contains (cp.collider)) continue;
            counted.Add (cp.collider);
            // Colliders without IPhysics add nothing to the external impulse.
            if (cp.collider.GetComponent (typeof (IPhysics)) as IPhysics != null) {
                externalImpulse += ((IPhysics) cp.collider.GetComponent (typeof (IPhysics))).Impulse;
            } else {
                externalImpulse += Vector2.zero;
            }
        }

        Vector2 finalImpulse = internalImpulse + externalImpulse;

        // The break test compares impulse magnitudes, not directions, so equal and opposite
        // impulses never break the object.
        float difference = Mathf.Abs (internalImpulse.magnitude - externalImpulse.magnitude);

        // destructionImpulse is scaled by 1000: the default 500 requires a difference over 500000.
        if (difference > destructionImpulse * 1000) {
            isDestroyed = true;
            StartCoroutine (DestroySelf (false));
        }
    }

    /// <summary>
    /// Unlike a collision, this does not set isDestroyed, so repeated explosions can start
    /// DestroySelf again.
    /// </summary>
    public void OnExplosionCollision () {
        StartCoroutine (DestroySelf (false));
    }

    /*
     * Instantiates all the child objects of the destroyed obebct
     * and removes the object itself
     */
    private IEnumerator DestroySelf (bool immediate) {

        // Waiting a physics step lets the collision resolve before rBody's velocity is copied to
        // the shards.
        if (!immediate)
            yield return new WaitForFixedUpdate ();

        ExplosionHandler explosion = null;

        Vector2 vel = new Vector2 ();

        Transform t = null;

        // Detaching the child lowers childCount, so GetChild(0) moves through every child.
        while (transform.childCount > 0) {
            t = transform.GetChild (0);
            t.parent = null; //Detaching from parent
            t.gameObject.SetActive (true);

            if (t.GetComponent<Rigidbody2D> () != null) { //If there's a rigidbody then it's not ground and decorations
                Rigidbody2D rb = t.GetComponent<Rigidbody2D> ();
                if (rb.bodyType == RigidbodyType2D.Dynamic) {
                    // Shards inherit the parent's motion plus a random spread of up to
                    // innerExplosionVelocity on each axis.
                    rb.velocity = rBody.velocity;
                    vel.x = Random.Range (-innerExplosionVelocity, innerExplosionVelocity);
                    vel.y = Random.Range (-innerExplosionVelocity, innerExplosionVelocity);
                    rb.velocity += vel;
                    rb.angularVelocity = rBody.angularVelocity;

                    if (t.GetComponent<IndestructableObstaclePart> () != null) {
                        t.GetComponent<IndestructableObstaclePart> ().StartRemovalCountdown (this);

                        // Once more than maxObstaclePartsCount parts are queued, the oldest is
                        // removed immediately; null covers parts already destroyed.
                        if (obstacleParts.Count > maxObstaclePartsCount) {
                            IndestructableObstaclePart part = obstacleParts.Dequeue ();

                            if (part != null)
                                part.RemoveImmediately ();
                        }

                        obstacleParts.Enqueue (t.GetComponent<IndestructableObstaclePart> ());
                    }

                }
            } else if (t.GetComponent<ExplosionHandler> ()) {
                explosion = t.GetComponent<ExplosionHandler> ();
            } else if (t.GetComponent<ObstacleReward> ()) {
                t.GetComponent<ObstacleReward> ().Initialize ();
            }
        }

        // Destroy takes effect at the end of the frame, so the explosion below still runs in this
        // call.
        Destroy (gameObject);

        //Shake camera if it's an explosion anyways
        if (explosion != null) {
            GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<CameraShake> ().OnExplosionShake ();
            explosion.PerformExplosion ();
        }
    }

    //Removes the first added object because it was manually removed, therefore the reference to this object should be removed as well
    public void RemoveFromQueue () {
        // Assumes the part removed manually is the oldest in the queue.
        obstacleParts.Dequeue ();
    }

}
