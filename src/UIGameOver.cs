using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The end screen (CanvGameOver's first child). Shows why the game ended, sets the text to share
/// and, after finishing the highest unlocked level, unlocks the next one.
/// </summary>
public class UIGameOver : MonoBehaviour {

	public static string toShare;

	void OnEnable () {
		GetComponent<Text>().text = OnRoadPlyerEffect.strReason4GameOver;
		if(OnRoadPlyerEffect.strReason4GameOver == "Level Finish" && GameLoader.CurrentLevel == GameLoader.MaxLevel && GameLoader.MaxLevel < GameManager.TOTAL_LEVEL){
			GameLoader.MaxLevel++;
			PlayerPrefs.SetInt(GameManager.PPMAX_LEVEL, GameLoader.MaxLevel);
			PlayerPrefs.Save();
		}
		toShare = "I reached Level "+GameLoader.MaxLevel;
	}
}
