/*
 * Handles the more-apps screen buttons: quit the app, open a publisher search in the store, or
 * reload GamePlay.
 */
using UnityEngine;

public class UIMoreApps : MonoBehaviour {

	public void OnClickBack(){
		Application.Quit();
	}

	public void OnClickMoreAppsnNGameFurther(){
		Application.OpenURL("market://search?q=pub:"+ GameManager.ACC4GAME);

	}

	public void OnClickBackInGP(){
		Application.LoadLevel("GamePlay");
	}
}
