using UnityEngine;
using System.Collections;
using LitJson;

/// <summary>
/// Loads the more-apps list from GameManager.MOREAPPSLINK. isJsonLoaded is true only once the list
/// has arrived and parsed.
/// </summary>
public class JsonLoading : MonoBehaviour {

	public static bool isJsonLoaded;

	// Use this for initialization
	void Start () {
		isJsonLoaded = false;
		StartCoroutine(LoadMoreApps());
	}

	IEnumerator LoadMoreApps(){
		WWW www = new WWW(GameManager.MOREAPPSLINK);
		yield return www;
		if(!string.IsNullOrEmpty(www.error)){
			print("More apps not loaded : "+www.error);
			yield break;
		}
		try{
			isJsonLoaded = JsonMapper.ToObject(www.text).IsArray;
		}catch(JsonException e){
			print("More apps not parsed : "+e.Message);
		}
	}
}
