/*
 * Flies a plane forward at planeSpeed and steers it from the device accelerometer. Steering only
 * takes effect once the plane reaches a quarter of maxSpeed. The "TYPE" PlayerPrefs value picks
 * which accelerometer axis controls pitch. Optional fin objects are turned to match the tilt.
 */
using UnityEngine;
public class PlaneController : MonoBehaviour 
	{
		public GameObject explosionParticle ,rearLeftFin, rearRightFin ,leftWingRotationFin, rightWingRotationFin;
		public GameObject[] rotors;
		
		public float uplift; 
		public float planeSpeed, maxSpeed; 
		private float xacc; 
		
		void  Start ()
		{

		}

		void  Update ()
		{
			//go forward
			transform.Translate(Vector3.forward*Time.deltaTime*planeSpeed);
			
			//control only if speed is atleast one forth of max speed
			//deviate speed according to tilt
			if(planeSpeed >= maxSpeed/4f)
			{
				//calibrate tilt according to player mode
				if(PlayerPrefs.GetInt("TYPE")==1)
				{
					// Pitch and yaw change by half the tilt value every frame, so the turn rate
					// depends on the frame rate. Roll is replaced by xacc each frame.
					transform.eulerAngles = new Vector3(transform.eulerAngles.x+Input.acceleration.y/2,transform.eulerAngles.y+Input.acceleration.x/2,xacc);

					//tilt rear and wings fins
					if(rearLeftFin)
					{
						// A full tilt of 1 turns a fin 30 degrees. Each fin is only moved if it is
						// assigned.
						rearLeftFin.transform.localEulerAngles = new Vector3(Input.acceleration.y*30,rearLeftFin.transform.localEulerAngles.y,rearLeftFin.transform.localEulerAngles.z);
					}
					if(rearRightFin)
					{
						rearRightFin.transform.localEulerAngles = new Vector3(Input.acceleration.y*30,rearRightFin.transform.localEulerAngles.y,rearRightFin.transform.localEulerAngles.z);
					}
					if(leftWingRotationFin)
					{
						// The wing fins use the negated sideways tilt, so a tilt of 0.5 sets them
						// to -15 degrees.
						leftWingRotationFin.transform.localEulerAngles = new Vector3(-Input.acceleration.x*30,leftWingRotationFin.transform.localEulerAngles.y,leftWingRotationFin.transform.localEulerAngles.z);
					}
					if(rightWingRotationFin)
					{
						rightWingRotationFin.transform.localEulerAngles = new Vector3(-Input.acceleration.x*30,rightWingRotationFin.transform.localEulerAngles.y,rightWingRotationFin.transform.localEulerAngles.z);
					}
				}
				else
				{
					// In the other mode the forward-back tilt (z) drives pitch with its sign
					// reversed, and yaw still comes from x.
					transform.eulerAngles = new Vector3(transform.eulerAngles.x-Input.acceleration.z/2,transform.eulerAngles.y+Input.acceleration.x/2,xacc);

					//tilt rear and wings fins
					if(rearLeftFin)
					{
						rearLeftFin.transform.localEulerAngles = new Vector3(Input.acceleration.z*30,rearLeftFin.transform.localEulerAngles.y,rearLeftFin.transform.localEulerAngles.z);
					}
					if(rearRightFin)
					{
						rearRightFin.transform.localEulerAngles = new Vector3(Input.acceleration.z*30,rearRightFin.transform.localEulerAngles.y,rearRightFin.transform.localEulerAngles.z);
					}
					if(leftWingRotationFin)
					{
						leftWingRotationFin.transform.localEulerAngles = new Vector3(-Input.acceleration.x*30,leftWingRotationFin.transform.localEulerAngles.y,leftWingRotationFin.transform.localEulerAngles.z);
					}
					if(rightWingRotationFin)
					{
						rightWingRotationFin.transform.localEulerAngles = new Vector3(-Input.acceleration.x*30,rightWingRotationFin.transform.localEulerAngles.y,rightWingRotationFin.transform.localEulerAngles.z);
					}
				}
			}
		}
	}
