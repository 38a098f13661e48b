using UnityEngine;

public class UISettings : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Returns to the main menu by showing its panel under CanvGameController and hiding the
	/// settings canvas.
	/// </summary>
	public void OnClickBack(){
		GameObject.Find("CanvGameController").transform.FindChild("Canvas").FindChild("mainmenu_Panel").gameObject.SetActive(true);
		GameObject.Find("CanSettings").transform.FindChild("Canvas").gameObject.SetActive(false);

	}
	// Update is called once per frame
	void Update () {
	
	}
}
