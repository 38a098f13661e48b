using UnityEngine;

public class ToastMsg : MonoBehaviour {

	public float timeToDeActivate;
	private float currTime;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Resetting on hide gives each activation the full timeToDeActivate again.
		currTime+=Time.deltaTime;
		if(currTime>=timeToDeActivate){
			currTime = 0;
			gameObject.SetActive(false);
		}
	}
}
