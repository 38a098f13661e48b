using UnityEngine;

public class LookArrowAtTarget : MonoBehaviour {

	public Transform finalTarget;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Turns every frame toward finalTarget, which GampPlayLoader assigns when it places the
		// target.
		gameObject.transform.LookAt(finalTarget);
	}
}
