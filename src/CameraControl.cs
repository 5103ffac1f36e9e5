using UnityEngine;
using TouchControlsKit;
/// <summary>
/// Chase camera that eases toward the target's yaw and height and sits distance units behind it.
/// Update also changes distance and height after level completion and applies pinch zoom.
/// </summary>
public class CameraControl : MonoBehaviour 
	{
		public Transform target;
		public float distance = 10.0f;
		public float height = 5.0f;
		public float heightDamping = 2.0f;
		public float rotationDamping = 3.0f;
		public GameObject cameraTarget;
		public float perspectiveZoomSpeed = 0.1f;
		public float orthoZoomSpeed = 0.1f; 
		
		
		void  Start ()
		{

		}

		void  LateUpdate ()
		{
			if(!target)
			{
				// While no target is set, it is looked up by the "Jahaz" tag each frame, so an
				// object with that tag must exist.
				target = GameObject.FindGameObjectWithTag("Jahaz").transform;
			}
			
			var wantedRotationAngle = target.eulerAngles.y;
			var wantedHeight = target.position.y + height;
			    
			var currentRotationAngle = transform.eulerAngles.y;
			var currentHeight = transform.position.y;
			  
			// Damping times deltaTime is the fraction of the gap closed this frame. For example,
			// rotationDamping 3 at 60 fps closes 5% of the remaining angle.
			currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle,rotationDamping * Time.deltaTime);
			currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
			
			var currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
			transform.position = target.position;
			transform.position -= currentRotation * Vector3.forward * distance;
			// The damped height replaces the height from the offset, so vertical follow eases
			// separately from yaw.
			transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);
			transform.LookAt (target);
			
			//controlling camera with controlls
			cameraTarget.transform.localEulerAngles = new Vector3(0f, cameraTarget.transform.localEulerAngles.y+InputManager.GetAxis("Camera", "Horizontal")*2.5f, 0f);
	
		}
		private float cameray;
		
		bool once;
		public void Update()
		{
			if(General.levelcomplete)
			{
				if(!once)
				{
					// The once flag makes the +40 distance and +16 height apply a single time
					// rather than every frame.
					once= true;

					cameray = cameraTarget.transform.localEulerAngles.y;
					distance = distance+40;
					height = height+16;
				}
				


				// Steps 5 degrees per frame toward 180, not scaled by time, so the swing speed
				// follows frame rate.
				cameray = Mathf.MoveTowards(cameray, 180, 5);
				cameraTarget.transform.localEulerAngles = new Vector3(0f, cameray, 0f);
				
			}
				
			//zoom in and zoom out camera
			if (Input.touchCount == 2) 
			{
				// Store both touches.
				Touch touchZero = Input.GetTouch(0);
				Touch touchOne = Input.GetTouch(1);

				// Find the position in the previous frame of each touch.
				Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
				Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

				// Find the magnitude of the vector (the distance) between the touches in each frame.
				float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
				// Pinching in makes the difference positive and widens the view; spreading narrows
				// it.
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

				// Find the difference in the distances between each frame.
				float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

					// ... change the field of view based on the change in distance between the touches.
					GetComponent<Camera>().fieldOfView+=deltaMagnitudeDiff * perspectiveZoomSpeed;

					// Keep the field of view between 20 and 60.
					GetComponent<Camera>().fieldOfView = Mathf.Clamp(GetComponent<Camera>().fieldOfView, 20.0f, 60.0f);

			}
		}

	}
