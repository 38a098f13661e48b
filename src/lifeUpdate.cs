using UnityEngine;

public class lifeUpdate : MonoBehaviour {

	public static int life;
	private UnityEngine.UI.Text text;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Rewritten every frame so changes to the static life show without a notification.
		gameObject.GetComponent<UnityEngine.UI.Text>().text = "Life : "+ life.ToString();
	}
}
