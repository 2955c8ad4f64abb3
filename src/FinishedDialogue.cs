/*
 * Hides both end-of-run panels on Awake, then shows the dialogue with its "Show" animation and
 * reveals and initializes either the completed or the failed panel.
 */
using UnityEngine;

public class FinishedDialogue : MonoBehaviour
{
	public FinishedStateCompleted completedState;
	public FinishedStateFailed failedState;

	void Awake()
	{
		completedState.gameObject.SetActive (false);
		failedState.gameObject.SetActive (false);
	}

	public void ShowFailedState(string reason)
	{
		ShowAnimation ();
		// The panel is activated before Initialize, because Initialize starts coroutines and Unity
		// will not start one on an inactive GameObject.
		failedState.gameObject.SetActive (true);
		failedState.Initialize (this, reason);
	}

	public void ShowFinishedState()
	{
		ShowAnimation ();
		completedState.gameObject.SetActive (true);
		completedState.Initialize (this);
	}

	void ShowAnimation()
	{
		this.gameObject.SetActive (true);
		this.GetComponent<Animator> ().Play ("Show");
	}
}
