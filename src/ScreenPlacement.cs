/*
 * Copies screenPos into the EZScreenPlacement every frame and repositions it, so animating
 * screenPos moves the element.
 */
using UnityEngine;

public class ScreenPlacement : MonoBehaviour {

	public Vector3 screenPos;
	EZScreenPlacement ez;
	// Use this for initialization
	void Start () {
	ez=gameObject.GetComponent<EZScreenPlacement>();
	}
		
	// Update is called once per frame
	void Update () {
		ez.screenPos = screenPos;
		ez.PositionOnScreen();
	}
}
