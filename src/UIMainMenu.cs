/*
 * Runs the main menu canvas. It keeps the audio choice in PlayerPrefs and copies it to
 * AudioListener.volume and to the sprite of the sound button. Its buttons switch screens by
 * turning on the first child of another canvas. Start must cache canv_trans before SetAudioToggle
 * or the toggle handler runs, because every button lookup goes through it. Two seconds after
 * Start, the other-games buttons are shown only if JsonLoading reports that its JSON has loaded.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class UIMainMenu : MonoBehaviour {

	Transform canv_trans;
	public Sprite sprtOnAudio,sprtOffAudio;
	// Use this for initialization
	void Start () {
	canv_trans = gameObject.transform;
		StartCoroutine(wait2EnableMoreGamesBtn());
		SetAudioToggle();
	}

	public void SetAudioToggle(){
		// Any stored value other than 1 counts as audio off, and so does a missing key, which
		// GetInt returns as 0.
		if(PlayerPrefs.GetInt(GameManager.PPAUDIO_TOGGLE) == 1) {
			AudioListener.volume = 1;
			canv_trans.FindChild("btnSound").GetComponent<UnityEngine.UI.Image>().sprite = sprtOnAudio;
		}
		else{
			AudioListener.volume = 0;	
			canv_trans.FindChild("btnSound").GetComponent<UnityEngine.UI.Image>().sprite = sprtOffAudio;
		}
	}
	public void OnClickAudioToggle(){
		// Only stored values of 1 and 0 are flipped; any other value is left as it is, but Save
		// still runs.
		if(PlayerPrefs.GetInt(GameManager.PPAUDIO_TOGGLE) == 1) {
			AudioListener.volume = 0;
			PlayerPrefs.SetInt(GameManager.PPAUDIO_TOGGLE, 0);
			canv_trans.FindChild("btnSound").GetComponent<UnityEngine.UI.Image>().sprite = sprtOffAudio;
		}
		else if(PlayerPrefs.GetInt(GameManager.PPAUDIO_TOGGLE) == 0) {
			AudioListener.volume = 1;
			PlayerPrefs.SetInt(GameManager.PPAUDIO_TOGGLE, 1);
			canv_trans.FindChild("btnSound").GetComponent<UnityEngine.UI.Image>().sprite = sprtOnAudio; 
		}
		PlayerPrefs.Save();     
	}
	IEnumerator wait2EnableMoreGamesBtn(){
		// The check runs once, so if loading finishes after these 2 s the buttons stay hidden.
		yield return new WaitForSeconds(2.0f);
		EnableMoreGamesBtn();
	}

	void EnableMoreGamesBtn(){
		if (JsonLoading.isJsonLoaded) {
			canv_trans.FindChild("btnOthergame1").gameObject.SetActive(true);
			canv_trans.FindChild("btnOthergame2").gameObject.SetActive(true);

		} else {
			canv_trans.FindChild("btnOthergame1").gameObject.SetActive(false);
			canv_trans.FindChild("btnOthergame2").gameObject.SetActive(false);
		}
	}
	// Update is called once per frame
	void Update () {
	
	}

	public void OnClickStartGamePlay(){
		GameObject.Find("CanvLevels").transform.GetChild(0).gameObject.SetActive(true);
		this.gameObject.SetActive(false);
		
	}

	public void OnClickExit(){
		GameObject.Find("CanvMoreApps").transform.GetChild(0).gameObject.SetActive(true);
		GameObject.Find("CanvMainm").transform.GetChild(0).gameObject.SetActive(false);
	}

	public void OnClickInfo(){
		GameObject.Find("Canv_Info").transform.GetChild(0).gameObject.SetActive(true);
		this.gameObject.SetActive(false);
	}

	public void onClickRateUs(){
		Application.OpenURL("market://details?id="+GameManager.BNDLID);

	}


	public void OnClickFBShare(){
		FaceBShare.instance.OnClickFacebookButton();
	}
}
