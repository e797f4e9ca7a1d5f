using UnityEngine;

public class clickmove : MonoBehaviour {
	public bool click = false;
	int layer;
	public Camera cameradeful;
	public float altura =140;
	
	// Use this for initialization
	void Start () {
		layer = 4;
		// Layers 11–15 are set and then inverted, giving a mask for every other layer, which the
		// Raycast below hits.
		layer = 1 << 11;
		layer|= 1 << 12;
		layer|= 1 << 13;
		layer|= 1 << 14;
		layer|= 1 << 15;
		layer = ~layer;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// click is true only in frames where the held mouse ray hits a collider within 100000
		// units.
		click = false;
		if(Input.GetMouseButton(0))
		{
			Vector2 pos = Input.mousePosition;
			Ray ray = cameradeful.ScreenPointToRay(pos);
			RaycastHit hitinfo;

			if(Physics.Raycast(ray, out hitinfo, 100000, layer))
			{
				transform.position = hitinfo.point;
				click = true;
			}
		}
	}
}
