/*
 * Reacts to the player's trigger contacts on the road by changing the static speed and height in
 * walkFrwrd, lowering lifeUpdate.life and playing sounds. Speed pads and path-miss triggers start
 * coroutines that later bring the speed back. Obstacles and the finish target set static flags,
 * and Update turns each flag into the game-over panel with timeScale frozen. Because the flags are
 * static, other code can raise the same ending, and each flag is cleared after one handling.
 */
using UnityEngine;
using System.Collections;

public class OnRoadPlyerEffect : MonoBehaviour {

	/// <summary>
	/// Filled once in Start, and placePlayerAtElsePosition picks respawn points from it, so
	/// path-miss objects tagged after Start are never chosen.
	/// </summary>
	private  GameObject[] allOnRoadPathMiss;
	private float yPos;
	float velocity = 10f;

	public GameObject Canvfadeimge;
	public GameObject CanvScore;
	public GameObject PlayerObj;
	/// <summary>
	/// Set by trigger handling or by other code; Update handles it on the next frame and then
	/// clears it, so one raise gives one game-over screen.
	/// </summary>
	public static bool isGameOver;
	public static bool isLevelFinish;
	/// <summary>
	/// Holds text naming which ending happened, written just before the game-over panel is shown.
	/// </summary>
	public static string strReason4GameOver;

	private GameObject Timertxt;
	private UnityEngine.UI.Text timeText;

	private bool GameOverOrFinish;

	private Transform SpeedoMeterStrans;
	/// <summary>
	/// Handle of the pending speed reset, kept so that a newer pad or a path miss can stop it.
	/// </summary>
	private Coroutine speedReset;

	public AudioClip audSpeedup;
	public AudioClip audSpeedDown;
	public AudioClip audPathmiss;
	public AudioClip audLifeLose;
	public AudioClip audLevelfinishSound;
	public AudioClip audTimeupsound;
	// Use this for initialization
	void Start () {
		allOnRoadPathMiss = GameObject.FindGameObjectsWithTag("or_pathmiss");
		print(allOnRoadPathMiss.Length + "is length");
  }

  void LateUpdate() {
    // After a path miss sets Plyer_Ypos to -3, this raises it by 2 per second, so it passes 0.5
    // after about 1.75 s and may overshoot by one frame's step.
    if(walkFrwrd.Plyer_Ypos<0.5f){
			walkFrwrd.Plyer_Ypos+=Time.deltaTime * 2f;
		}
 }
	// Update is called once per frame
	void Update () {
		if(isGameOver){
			CheckForLifeOver();
			isGameOver = false;
		}
		if(isLevelFinish){
			CheckForLevelFinish();
			isLevelFinish = false;
		}

	}

	void CheckForLifeOver(){
		strReason4GameOver = "Health Finish";
		PrepareGameOver();
	}

	void CheckForLevelFinish(){
		strReason4GameOver = "Level Finish";
		PrepareGameOver();
	}


	void PrepareGameOver(){
		CanvScore.SetActive(false);
		GameObject.Find("CanvGameController").transform.GetChild(0).gameObject.SetActive(false);
		GameObject.Find("CanvGameOver").transform.GetChild(0).gameObject.SetActive(true);
		// With timeScale at 0, Time.deltaTime is 0, so movement in walkFrwrd and the timers that
		// use it stop.
		Time.timeScale = 0;
		StartCoroutine(WaittoGameResult());
	}

	IEnumerator WaittoGameResult(){
		yield return new WaitForSeconds(1f);
	}

	void OnTriggerEnter(Collider other){
		if(other.gameObject.tag=="or_speedup"){
			walkFrwrd.speed = 1.0f;
			this.GetComponent<AudioSource> ().PlayOneShot (audSpeedup);
			// Each pad starts its own 10 s reset and cancels the one still pending, so only the
			// latest pad's timer restores the default speed.
			if(speedReset!=null) StopCoroutine(speedReset);
			speedReset = StartCoroutine(waitToSetDefaultSpeed());	
		}
		if(other.gameObject.tag=="or_speeddown"){
			walkFrwrd.speed = 0.4f;
			this.GetComponent<AudioSource> ().PlayOneShot (audSpeedDown);
			if(speedReset!=null) StopCoroutine(speedReset);
			speedReset = StartCoroutine(waitToSetDefaultSpeed());	
		}
		if(other.gameObject.tag=="or_pathmiss"){
			// Disabling the touched trigger keeps it from firing again while the player is moved;
			// WaittoEnableallOnRoadPathMissColl turns it back on after 4 s.
			other.gameObject.GetComponent<CapsuleCollider> ().enabled = false;
			this.GetComponent<AudioSource> ().PlayOneShot (audPathmiss);
			walkFrwrd.speed = 0f;
			// A pad's pending reset would cut the slow recovery short.
			if(speedReset!=null) StopCoroutine(speedReset);
			placePlayerAtElsePosition(other.gameObject);
			StartCoroutine(IncreaseSpeedSlowly());
		}

		if(other.gameObject.tag=="obstacle"){
			// Hits when life is already 0 are ignored. The collider is off for 3 s, so one
			// obstacle costs only one life per pass.
			if(lifeUpdate.life>0){
				other.gameObject.GetComponent<Collider> ().enabled = false;
				StartCoroutine(WaittoEnableCollider(other.gameObject));
				lifeUpdate.life--;
				this.GetComponent<AudioSource> ().PlayOneShot (audLifeLose);

				// Only the hit that brings life down to 0 raises isGameOver.
				if(lifeUpdate.life<=0){
					isGameOver = true;
				}
			}
			

		}

		if(other.gameObject.tag=="FinishTarget"){
			print("Touched Finish");
			this.GetComponent<AudioSource> ().PlayOneShot (audLevelfinishSound);
			isLevelFinish = true;
		}

	}

	IEnumerator WaittoEnableCollider(GameObject go){
		yield return new WaitForSeconds(3.0f);
		go.GetComponent<Collider> ().enabled = true;
	}

	/// <summary>
	/// Adds 0.05 every 0.5 s and checks after adding, so the last step can pass the default speed.
	/// For example, going from 0 to 0.5 would take 10 steps, about 5 s.
	/// </summary>
	IEnumerator IncreaseSpeedSlowly(){
		yield return new WaitForSeconds(0.5f);
		walkFrwrd.speed+=0.05f;
		if(walkFrwrd.speed<GameManager.PlayerDefaultWalkSpeed){
			StartCoroutine(IncreaseSpeedSlowly());
		}

	}


	void placePlayerAtElsePosition(GameObject otherObj){
		// The integer Random.Range excludes its maximum, so rx always falls in the array. A point
		// equal to the touched trigger is drawn again.
		int rx = Random.Range(0,allOnRoadPathMiss.Length);
		int id = otherObj.GetInstanceID();
		if(id==allOnRoadPathMiss[rx].GetInstanceID()){
			placePlayerAtElsePosition(otherObj);
			return;
		}
		Canvfadeimge.GetComponent<CanvasGroup>().alpha = 1f;
		StartCoroutine(Canvfadeimge.GetComponent<FadeImage>().DoFadeCoroutine());
		walkFrwrd.canMove = false;
		// Drops the player below the road, and LateUpdate then raises it back.
		walkFrwrd.Plyer_Ypos = -3f;
		GameObject go = allOnRoadPathMiss[rx];
		// Turns off the destination trigger so that arriving on it does not count as a second
		// miss.
		go.GetComponent<CapsuleCollider> ().enabled = false;
		GameObject.Find("GvrMainPlayerME").transform.FindChild("Head").position = go.transform.position;
		StartCoroutine(WaittoEnableallOnRoadPathMissColl(otherObj,go));
	}

	/// <summary>
	/// After 4 s, movement is allowed again and both triggers from the jump are turned back on.
	/// </summary>
	IEnumerator WaittoEnableallOnRoadPathMissColl(GameObject otherObj,GameObject newObj){
		yield return new WaitForSeconds(4.0f);
		walkFrwrd.canMove = true;
		otherObj.GetComponent<CapsuleCollider>().enabled = true;
		newObj.GetComponent<CapsuleCollider>().enabled = true;
	}

	IEnumerator waitToSetDefaultSpeed(){
		yield return new WaitForSeconds(10.0f);
		print("Default SPeed");
		walkFrwrd.speed = GameManager.PlayerDefaultWalkSpeed;

	}
}
