/*
 * Sets the break force on this object's joints and removes parts as they come loose. Each freed
 * part turns red, moves to another layer after a delay and is then destroyed. Once one child
 * remains it is removed the same way, and the parent destroys itself when no children are left.
 */
using UnityEngine;
using System.Collections;

/**
 * Represents a breakable obstacle that consists of multiple smaller children
 * that are connected together with breakable joints
 */
public class BreakableObstacle : MonoBehaviour {

    public static float DONT_TOUCH_DELAY;
    public static float REMOVE_DELAY = 3f;

    public float breakForce;

    private bool isDestroyed;
    private bool hasBeenTouched;

    private void Awake () {
        Joint2D[] joints = transform.GetComponents<Joint2D> ();

        foreach (Joint2D j in joints) {
            j.breakForce = breakForce;
        }
    }

    private void Update () {
        // isDestroyed keeps the coroutine from starting again every frame while the last child
        // waits out its removal delay.
        if (transform.childCount == 1 && !isDestroyed) {
            print ("Removing last part");
            isDestroyed = true;
            StartCoroutine (RemoveObstacle (transform.GetChild (0).gameObject));
        } else if (transform.childCount == 0) {
            Destroy (gameObject);
        }
    }

    private void OnJointBreak2D (Joint2D joint) {
        StartCoroutine (RemoveObstacle (joint.connectedBody.gameObject));
        GetComponent<SpriteRenderer> ().enabled = false;
    }

    /*
     * Makes the touched object dangerous and removes it afterwards
     */
    private IEnumerator RemoveObstacle (GameObject touchedObstaclePart) {
        touchedObstaclePart.GetComponent<SpriteRenderer> ().color = Color.red;

        yield return new WaitForSeconds (DONT_TOUCH_DELAY);

        touchedObstaclePart.gameObject.layer = LayerMask.NameToLayer ("Tch Brk Obst");

        // With REMOVE_DELAY at 3 and DONT_TOUCH_DELAY left at its default 0, the layer changes at
        // once and the part is destroyed 3 seconds after the call.
        yield return new WaitForSeconds (REMOVE_DELAY - DONT_TOUCH_DELAY);

        Destroy (touchedObstaclePart);
    }
}
