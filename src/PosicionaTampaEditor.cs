/*
 * Once, at Start, sets this object's local x from the screen's width-to-height ratio and leaves y
 * and z unchanged.
 */
using UnityEngine;

public class PosicionaTampaEditor : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Vector3 position = transform.localPosition;
		float device_aspect = (float) Screen.width / (float) Screen.height;
		// Each test subtracts a reference and compares only from above with 0.0099, so every ratio
		// below 1.34 takes -18, a 16:9 screen (1.778) reaches -22, and ratios above 2 keep the
		// original x.
		if  (device_aspect - 1.33f <= 0.0099f) { // 4/3
			position.x = -18;
		} else if (device_aspect == 1.5f) { // 3/2 perto de 480/320     
			position.x = -19.5f;
		} else if (device_aspect == 1.6f || device_aspect - 1.66f <= 0.0099f) { // 16/10//4320/2560 = 1.6875     
			position.x = -21f;
		} else if (device_aspect - 1.7f <= 0.0099f) { //h 800/480        
			position.x = -21.4f;
		} else if (device_aspect - 1.77f <= 0.0099f) { //hd 1280/720     
			position.x = -22f;
		} else if (device_aspect == 1.8f) {
			position.x = -22f;
		}
		else if (device_aspect == 2f) {
			position.x = -24;
		}
		transform.localPosition = position;

	}
}
