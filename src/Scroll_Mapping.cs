using UnityEngine;

public class Scroll_Mapping : MonoBehaviour {


	
	// Update is called once per frame
	float Offset;
	public float ScrollSpeed = 0.5f;
	void Update () {
		Offset = Offset + (Time.deltaTime * ScrollSpeed);
		// Scaled time halts scrolling when paused. Accessing .material gives this renderer its own
		// copy.
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(Offset , 0.01f);
	}
}
