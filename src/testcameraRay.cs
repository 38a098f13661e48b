using UnityEngine;

public class testcameraRay : MonoBehaviour {

	public Camera cam1,cam2;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClickP(){
		print("OKOK");
		// Both cameras then render only the UI layer.
		cam1.cullingMask = 1 << LayerMask.NameToLayer("UI");
		cam2.cullingMask = 1 << LayerMask.NameToLayer("UI");
	}
}
