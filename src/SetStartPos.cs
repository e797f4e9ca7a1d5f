/*
 * Moves this object to startPos once at start, in world or local space by isGlobal, then disables
 * itself.
 */
using UnityEngine;

public class SetStartPos : MonoBehaviour 
{
	public Vector3 startPos;
    public bool isGlobal = false;

	private void Start () 
	{
        if (isGlobal)
        {
            transform.position = startPos;
        }
        else
        {
            transform.localPosition = startPos;
        }
		
		this.enabled = false;
	}
}
