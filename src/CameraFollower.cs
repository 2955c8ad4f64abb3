using UnityEngine;

public class CameraFollower : MonoBehaviour {

    public float maxOffsetX; //The maxinum distance between camera centar and vehicle
    public float speedScale; //The maximum speed by which the vehicle displaces the camera
    public float delayFactor; //The delay factor for x axis
    public float yDelayFactor; //The delay factor for y axis
    public Vector3 positionOffset;

    private float positionDifference;

    private Rigidbody2D vehicle; //Vehicle's rigidbody2D component

    private Vector3 position; //Camera's target position

    // Use this for initialization
    void Start () {
        vehicle = GameObject.FindGameObjectWithTag ("Vehicle").GetComponent<Rigidbody2D> ();
        position = vehicle.transform.position;
    }

    //Modify camera's position
    void FixedUpdate () {
        float verticalTarget;
        float horizontalTarget;

        //Vertical axis
        verticalTarget = vehicle.transform.position.y + positionOffset.y;
        // Exponential smoothing per physics step: with yDelayFactor 0.1 the camera closes 10% of
        // the remaining gap each step.
        position.y = position.y + ((verticalTarget - position.y) * yDelayFactor);

        //Horizontal axis
        horizontalTarget = vehicle.transform.position.x + positionOffset.x + (vehicle.velocity.x / speedScale);
        position.x = position.x + ((horizontalTarget - position.x) * delayFactor);

        //Calculate the current position offset
        positionDifference = (vehicle.transform.position.x - position.x);

        //Clamp the currant position offset by the max position offset
        if (positionDifference > maxOffsetX)
            positionDifference = maxOffsetX;

        //Modify x coordinate later to negate rotation decentering
        float oldX = position.x;
        // The rendered x is rebuilt from the vehicle, while the smoothed x is kept in position for
        // the next step.
        position.x = vehicle.transform.position.x + positionDifference;

        position.z = transform.position.z;

        transform.position = position;

        //Return the x coordinate to previous value
        position.x = oldX;
        
    }
}
