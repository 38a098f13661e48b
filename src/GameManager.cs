using UnityEngine;

/// <summary>
/// PlayerPrefs keys and other settings shared by the game. Changing a key string orphans values
/// already saved under the old key.
/// </summary>
public class GameManager : MonoBehaviour {
	// YOU NEED TO BE CAREFUL ABOUT THE STRING NAMES, when written in inspecto, make sure there in no spaces in front of the string or in the end of the string



		//THE COPIED APPID GOES HERE:
		public const string FBAPPID = "YOUR_FACEBOOK_APP_ID";


	//USING PLAYER PREFS TO STORE SOME  VALUES ON Persis
	public static string PPHIGHSCORE 		=	"com.fl.games.vr.pokeman.highscore";
	public static string PPAUDIO_TOGGLE 	=	"com.fl.games.vr.pokeman.auio_toggle";
	public static string PPINPUT_TOGGLE 	=	"com.fl.games.vr.pokeman.input_toggle";
	public static string PPCURR_LEVEL 		=	"com.fl.games.vr.pokeman.curr_level";
	public static string PPMAX_LEVEL 		=	"com.fl.games.vr.pokeman.max_level";
	public static string PPCAMERA_TOG 		=	"com.fl.games.vr.pokeman.camtogl";
	public static string PPINTALLCOUNT 		=	"com.fl.games.vr.pokeman.ppinstallcount";
	public static string PPADSTATUS 		=	"com.fl.games.vr.pokeman.adstatus";
	/// <summary>
	/// Six levels, matching cases 1 to 6 in GampPlayLoader.LoadCurrentLevel.
	/// </summary>
	public static int 	 TOTAL_LEVEL 		= 6; 		//TOTAL NO OF LEVELS...

	public static string PPSHSCORECMN 	=	"com.fl.games.vr.pokeman.adstatus";
	/// <summary>
	/// Per-level keys are the common key plus the level digit. For example, level 3 uses
	/// PPSHSCORECMN + "3".
	/// </summary>
	public static string PPSHSCOREL1 	= 	PPSHSCORECMN + "1";
	public static string PPSHSCOREL2 	= 	PPSHSCORECMN + "2";
	public static string PPSHSCOREL3 	= 	PPSHSCORECMN + "3";
	public static string PPSHSCOREL4 	= 	PPSHSCORECMN + "4";
	public static string PPSHSCOREL5 	= 	PPSHSCORECMN + "5";
	public static string PPSHSCOREL6 	= 	PPSHSCORECMN + "6";

	// iap purchaga related strings
	public static string IAPPRODUCT_NOADS 	= "com.fl.games.vr.pokeman.removeadsproduct";	// should be same as in your IStoreAssets as PURCAHSE TYPE -> MARKET ITEM -> PRODUCTID in SOOMLA
	/// <summary>
	/// Must match the item id defined in the Soomla store assets.
	/// </summary>
	public static string IAPITEM_ID_NOADS 	= "NoadsItem";	// should be same as in your IStoreAssets


	public static string BNDLID 	= "com.fl.games.vr.pokeman";
	public static string GAMENAME 	= "VR Pokeman";
	/// <summary>
	/// Already percent-encoded, so it can go into a URL as is.
	/// </summary>
	public static string ACC4GAME	= "Photo%20To%20HD%20Video%20Convertor";
	public static string SERVERLINK = "http://moreapps.example/Moreapps/";
	public static string FBIMGLINKS = SERVERLINK+"img/--" ;
	public static string MOREAPPSLINK = SERVERLINK + "json.php?categoryName=VR%20Pokeman";

	public static float PlayerDefaultWalkSpeed = 0.7f;


	public static string ADS_ADMOB_BANNER = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	public static string ADS_ADMOB_INTERSTT ="ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";

	

	// Use this for initialization
	void Start () 
	{
		// Ensures first-run defaults exist before other code reads these keys.
		assignHighscorePP();
		assignAudioPP();

	}	

	void assignHighscorePP(){
		// The high score is created as 0 only when the key is missing. An existing score is kept.
		if(PlayerPrefs.HasKey(PPHIGHSCORE)){}else{
			print ("Setting first ");
			PlayerPrefs.SetInt(PPHIGHSCORE, 0);
		}
		PlayerPrefs.Save();
	}

	void assignAudioPP(){
		if(PlayerPrefs.HasKey(PPAUDIO_TOGGLE))
		{
			// The stored int becomes the volume directly, so 1 plays at full volume and 0 mutes.
			AudioListener.volume=PlayerPrefs.GetInt(PPAUDIO_TOGGLE);
		}
		else
		{
			PlayerPrefs.SetInt(PPAUDIO_TOGGLE,1);
			AudioListener.volume=1;
			PlayerPrefs.Save();
		}
	}

	public void BackTomainm(){
		Application.LoadLevel("Mainmenu");
	}
	
}
