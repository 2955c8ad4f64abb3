/*
 * Stretches a suspension sprite vertically so it spans from a top point fixed at Start down to the
 * wheel's current local height, and keeps the sprite centred between the two.
 */
using UnityEngine;

[RequireComponent (typeof (SpriteRenderer))]
public class Suspension : MonoBehaviour
{
	public Transform wheelTransform;
	private Vector3 topConnectionPoint;
	private float originalHeight;

	void Start ()
	{
		this.originalHeight = this.GetComponent<SpriteRenderer> ().bounds.size.y;
		// The top point is the starting centre plus half the sprite height; height 2 at y 0 gives
		// 1.
		this.topConnectionPoint.y = this.transform.localPosition.y + this.originalHeight / 2;
	}
	
	void Update ()
	{
		var currHeight = this.topConnectionPoint.y - this.wheelTransform.localPosition.y;
		// E.g. a wheel at -1.5 gives height 2.5, scale 1.25 and a centre at -0.25.
		var yScale = currHeight / this.originalHeight;
		
		this.transform.localScale = new Vector3 (this.transform.localScale.x,
	                                         	yScale,
	                                         	this.transform.localScale.z);

		this.transform.localPosition = new Vector3 (this.transform.localPosition.x,
		                               			this.wheelTransform.localPosition.y + currHeight /2,
		                               			this.transform.localPosition.z);
	}
}
