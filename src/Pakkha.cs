using UnityEngine;

public class Pakkha : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Turns 5 degrees per frame in Update, so it keeps spinning when timeScale is 0.
		transform.Rotate(0,0,5);

	}
}
