using UnityEngine;

/// <summary>
/// Shares by opening the feed dialog URL in the browser. No SDK is used.
/// </summary>
public class FaceBShare : MonoBehaviour {
	private const string FACEBOOK_APP_ID = GameManager.FBAPPID;
	private const string FACEBOOK_URL = "http://www.facebook.com/dialog/feed";

	//TO USE THIS IN OTHER SCENE
	public static FaceBShare instance;

	//YOU CAN REPLACE THIS WITH YOUR APP LINK TO DOWNLOAD
	private string strgameLink;

	//STORE AVAILABLE IMG LINK HERE
	private string strimgLink;

	/// <summary>
	/// instance is only assigned once Start runs, so other scripts see null before then.
	/// </summary>
	void Start() {

		strgameLink = "https://play.google.com/store/apps/details?id=" + GameManager.BNDLID;
		
		//STORE AVAILABLE IMG LINK HERE
		strimgLink = GameManager.FBIMGLINKS;
		//
		//TO USE THIS IN OTHER SCENE
		instance = this;
	}


		
		//THIUS METHOD IS TO SHARE IT ON FACEBOOK

		void ShareToFacebook (string linkParameter, string nameParameter, string captionParameter, string descriptionParameter, string pictureParameter, string redirectParameter)
		{
						// Every value except the app id is escaped before it goes into the query
						// string.
						Application.OpenURL (FACEBOOK_URL + 
				"?app_id=" + FACEBOOK_APP_ID + 
				"&link=" + WWW.EscapeURL (linkParameter) +
				"&name=" + WWW.EscapeURL (nameParameter) +
				"&caption=" + WWW.EscapeURL (captionParameter) +
				"&description=" + WWW.EscapeURL (descriptionParameter) +
				"&picture=" + WWW.EscapeURL (pictureParameter) +
				"&redirect_uri=" + WWW.EscapeURL (redirectParameter));
		}






		public void OnClickFacebookButton() {
		//LIKE suppose you are making a Scoreboard the nameParameter can be initiate with 'My score is ' + 1234;
		string tofb;
		// With MaxLevel of 1 or less a plain level count is shared. Otherwise the text comes from
		// UIGameOver.toShare.
		if(GameLoader.MaxLevel <= 1){
			tofb = "I played "+GameLoader.MaxLevel+" Levels.";
		}else{
			tofb = UIGameOver.toShare;
		}
			ShareToFacebook(strgameLink, tofb+" in "+GameManager.GAMENAME+".", "Get it here !!", string.Empty, strimgLink, "http://www.facebook.com/");
		}


	
	}
