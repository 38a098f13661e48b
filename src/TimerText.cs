using UnityEngine;

public class TimerText : MonoBehaviour {

	public static float timerc;
	// Use this for initialization
	void Start () {
			timerc = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// Counts only while GameController_.isfirsttime is false. For example, 125.7 s shows "
		// 02:05".
		if(!GameController_.isfirsttime){
			timerc += Time.deltaTime;
				int minutes = Mathf.FloorToInt(timerc / 60F);
				int seconds = Mathf.FloorToInt(timerc - minutes * 60);
				string formattedTime = string.Format("{0:00}:{1:00}", minutes, seconds);

				gameObject.GetComponent<UnityEngine.UI.Text>().text = " "+formattedTime;
		}
	}
}
