using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Soomla;
using Soomla.Store;

public class FadeImage : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Needs a CanvasGroup on the same object. Alpha drops by deltaTime/5 per frame, so a fade from
	/// 1 takes about 5 seconds. Input is disabled only once alpha reaches 0.
	/// </summary>
	public IEnumerator	DoFadeCoroutine () {
		CanvasGroup canvGroup = GetComponent<CanvasGroup>();
		while (canvGroup.alpha > 0) {
			canvGroup.alpha -= Time.deltaTime / 5;
			yield return null;
		}
		canvGroup.interactable = false;
		yield return null;
	}


}
