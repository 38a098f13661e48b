// Stand-in for the AdMob interstitials (an ad service): showing one only prints it.
using UnityEngine;

public class Admob_scripts : MonoBehaviour {
	public void ShowInterstitial() {
		print("AdMob interstitial " + GameManager.ADS_ADMOB_INTERSTT + " shown");
	}
}
