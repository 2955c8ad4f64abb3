/*
 * Tracks how many whole metres along x separate the vehicle from the finish mark, and shows the
 * value in metres or kilometres. The remaining distance only decreases and is clamped at zero, so
 * backing up never raises it. The first noticeable progress sends a one-time notice to the
 * TaskManager and the speed hand, so Initialize must have supplied the manager before then.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistanceTask : MonoBehaviour {

    private Transform finishMarkPosition;
    private Transform vehiclePosition;
    private Text distanceRemainingText;
    public  PanelSpeedHand speedHand;

    private int remainingDistance;
    private int remainingDistanceAtStart;

    private bool hasVehicleMoved;

    private TaskManager taskManager;

    void Start()
    {
        finishMarkPosition = GameObject.FindGameObjectWithTag("Finish Mark").transform;
        vehiclePosition = GameObject.FindGameObjectWithTag("Vehicle").transform;
        remainingDistanceAtStart = Mathf.RoundToInt(finishMarkPosition.position.x - vehiclePosition.position.x);
        remainingDistance = remainingDistanceAtStart;
        distanceRemainingText = GetComponentInChildren<Text>();
    }

    public void Initialize(TaskManager taskManager)
    {
        this.taskManager = taskManager;
    }

    void Update()
	{
        int distanceOffset = Mathf.RoundToInt(finishMarkPosition.position.x - vehiclePosition.position.x);
        // For example, if the start value is 120 and the vehicle rolls back to 125, the value is
        // not lower, so 120 stays.
        if (distanceOffset < remainingDistance)
        {
            remainingDistance = Mathf.Clamp(distanceOffset, 0, int.MaxValue);
        }

        if (gameObject.activeSelf)//disable updating if not active
        {
            SetText(remainingDistance);
        }

        // Fires once, the first time remaining distance drops below the start value less one, so
        // the first frame's rounding counts as no movement yet.
        if(!hasVehicleMoved && remainingDistance < remainingDistanceAtStart - 1)
        {
            hasVehicleMoved = true;
            VehicleHasMoved();
        }
	}

    private void SetText(int distance)
    {
        if(distance >= 1000)
        {
            // Rounds to two decimals: 1234 m gives 1.234*100 = 123.4, which rounds to 123 and is
            // shown as 1.23 KM.
            float distanceInKilometres = Mathf.RoundToInt((distance / 1000.0f) * 100) / 100.0f;
            distanceRemainingText.text = distanceInKilometres + " KM";
        }
        else
        {
            distanceRemainingText.text = distance + " M";
        }
    }

    private void VehicleHasMoved()
    {
        taskManager.VehicleHasMoved();
        speedHand.VehicleHasMoved();
    }

    public int GetTotalDistanceTravelledAtFinish()
    {
        // Counts net forward progress only, because the remaining value never grows.
        return remainingDistanceAtStart - remainingDistance;
    }

}
