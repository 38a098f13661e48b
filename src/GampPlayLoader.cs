/*
 * Sets up and restarts a level of the VR game scene. Start finds the canvases, the player, the
 * finish target and the track container by name. It seeds the static timer from the level's life
 * limit, labels the level, then calls ResetAll. ResetAll may show an ad, places the player and
 * target on a randomly chosen track, runs the per-level switch and clears the game-over flags;
 * because it is public, other code can call it again to restart. Update keeps the three canvases
 * over the player's head every frame, and the static fields keep their values across scene
 * reloads.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;


public class GampPlayLoader : MonoBehaviour {

	public static bool isSteeringwheel;
	public static float timer = 0;
	public static float	MaxDimondGenArea;
	Vector3 Ter_Size;

	public static int lno;
	Transform playerTrans,finishTargetTrans;
	Texture textur;
	Transform 	GoldsMain;
	static int incrementShowAds;
	static int min1 = 1;
	static int max1 = 3;
	static int isAdsTurn = 1;
	GameObject AllPlayernTargetTrans;
	Transform CanvGameController,CanvSettings,CanvGameOver;
	Transform scoreCanvTrans,playerHeadTrans;

	public static int totalPickupInLevel;

	void Start (){	
		CanvGameController = GameObject.Find("CanvGameController").transform;
		CanvSettings = GameObject.Find("CanSettings").transform;
		CanvGameOver = GameObject.Find("CanvGameOver").transform;

		AllPlayernTargetTrans = GameObject.Find("PnT_Transform");
		// Levels are 1-based, so CurrentLevel must lie between 1 and the length of
		// LevelLifeLimite.
		timer = GameLoader.LevelLifeLimite[GameLoader.CurrentLevel-1];

		// The score canvas is reached by a fixed path, the first child of the first child of
		// GvrMainPlayerME; if that hierarchy changes, Find returns null and the next line throws.
		scoreCanvTrans = GameObject.Find("GvrMainPlayerME").transform.GetChild(0).GetChild(0).Find("CanvScore");
		scoreCanvTrans.Find("txtslevel").GetComponent<Text>().text = "Level : "+ GameLoader.CurrentLevel;
		
		playerTrans = GameObject.Find ("GvrMainPlayerME").transform;
		finishTargetTrans = GameObject.Find ("TargetPockman").transform;

		playerHeadTrans = playerTrans.FindChild("Head");
		print(GameLoader.CurrentLevel+ " == "+GameLoader.MaxLevel);
		ResetAll();

	}

	public void ResetAll(){
		// Restores normal game speed before the level starts again.
		Time.timeScale = 1;
		print("reset Loaded ");

		if(!Soomla.Store.Example.RemoveAds.isRemoveAdsOwened){
			Debug.Log("Noads is not activated");
			AdMgmnt();
		}else{
			Debug.Log("Noads ACTIVATED");
		}

		TimerText.timerc = 0;
		setTran_PlayerNtarget();
		LoadCurrentLevel(GameLoader.CurrentLevel);
		OnRoadPlyerEffect.isGameOver = false;
		OnRoadPlyerEffect.isLevelFinish = false;
		GameObject.Find("CanvGameController").transform.GetChild(0).gameObject.SetActive(true);
		GameObject.Find("CanvGameOver").transform.GetChild(0).gameObject.SetActive(false);
		scoreCanvTrans.gameObject.SetActive(true);
		

	}

	/// <summary>
	/// Random.Range on ints excludes the max, so showAdAt is 1 or 2. An ad shows on the 1st or 2nd
	/// reset and by the 3rd at the latest. The counters are static, so they survive scene reloads.
	/// </summary>
	void AdMgmnt(){
		incrementShowAds++;
		int showAdAt = Random.Range (min1, max1);
		
		if (incrementShowAds == showAdAt || incrementShowAds == max1) {
			// isAdsTurn flips between 1 and 2, so video ads and AdMob interstitials take turns,
			// starting with a video ad.
			if(isAdsTurn == 1){
				Debug.Log("SHOW Vid ADS");
				isAdsTurn = 2;
				ShowUnityVidAd();
			}else if(isAdsTurn == 2){
				Debug.Log("SHOW ADMOB ADS");
				isAdsTurn = 1;
				GameObject.Find("Admob_DnD").GetComponent<Admob_scripts>().ShowInterstitial();
			}
			

			// Clearing the counter opens the next window of one to three resets.
			incrementShowAds = 0;
			print("Shown.. "+incrementShowAds);
		}
	}

	public void ShowUnityVidAd(){ 
		if (Advertisement.IsReady()) {
			Advertisement.Show();
		}
	}



	void LoadCurrentLevel(int currLevel){
		print("Current level  : "+ currLevel);
		switch(currLevel){

			case 1: AssigneLevel1();break;
			case 2: AssigneLevel2();break;
			case 3: AssigneLevel3();break;
			case 4: AssigneLevel4();break;
			case 5: AssigneLevel5();break;
			case 6: AssigneLevel6();break;
			
			default : print("Default Executed in switch - case...."); break;
		}
		// Life is read from GameLoader.CurrentLevel, not from currLevel.
		lifeUpdate.life = GameLoader.LevelLifeLimite[GameLoader.CurrentLevel-1];
		ScoreUpdae.score = 0;
		
	}

	void Update () 
	{
		// The canvases follow the head on x and z only and keep their own height; the game-over
		// and settings canvases copy the controller canvas position.
		CanvGameController.position = new Vector3(playerHeadTrans.position.x, CanvGameController.position.y,playerHeadTrans.position.z);
		CanvGameOver.position = CanvGameController.position;
		CanvSettings.position = CanvGameController.position;
	}	
	
	/// <summary>
	/// Random.Range with ints excludes the max, so picked runs from 0 to childCount-1; with 3
	/// tracks it is 0, 1 or 2. Only that child is activated here. Its playerTrans child sets the
	/// head's x and z, and its tagerTrans child places the finish target, which the arrow then
	/// points at. With no children the loop does nothing.
	/// </summary>
	void setTran_PlayerNtarget(){
		int trackCount = AllPlayernTargetTrans.transform.childCount;
		int picked=	Random.Range (0, trackCount);
		for(int i = 0; i < trackCount;i++){
			if(i == picked){
				
				print("name : "+AllPlayernTargetTrans.transform.GetChild(i).name);
				AllPlayernTargetTrans.transform.GetChild(i).gameObject.SetActive(true);
				Vector3 playerPos =	AllPlayernTargetTrans.transform.GetChild(i).FindChild("playerTrans").position;
				
				print("this is pos from reset : "+ playerPos);
				playerHeadTrans.position =new  Vector3(playerPos.x,playerTrans.position.y,playerPos.z);
							
				finishTargetTrans.position = AllPlayernTargetTrans.transform.GetChild(i).FindChild("tagerTrans").position ;
				GameObject.Find("ArrowCube").GetComponent<LookArrowAtTarget>().finalTarget = finishTargetTrans;
			}
		}
	}	

	Texture setThisTexure(string pathq){
	return Resources.Load(pathq, typeof(Texture)) as Texture;
	}

	void AssigneLevel1(){
		print("Level 1");


	}

	void AssigneLevel2(){
		print("Level 2");
	}

	void AssigneLevel3(){
		print("Level 3");
	}

	void AssigneLevel4(){
		print("Level 4");
	}

	void AssigneLevel5(){
		print("Level 5");
	}

	void AssigneLevel6(){
		print("Level 6");
	}
}
