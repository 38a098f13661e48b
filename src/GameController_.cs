using UnityEngine;
using UnityEngine.UI;

 

public class GameController_ : MonoBehaviour {

    public static bool isfirsttime;
    public static bool isPaused;

    Transform canv_transmainm;
    Transform canv_transplaypause;
    public Sprite sprtplay;
    public Sprite sprtpause;
    Transform MaincameraTrans;
    Camera camR;
    Camera camL;

    int oldMask;

	// Use this for initialization
	void Start () {
        MaincameraTrans = GameObject.FindGameObjectWithTag("MainCamera").transform;
        canv_transmainm = this.gameObject.transform.GetChild(0).GetChild(0);//canvas--Mtl mask
        canv_transplaypause = this.gameObject.transform.GetChild(0).GetChild(1);//canvas -pause image

        // Every scene start opens the main menu and resets the score, whatever the earlier state
        // of these static flags.
        isfirsttime = true;
        isPaused = false;
        active_Mainmenu();
	}
	
	// Update is called once per frame
	void Update () {
	    
	}
    //---------------
    public void OnClickStartGame()
    {
        isfirsttime = false;
        deActive_Mainmenu();        
    }
   
    void active_Mainmenu()
    {
        GameObject.FindGameObjectWithTag("canvas_msg").transform.FindChild("txtslookDown").gameObject.SetActive(true);
        print("UI Mask activated White");
        ScoreUpdae.score = 0;
        GameObject.Find("CanvGameController").transform.FindChild("Canvas").FindChild("mainmenu_Panel").gameObject.SetActive(true);
        GameObject.Find("CanvGameController").transform.FindChild("Canvas").FindChild("gameplay_Panel").gameObject.SetActive(false);
        GameObject.Find("GvrMainPlayerME").transform.GetChild(0).GetComponent<walkFrwrd>().enabled=false;
        camR = MaincameraTrans.FindChild("Main Camera Right").GetComponent<Camera>();
        camL = MaincameraTrans.FindChild("Main Camera Left").GetComponent<Camera>();

        // Only the right camera's mask is saved, and the same value is later restored to both
        // cameras, which assumes both start with the same mask. Calling this twice without
        // deActive_Mainmenu in between would save the UI-only mask and lose the original.
        oldMask = camR.cullingMask;
        camR.cullingMask = 1<<LayerMask.NameToLayer("UI") | 1<<LayerMask.NameToLayer("Ignore Raycast");
        camL.cullingMask = 1<<LayerMask.NameToLayer("UI") | 1<<LayerMask.NameToLayer("Ignore Raycast");
    }
   
    void deActive_Mainmenu()
    {
        // Restores the mask captured in active_Mainmenu, so this must only run after it, or camR
        // is still null.
        camR.cullingMask = oldMask;
        camL.cullingMask = oldMask;
        print("UI Mask activated not ACTIVATTED");
        GameObject.Find("CanvGameController").transform.FindChild("Canvas").FindChild("mainmenu_Panel").gameObject.SetActive(false);
        GameObject.Find("CanvGameController").transform.FindChild("Canvas").FindChild("gameplay_Panel").gameObject.SetActive(true);
        GameObject.Find("GvrMainPlayerME").transform.GetChild(0).GetComponent<walkFrwrd>().enabled = true;
    }    

    //-------------------Onclick Buttos
    public void OnClickPlayPausebtn()
    {        
            if (isPaused)
            {
                Time.timeScale = 1;//for unpausing    
                if (PlayerPrefs.GetInt(GameManager.PPAUDIO_TOGGLE) == 1) AudioListener.volume = 1;
                canv_transplaypause.FindChild("btnpause").GetComponent<Image>().sprite = sprtpause;              
                isPaused = false;
            }
            else
            {
                // Volume is touched only while the audio setting is 1, so a player who turned
                // audio off stays silent on resume.
                if (PlayerPrefs.GetInt(GameManager.PPAUDIO_TOGGLE) == 1) AudioListener.volume = 0;
                canv_transplaypause.FindChild("btnpause").GetComponent<Image>().sprite = sprtplay;             
                isPaused = true;
                // Time stops after the UI has been updated; with timeScale at 0, walking and other
                // scaled motion halt, while UI clicks still work.
                Time.timeScale = 0;
            }
    }

    public void OnClickSetting()
    {
        GameObject.Find("CanSettings").transform.FindChild("Canvas").gameObject.SetActive(true);
        GameObject.Find("CanvGameController").transform.FindChild("Canvas").FindChild("mainmenu_Panel").gameObject.SetActive(false);

    }
    public void OnCkickMainM()
    {
        // Time is resumed before the menu returns, and a pause is undone (button sprite, volume and
        // isPaused too), so the next press pauses again.
        Time.timeScale = 1;
        if (isPaused) OnClickPlayPausebtn();
        active_Mainmenu();
    }
    public void OnClickHomeScreen()
    {
        Application.LoadLevel("Mainmenu");
    }

}
