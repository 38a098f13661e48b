/*
 * Moves the player forward each frame at the static speed unless a short forward raycast hits
 * something. It pins the player's height to Plyer_Ypos and keeps the radar camera above it. speed,
 * canMove and Plyer_Ypos are static so that OnRoadPlyerEffect can change them.
 */
using UnityEngine;

public class walkFrwrd : MonoBehaviour {

	public static float speed = GameManager.PlayerDefaultWalkSpeed;
	public static bool canMove = true;
	private Transform minmapCameraTrans;
	public static float Plyer_Ypos;
	// Use this for initialization
	void Start () {
		Plyer_Ypos = 0.5f;
		minmapCameraTrans = GameObject.Find("RadarCamera").transform;
	}
	
	// Update is called once per frame
	void Update () {
	minmapCameraTrans.position = new Vector3(gameObject.transform.position.x,minmapCameraTrans.position.y,gameObject.transform.position.z);
	// The x angle of 90 points the radar camera straight down, and its yaw follows the player.
	minmapCameraTrans.eulerAngles =new Vector3(90,gameObject.transform.eulerAngles.y,0);
		gameObject.transform.position = new Vector3(gameObject.transform.position.x,Plyer_Ypos,gameObject.transform.position.z);
		Vector3 forward = transform.TransformDirection(Vector3.forward);
		RaycastHit hit;
		// The ray is 0.5 units long, so anything closer ahead blocks the Translate for that frame.
		if (Physics.Raycast (transform.position, forward, out hit, 0.5f)) {

			if(hit.collider.tag !="obstacle" || hit.collider.tag!="or_pathmiss"){
				canMove = false;
			}
		}
		else {
			canMove = true;
			transform.Translate(Vector3.forward * Time.deltaTime *speed);

		}

	}


	void FixedUpdate(){

	}

}
