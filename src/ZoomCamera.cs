using UnityEngine;

/// <summary>
/// Pinch zoom that changes fieldOfView only, so the Camera must be on this object and in
/// perspective mode.
/// </summary>
public class ZoomCamera : MonoBehaviour 
	{
		public float perspectiveZoomSpeed = 0.1f;        // The rate of change of the field of view in perspective mode.
		public float orthoZoomSpeed = 0.1f;        // The rate of change of the orthographic size in orthographic mode.        


		// Use this for initialization
		void Start () 
		{
		}
		
		// Update is called once per frame
		void Update () 
		{
			// If there are two touches on the device...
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
				// Spreading the fingers 50 px apart gives a difference of -50, which narrows the
				// view by 5 degrees at speed 0.1. The lower clamp here is 30, not 20 as in
				// CameraControl.
				float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

				// Find the difference in the distances between each frame.
				float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

					// ... change the field of view based on the change in distance between the touches.
					GetComponent<Camera>().fieldOfView+=deltaMagnitudeDiff * perspectiveZoomSpeed;

					// Keep the field of view between 30 and 60.
					GetComponent<Camera>().fieldOfView = Mathf.Clamp(GetComponent<Camera>().fieldOfView, 30.0f, 60.0f);

			}
		}



	}
