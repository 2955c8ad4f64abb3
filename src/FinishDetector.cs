/*
 * Reports reaching the finish to the PopUpManager the first time a collider on the Vehicle layer
 * enters this trigger; later entries are ignored.
 */
using UnityEngine;

public class FinishDetector : MonoBehaviour {

    private bool isStationFinished;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if(collider.gameObject.layer == LayerMask.NameToLayer("Vehicle") && !isStationFinished)
        {
            isStationFinished = true;
            NotifyStationFinished();
        }
    }

    private void NotifyStationFinished()
    {
        PopUpManager.instance.OnFinishReached();
    }

}
