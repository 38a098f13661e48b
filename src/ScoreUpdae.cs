using UnityEngine;

public class ScoreUpdae : MonoBehaviour {
	public static int score;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Rewritten every frame so changes to the static score appear at once.
		gameObject.GetComponent<UnityEngine.UI.Text>().text = "Score : "+ score.ToString();
	}
}
