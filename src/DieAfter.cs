using UnityEngine;

/// <summary>
/// Simple script that destroys the game object after the specified duration.
/// </summary>
public class DieAfter : MonoBehaviour {
	
	private float count;
	public float temp=5;
	// Update is called once per frame
	void Update () {
		count+=Time.deltaTime;
		if (count>temp)
		    Destroy(gameObject);
	}
}
