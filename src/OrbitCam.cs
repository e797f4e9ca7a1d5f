/*
 * Places the camera on a sphere around target. Each call to orbit_mouse or orbit_touch turns a
 * drag into yaw and pitch degrees, eases the rotation toward them, eases the distance toward a
 * zoom goal, and then sets the position so the camera faces target. The class has no Update, so
 * nothing moves unless one of those two methods is called every frame. Init runs from both Start
 * and OnEnable and reloads distance and rotation from the current transform. Zoom only jumps
 * between minDistance and maxDistance.
 */
using UnityEngine;

// Orbit Camera
// A camera that rotates around a point while pointing at it
// Supports mouse and touch input

public class OrbitCam : MonoBehaviour {
	
	public Vector3 target = new Vector3(0, 0, 0); // point to rotate around
	public float distance = 5.0f; // how far away from the point to stay
	public float maxDistance = 20;
	public float minDistance = .6f;
	public float xSpeed = 200.0f; // how fast to rotate horizontally
	public float ySpeed = 200.0f; // how fast to rotate vertically
	public int yMinLimit = -80; // angle at which you can't look any further down
	public int yMaxLimit = 80; // angle at which you can't look any further up
	public int zoomRate = 40;
	public float panSpeed = 0.3f;
	public float zoomDampening = 5.0f; // how fast to ease the rotation towards the desired one
	public Vector3 targetOffset = new Vector3(0, 0, 0); // just setting up for public, don't use it
	
	private float xDeg = 0.0f;
	private float yDeg = 0.0f;
	private float currentDistance;
	private float desiredDistance;
	private Quaternion currentRotation;
	private Quaternion desiredRotation;
	private Quaternion rotation;
	private Vector3 position = new Vector3(0,0,0);
	
	private bool isTouching = false;
    private Touch touchStart;
    private Vector3 lastTouchPos;
    /// <summary>
    /// At most one of these flags is set at a time, and while either is set no new zoom request is
    /// taken.
    /// </summary>
    private bool touchZoomIn = false;
    private bool touchZoomOut = false;
	
	
	void  Start() {
		Init();
	}
	
	void  OnEnable () {
		Init();
	}
	
	public void  Init () {
		distance = Vector3.Distance(transform.position, target);
		currentDistance = distance;
		desiredDistance = distance;
		
		//be sure to grab the current rotations as starting points.
		position = transform.position;
		rotation = transform.rotation;
		currentRotation = transform.rotation;
		desiredRotation = transform.rotation;
		xDeg = Vector3.Angle(Vector3.right, transform.right );
        yDeg = Vector3.Angle(Vector3.up, transform.up );
		/*
		 * Inicializações para orbitar toque
		 */
		isTouching = false;
		touchZoomIn = false;
		touchZoomOut = false;
	}
	
	/*
	 * Orbitar com mouse
	 */
	public void orbit_mouse () {
		
		// reset values
		xSpeed = 200;
		ySpeed = 200;
		
		// If left mouse is selected, orbit 
		if (Input.GetMouseButton(0)) {
			// Example: a Mouse X of 0.5 gives 0.5 × 200 × 0.02 = 2 degrees of yaw this frame.
			xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
			yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
			desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
			currentRotation = transform.rotation;
			
			rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
			transform.rotation = rotation;
		}

		//scroll wheel
        if (!touchZoomIn && !touchZoomOut) {
			// Wheel movement only picks a direction, and the distance then travels all the way to
			// minDistance or maxDistance.
			if (Input.GetAxis("Mouse ScrollWheel") > 0)
				touchZoomIn = true;
			else if (Input.GetAxis("Mouse ScrollWheel") < 0)
				touchZoomOut = true;
        }
		
		if (touchZoomIn) {
			desiredDistance = minDistance;
			// Once the previous frame's distance is within 5 of the goal, it jumps there and the
			// flag clears. Example going from 20 to 0.6: the gap shrinks by 10% per call and falls
			// below 5 after about 13 calls.
			if (Mathf.Abs(desiredDistance-currentDistance)<5) {
				currentDistance = desiredDistance;
				touchZoomIn = false;
			}
		} else if (touchZoomOut) {
			desiredDistance = maxDistance;
			if (Mathf.Abs(desiredDistance-currentDistance)<5) {
				currentDistance = desiredDistance;
				touchZoomOut = false;
			}
		}
		desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
		currentDistance = Mathf.Lerp(currentDistance, desiredDistance, .1f);
		
		// Backs the camera away from target along its own forward axis, so it always faces target.
		// While nothing is dragged, rotation keeps its last value.
		position = target - (rotation * Vector3.forward * currentDistance + targetOffset);
		
		transform.position = position;
	}

	/*
	 * Orbitar com toque
	 */
	public void orbit_touch () {
		// Captura do toque.
        if(!isTouching && Input.touchCount > 0) 
        {
			foreach(Touch myTouch in Input.touches)
            {
				if(myTouch.phase == TouchPhase.Began)
                {
					touchStart = myTouch;
                    isTouching = true;
					lastTouchPos = touchStart.position;
					break;
                }
            }
            if (!touchZoomIn && !touchZoomOut) {
                // A multi-tap picks the zoom direction from where the camera already is: within 5
                // of maxDistance it zooms in, within 5 of minDistance it zooms out, and in between
                // nothing happens.
                if (touchStart.tapCount > 1 && currentDistance >= maxDistance-5)
                {
                    touchZoomIn = true;
                } else if (touchStart.tapCount > 1 && currentDistance <= minDistance+5) {
                    touchZoomOut = true;
                }
            }
        }
		
		if (isTouching) {	// Quando estiver tocado
            // The touch of the finger that began, found by its id; with none, that finger has lifted.
            Touch touch = touchStart;
            touch.phase = TouchPhase.Ended;
            foreach (Touch myTouch in Input.touches)
            {
                if (myTouch.fingerId == touchStart.fingerId)
                    touch = myTouch;
            }
			
			// Capturar movimento de toque e realizar a orbitada.
			if(touch.phase == TouchPhase.Moved) 
            {
				// Calcula o quanto o orbitar's deg serão alterados com o arrastar
				Vector3 deltaPos = touch.deltaPosition;
				// deltaPosition is in pixels, so each pixel dragged turns the view by 200 × 0.02 =
				// 4 degrees.
				xDeg += deltaPos.x * xSpeed * 0.02f;
				yDeg -= deltaPos.y * ySpeed * 0.02f;
				yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
				desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
				currentRotation = transform.rotation;
				rotation = Quaternion.Lerp(currentRotation, desiredRotation, Time.deltaTime * zoomDampening);
    			transform.rotation = rotation;
            } else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
                isTouching = false;
            }
		
		}

		if (touchZoomIn) {
			desiredDistance = minDistance;
			if (Mathf.Abs(desiredDistance-currentDistance)<5) {
				currentDistance = desiredDistance;
				touchZoomIn = false;
			}
		} else if (touchZoomOut) {
			desiredDistance = maxDistance;
			if (Mathf.Abs(desiredDistance-currentDistance)<5) {
				currentDistance = desiredDistance;
				touchZoomOut = false;
			}
		}
		
		desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
		currentDistance = Mathf.Lerp(currentDistance, desiredDistance, .1f);

		position = target - (rotation * Vector3.forward * currentDistance + targetOffset);
		
		transform.position = position;
	}
	
	/*
	 * Limita o ângulo.
	 */
	static float ClampAngle(float angle, float min, float max) {
		// Wraps by a single 360 step and then clamps. With limits of -80 and 80, 370 becomes 10
		// and 100 becomes 80.
		if (angle < -360)
			angle += 360;
		if (angle > 360)
			angle -= 360;
		
		return Mathf.Clamp (angle, min, max);
	}
}
