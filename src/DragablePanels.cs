/*
 * Turns a horizontal or vertical drag, by touch or (off mobile) by mouse, into panel navigation.
 * While the finger or button is held, the current panel follows the drag offset from the press
 * point. On release, if the offset on the frame before release exceeded 30 pixels, the panel
 * manager moves forward or back and a named message can go to loja. Drags are ignored outside col,
 * when move is false, or while any transition on the current panel is running.
 */
using UnityEngine;

public class DragablePanels : MonoBehaviour
{
	public UIPanelManager manager;
    public MonoBehaviour loja;
	public dir direcao;
	public Collider col;
	public Camera cam;
		
	private float prevdelta;
	private Vector3 camStart;
	private Vector3 lastp;
	public float speed=0.4f;
    public string metodoParaMoverParaFrente, metodoParaMoverParaTraz;

	private bool lockmove;

	public bool move=true;
	public enum dir{X,Y}
	void Start ()
	{
		camStart = gameObject.transform.position;
		// Replaces any inspector-assigned manager with the UIPanelManager on this same object.
		manager = gameObject.GetComponent<UIPanelManager>();
	}

	
	
	// Update is called once per frame
	void Update ()
	{

		float delta = 0;
		if(Input.touchCount > 0)
		{
			var t = Input.touches[0];
			
			if(col)
			{
				Ray newRay = cam.ScreenPointToRay(t.position);
				RaycastHit rayhit = new RaycastHit();
			
				if (!col.Raycast(newRay, out rayhit, Mathf.Infinity))
				{ 
					// Touches that miss col change nothing, not even prevdelta.
					return;
				}
			}
			
			if(t.phase == TouchPhase.Began)
			{
				lastp = Input.touches[0].position;
			}
			
			if(direcao == dir.X)
				delta = t.position.x - lastp.x;
				
			if(direcao == dir.Y)
				delta = t.position.y - lastp.y;
		
			if(t.phase == TouchPhase.Ended && Mathf.Abs(prevdelta) > 30)
			{
				// A leftward or downward drag gives a negative offset and moves forward. For
				// example, a start x of 400 and a last x of 350 give -50, which passes the 30
				// threshold, so MoveForward is called.
				if(prevdelta < 0)
				{
					manager.MoveForward();
                    if(loja)
                        loja.SendMessage(metodoParaMoverParaFrente);
                }
				else
				{
					manager.MoveBack();
                    if(loja)
                        loja.SendMessage(metodoParaMoverParaTraz);
                }
				return;
			}
		}
		
		else if(!((Application.platform == RuntimePlatform.IPhonePlayer) || (Application.platform == RuntimePlatform.Android)))
		{
		
			if(Input.GetMouseButton(0))
			{
				if(col)
				{
					Ray newRay = cam.ScreenPointToRay(Input.mousePosition);
					RaycastHit rayhit = new RaycastHit();
				
					if (!col.Raycast(newRay, out rayhit, Mathf.Infinity))
					{ 
						return;
					}
				}
				
				if(Input.GetMouseButtonDown(0))
				lastp = Input.mousePosition;
				
				if(direcao==dir.X)
					delta = (Input.mousePosition).x - lastp.x;
				else if(direcao == dir.Y)
					delta = Input.mousePosition.y - lastp.y;
			}
			else
			{
				lastp=Vector3.zero;
			}
		
			if(Input.GetMouseButtonUp(0) && Mathf.Abs(prevdelta) > 30)
			{
				if(prevdelta < 0)
				{
					manager.MoveForward();
				    if(loja)
                        loja.SendMessage(metodoParaMoverParaFrente);
                }
				else
				{
					manager.MoveBack();
                    if(loja)
                        loja.SendMessage(metodoParaMoverParaTraz);
                }
				return;
			}
		}
		
		// Refreshed every frame, so the panel is placed relative to where this object is now.
		camStart = gameObject.transform.position;

		if(manager.CurrentPanel){
			lockmove = !move;
						foreach (EZTransition t in manager.CurrentPanel.Transitions.list) {
								if (lockmove)
										break;
								lockmove |= t.IsRunning ();
						}
						if (!lockmove) {
								if (direcao == dir.X) {
										manager.CurrentPanel.gameObject.transform.position = new Vector3 (camStart.x + (delta * speed), camStart.y, camStart.z);

								}
				
								if (direcao == dir.Y) {
										manager.CurrentPanel.gameObject.transform.position = new Vector3 (camStart.x, camStart.y + (delta * speed), camStart.z);

								}
				
						} 
		}

		// The swipe decision on the release frame uses this stored offset, not the release
		// position.
		prevdelta = delta;
	}
}
