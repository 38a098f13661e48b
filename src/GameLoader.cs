using UnityEngine;

/// <summary>
/// The levels screen (on CanvLevels). Keeps the level being played and the highest unlocked one,
/// and loads the game at the level picked.
/// </summary>
public class GameLoader : MonoBehaviour {

	public static int CurrentLevel = 1;
	public static int MaxLevel = 1;
	// One life limit a level, GameManager.TOTAL_LEVEL entries, level 1 first.
	public static int[] LevelLifeLimite = {5, 5, 4, 4, 3, 3};

	// Use this for initialization
	void Start () {
		if(PlayerPrefs.HasKey(GameManager.PPMAX_LEVEL)){
			MaxLevel = PlayerPrefs.GetInt(GameManager.PPMAX_LEVEL);
		}else{
			MaxLevel = 1;
		}
	}

	// Level buttons pass their level number. A level above MaxLevel is still locked.
	public void OnClickLevel(int level){
		if(level > MaxLevel){
			print("Level "+level+" is locked");
			return;
		}
		CurrentLevel = level;
		Application.LoadLevel("GamePlay");
	}
}
