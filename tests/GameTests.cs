/*
 * Drives the game end to end through text commands: each test boots with Program.Boot, steps
 * frames, clicks buttons and enters triggers with Program.Do, then checks scene objects, static
 * game state, saved prefs and captured console text. The constructor resets the shared statics
 * that earlier tests change, and Start and PlayLevel bring the game to the main menu or into a
 * level. Run clears the captured console text before each batch, so assertions see only that
 * batch's output. Tests run one at a time because they all share the console, time scale, walk
 * speed and static game fields.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Gvr.Internal;
using Soomla.Store.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the program as the start does, with saved prefs of its own, and plays it through the start's commands.</summary>
public class GameTests {
	/// <summary>
	/// Receives every console write, including OpenURL lines, ad messages and command errors; Run
	/// empties it first so its return holds only that call's output.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// xUnit builds a new instance per test, so each test gets an empty prefs file of its own.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();
	/// <summary>
	/// Keeps its trailing slash so child names can be appended; the finish test trims it to address
	/// the canvas itself.
	/// </summary>
	const string Hud = "GvrMainPlayerME/Head/Main Camera/CanvScore/";

	/// <summary>
	/// Finishing a level sets the time scale to 0 and speed pads change the walk speed, so both are
	/// put back here before the test's prefs are opened.
	/// </summary>
	public GameTests() {
		Console.SetOut(output);
		Time.timeScale = 1;
		walkFrwrd.speed = GameManager.PlayerDefaultWalkSpeed;
		PlayerPrefs.Open(prefs);
	}

	/// <summary>
	/// Commands run in the order given, so a click and the frames after it can go in one call.
	/// </summary>
	string Run(params string[] commands) {
		output.GetStringBuilder().Clear();
		foreach (string command in commands) Program.Do(command);
		return output.ToString();
	}

	/// <summary>
	/// One frame lets startup finish before anything is checked; with a null link the list still
	/// loads, as the more-games theory shows.
	/// </summary>
	void Start(string moreAppsLink = null) {
		Program.Boot(moreAppsLink);
		Run("frames 1");
	}

	/// <summary>
	/// Clicking a locked level does nothing, so tests that play a level above 1 raise PPMAX_LEVEL
	/// first; two frames let the level scene load.
	/// </summary>
	void PlayLevel(int level = 1) {
		Start();
		Run("click CanvLevels OnClickLevel " + level, "frames 2");
	}

	static GameObject Obj(string path) { return Program.Find(path); }
	/// <summary>
	/// Uses activeInHierarchy, so an object under an inactive parent counts as hidden.
	/// </summary>
	static bool Shown(string path) { return Obj(path).activeInHierarchy; }
	static string Text(string path) { return Obj(path).GetComponent<Text>().text; }
	static string Sprite(string path) { return Obj(path).GetComponent<Image>().sprite.name; }
	static Transform Head { get { return Obj("GvrMainPlayerME/Head").transform; } }
	/// <summary>
	/// Reads only the left eye camera; 1 &lt;&lt; 5 | 1 &lt;&lt; 2 is the menu mask and -1 means
	/// every layer while walking.
	/// </summary>
	static int Mask { get { return Obj("GvrMainPlayerME/Head/Main Camera/Main Camera Left").GetComponent<Camera>().cullingMask; } }

	[Fact]
	public void FirstRunDefaultsAreSavedOnlyWhenMissing() {
		Start();
		Assert.Equal(0, PlayerPrefs.GetInt(GameManager.PPHIGHSCORE));
		Assert.Equal(1, PlayerPrefs.GetInt(GameManager.PPAUDIO_TOGGLE));
		Assert.Equal(1, AudioListener.volume);
		PlayerPrefs.SetInt(GameManager.PPHIGHSCORE, 7);
		PlayerPrefs.SetInt(GameManager.PPAUDIO_TOGGLE, 0);
		// The second boot finds both keys already saved and keeps 7 and 0 instead of writing the
		// defaults again.
		Start();
		Assert.Equal(7, PlayerPrefs.GetInt(GameManager.PPHIGHSCORE));
		Assert.Equal(0, AudioListener.volume);
	}

	[Fact]
	public void SoundToggleFlipsAndSurvivesARestart() {
		Start();
		Run("click CanvMainm/Panel OnClickAudioToggle");
		Assert.Equal(0, AudioListener.volume);
		// Reopening the file reads back what the toggle saved, so the second boot starts muted
		// from disk.
		PlayerPrefs.Open(prefs);
		Start();
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("sound_off", Sprite("CanvMainm/Panel/btnSound"));
		Run("click CanvMainm/Panel OnClickAudioToggle");
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal("sound_on", Sprite("CanvMainm/Panel/btnSound"));
	}

	[Theory]
	[InlineData(null, true)]
	[InlineData("file:///no/such/moreapps.json", false)]
	[InlineData("{\"apps\": [", false)]
	public void MoreGamesButtonsShowAfterTwoSecondsOnlyWhenTheListLoaded(string link, bool shown) {
		// A file: link is used as given and points at a missing file; any other value is JSON
		// text, written to a temp file and passed as its file URI, and the unfinished JSON must
		// also hide the buttons.
		if (link != null && !link.StartsWith("file:")) {
			string json = Path.GetTempFileName();
			File.WriteAllText(json, link);
			link = new Uri(json).AbsoluteUri;
		}
		Start(link);
		// After 90 frames the buttons are still hidden, and after 110 they are shown, so the delay
		// ends between the two checks.
		Run("frames 90");
		Assert.False(Shown("CanvMainm/Panel/btnOthergame1"));
		Run("frames 20");
		Assert.Equal(shown, Shown("CanvMainm/Panel/btnOthergame1"));
		Assert.Equal(shown, Shown("CanvMainm/Panel/btnOthergame2"));
	}

	[Theory]
	[InlineData("OnClickStartGamePlay", "CanvLevels/LevelsPanel")]
	[InlineData("OnClickInfo", "Canv_Info/InfoPanel")]
	[InlineData("OnClickExit", "CanvMoreApps/ExitPanel")]
	public void MenuButtonsOpenTheirPanel(string button, string panel) {
		Start();
		Run("click CanvMainm/Panel " + button);
		Assert.True(Shown(panel));
		Assert.False(Shown("CanvMainm/Panel"));
	}

	[Fact]
	public void RateUsOpensTheStorePage() {
		Start();
		Assert.Contains("OpenURL market://details?id=com.fl.games.vr.pokeman", Run("click CanvMainm/Panel onClickRateUs"));
	}

	[Fact]
	public void ShareOpensTheFeedDialogWithTheLevelsPlayed() {
		Start();
		// Spaces in the shared text appear as plus signs; by default the text counts the levels
		// played, with MaxLevel at 1.
		Assert.Contains("&name=I+played+1+Levels.+in+VR+Pokeman.&", Run("click CanvMainm/Panel OnClickFBShare"));
		GameLoader.MaxLevel = 3;
		UIGameOver.toShare = "I reached Level 3";
		Assert.Contains("&name=I+reached+Level+3+in+VR+Pokeman.&", Run("click CanvMainm/Panel OnClickFBShare"));
	}

	[Fact]
	public void ExitScreenQuitsOpensMoreAppsOrGoesToTheGame() {
		Start();
		// This button quits, and quitting is cleared again so the next commands still run.
		Run("click CanvMoreApps/ExitPanel OnClickBack");
		Assert.True(Application.quitting);
		Application.quitting = false;
		Assert.Contains("OpenURL market://search?q=pub:Photo%20To%20HD%20Video%20Convertor", Run("click CanvMoreApps/ExitPanel OnClickMoreAppsnNGameFurther"));
		Run("click CanvMoreApps/ExitPanel OnClickBackInGP", "frames 1");
		Assert.NotNull(GameObject.Find("GampPlayLoader"));
	}

	[Fact]
	public void LevelSelectLoadsAnUnlockedLevelAndIgnoresALockedOne() {
		PlayerPrefs.SetInt(GameManager.PPMAX_LEVEL, 2);
		Start();
		// With PPMAX_LEVEL at 2, level 3 is locked and the main menu stays loaded.
		Run("click CanvLevels OnClickLevel 3", "frames 1");
		Assert.NotNull(GameObject.Find("CanvMainm"));
		Run("click CanvLevels OnClickLevel 2", "frames 1");
		Assert.Equal(2, GameLoader.CurrentLevel);
		Assert.NotNull(GameObject.Find("GampPlayLoader"));
	}

	[Fact]
	public void LevelStartsAndRetriesFromAFreshState() {
		PlayerPrefs.SetInt(GameManager.PPMAX_LEVEL, 3);
		PlayLevel(3);
		Transform target = Obj("TargetPockman").transform;
		Assert.Equal("Level : 3", Text(Hud + "txtslevel"));
		// LevelLifeLimite is indexed from 0, so level 3 reads entry 2.
		Assert.Equal(GameLoader.LevelLifeLimite[2], lifeUpdate.life);
		Assert.Equal(target.position.x, Head.position.x);
		Assert.Equal(10, target.position.z);
		Assert.Same(target, Obj("ArrowCube").GetComponent<LookArrowAtTarget>().finalTarget);
		// Plays a whole round (start, obstacle hit, wait, reach the target) so ResetAll has life,
		// timer, time scale and the end screen to restore.
		Run("click CanvGameController OnClickStartGame", "enter Obstacle", "frames 50", "enter TargetPockman", "frames 1");
		Run("click GampPlayLoader ResetAll");
		Assert.Equal(GameLoader.LevelLifeLimite[2], lifeUpdate.life);
		Assert.Equal(0, TimerText.timerc);
		Assert.Equal(1, Time.timeScale);
		Assert.False(Shown("CanvGameOver/GameOverPanel"));
	}

	[Fact]
	public void AdsTakeTurnsOnResetsUnlessRemoveAdsIsOwned() {
		PlayLevel();
		// Six resets give room for several ads; adjacent ones must differ, so video and AdMob take
		// turns.
		string[] resets = Enumerable.Repeat("click GampPlayLoader ResetAll", 6).ToArray();
		string[] ads = Regex.Matches(Run(resets), "Video ad shown|AdMob interstitial").Select(m => m.Value).ToArray();
		Assert.True(ads.Length >= 2);
		for (int i = 1; i < ads.Length; i++) Assert.NotEqual(ads[i - 1], ads[i]);
		RemoveAds.isRemoveAdsOwened = true;
		try {
			Assert.DoesNotContain(" shown", Run(resets));
		} finally {
			// The flag is static and outlives this test instance, so it is always cleared, even
			// when the assertion fails.
			RemoveAds.isRemoveAdsOwened = false;
		}
	}

	[Fact]
	public void InGameMenuSwitchesCamerasPanelsAndTheToast() {
		PlayLevel();
		Assert.Equal(1 << 5 | 1 << 2, Mask);
		// After 160 frames the look-down toast has gone; returning to the menu must show it again.
		Run("frames 160");
		Assert.False(Shown("CanvMsg/txtslookDown"));
		Run("click CanvGameController OnClickStartGame");
		Assert.Equal(-1, Mask);
		Assert.True(Head.GetComponent<walkFrwrd>().enabled);
		Assert.True(Shown("CanvGameController/Canvas/gameplay_Panel"));
		Run("click CanvGameController OnCkickMainM");
		Assert.Equal(1 << 5 | 1 << 2, Mask);
		Assert.False(Head.GetComponent<walkFrwrd>().enabled);
		Assert.True(Shown("CanvMsg/txtslookDown"));
		Run("click CanvGameController OnClickSetting");
		Assert.True(Shown("CanSettings/Canvas"));
		Assert.False(Shown("CanvGameController/Canvas/mainmenu_Panel"));
		Run("click CanSettings/Canvas OnClickBack");
		Assert.False(Shown("CanSettings/Canvas"));
		Assert.True(Shown("CanvGameController/Canvas/mainmenu_Panel"));
	}

	[Theory]
	[InlineData("CanvGameController OnClickHomeScreen")]
	[InlineData("GameManager BackTomainm")]
	public void HomeLoadsTheMainMenu(string button) {
		PlayLevel();
		Run("click " + button, "frames 1");
		Assert.NotNull(GameObject.Find("CanvMainm"));
	}

	[Fact]
	public void PauseStopsTimeFlipsTheButtonAndMutesOnlyWhenSoundIsOn() {
		PlayLevel();
		// Pausing right after the start freezes the head, so 50 frames leave z unchanged.
		Run("click CanvGameController OnClickStartGame", "click CanvGameController OnClickPlayPausebtn");
		float z = Head.position.z;
		Run("frames 50");
		Assert.Equal(z, Head.position.z);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("play", Sprite("CanvGameController/Canvas/gameplay_Panel/btnpause"));
		Run("click CanvGameController OnClickPlayPausebtn");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal("pause", Sprite("CanvGameController/Canvas/gameplay_Panel/btnpause"));
		// Pausing, going to the menu and starting again leaves the game unpaused, with sound on
		// and the pause icon shown.
		Run("click CanvGameController OnClickPlayPausebtn", "click CanvGameController OnCkickMainM", "click CanvGameController OnClickStartGame");
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal("pause", Sprite("CanvGameController/Canvas/gameplay_Panel/btnpause"));
		Run("click CanvGameController OnClickPlayPausebtn");
		Assert.Equal(0, Time.timeScale);
		Run("click CanvGameController OnClickPlayPausebtn");
		// With sound saved as off and the volume at 0, a pause and unpause must leave the volume
		// at 0.
		PlayerPrefs.SetInt(GameManager.PPAUDIO_TOGGLE, 0);
		AudioListener.volume = 0;
		Run("click CanvGameController OnClickPlayPausebtn", "click CanvGameController OnClickPlayPausebtn");
		Assert.Equal(0, AudioListener.volume);
	}

	[Fact]
	public void PlayerWalksAtTheHeldHeightAndStopsBeforeACollider() {
		PlayLevel();
		Run("click CanvGameController OnClickStartGame", "frames 50");
		// After 50 frames at the default speed the head is 0.7 forward, and its height stays at
		// 0.5.
		Assert.Equal(0.7f, Head.position.z, 3);
		Assert.Equal(0.5f, Head.position.y);
		Run("frames 1000");
		// The target sits at z 10, and the walk stops just short of it, between 9 and 9.02.
		Assert.InRange(Head.position.z, 9.0f, 9.02f);
		Assert.Equal(Head.position.z, Obj("RadarCamera").transform.position.z);
	}

	[Theory]
	[InlineData("SpeedUp", 1.0f)]
	[InlineData("SpeedDown", 0.4f)]
	public void SpeedPadsLastTenSeconds(string pad, float speed) {
		PlayLevel();
		// The pad speed still holds after 490 frames and is back to the default after 510, so the
		// ten seconds end between them.
		Run("enter " + pad, "frames 490");
		Assert.Equal(speed, walkFrwrd.speed);
		Run("frames 20");
		Assert.Equal(GameManager.PlayerDefaultWalkSpeed, walkFrwrd.speed);
	}

	[Fact]
	public void PathMissFadesAndMovesThePlayerToAnotherSpotThenSpeedsUpSlowly() {
		PlayLevel();
		// A miss stops the player and raises the fade to near full; speed then climbs to 0.05
		// after 26 frames and to about 0.7 after 400 more.
		Run("enter PathMiss1");
		Assert.Equal(0f, walkFrwrd.speed);
		Assert.InRange(Obj("CanvFade").GetComponent<CanvasGroup>().alpha, 0.9f, 1f);
		Run("frames 26");
		Assert.Equal(0.05f, walkFrwrd.speed, 3);
		Run("frames 400");
		Assert.InRange(walkFrwrd.speed, 0.69f, 0.75f);
		Assert.False(Obj("CanvFade").GetComponent<CanvasGroup>().interactable);
		// Five repeats check that each miss moves the player to PathMiss2's x.
		for (int i = 0; i < 5; i++) {
			Run("enter PathMiss1", "frames 250");
			Assert.Equal(Obj("PathMiss2").transform.position.x, Head.position.x);
		}
	}

	[Fact]
	public void ObstaclesCostALifeEachPassAndTheLastEndsTheGame() {
		PlayLevel();
		Run("enter Obstacle");
		Assert.Equal(GameLoader.LevelLifeLimite[0] - 1, lifeUpdate.life);
		// A second entry with no frames in between is rejected as no contact and costs no life.
		Assert.Contains("error: no contact", Run("enter Obstacle"));
		// 160 frames between passes let each later entry count, until the last life is gone.
		for (int i = 1; i < GameLoader.LevelLifeLimite[0]; i++) Run("frames 160", "enter Obstacle");
		Run("frames 1");
		Assert.Equal("Health Finish", Text("CanvGameOver/GameOverPanel"));
		Assert.Equal(1, GameLoader.MaxLevel);
	}

	[Fact]
	public void FinishShowsTheEndScreenAndUnlocksTheNextLevel() {
		PlayLevel();
		// Reaching the target on level 1 hides the HUD and the controls, stops time and prepares
		// the share text for level 2.
		Run("enter TargetPockman", "frames 1");
		Assert.False(Shown(Hud.TrimEnd('/')));
		Assert.False(Shown("CanvGameController/Canvas"));
		Assert.Equal("Level Finish", Text("CanvGameOver/GameOverPanel"));
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("I reached Level 2", UIGameOver.toShare);
		// Reopening prefs shows that level 2 was saved to disk.
		PlayerPrefs.Open(prefs);
		Assert.Equal(2, PlayerPrefs.GetInt(GameManager.PPMAX_LEVEL));
	}

	[Theory]
	[InlineData(3, 1)]
	[InlineData(6, 6)]
	public void FinishUnlocksNothingBelowTheHighestOrAtTheLastLevel(int maxLevel, int level) {
		// Level 1 under a highest of 3 unlocks nothing, and neither does finishing level 6 when 6
		// is the highest.
		PlayerPrefs.SetInt(GameManager.PPMAX_LEVEL, maxLevel);
		PlayLevel(level);
		Run("enter TargetPockman", "frames 1");
		Assert.Equal(maxLevel, GameLoader.MaxLevel);
	}

	[Fact]
	public void HudShowsScoreLifeTheTimerOnceStartedAndTheArrowFacesTheTarget() {
		PlayLevel();
		Run("frames 100");
		Assert.Equal("Score : 0", Text(Hud + "txtsscore"));
		Assert.Equal("Life : 5", Text(Hud + "txtslife"));
		Assert.Equal(0, TimerText.timerc);
		// The timer stays at 0 until the start click, then reads 01:05 after this step.
		Run("click CanvGameController OnClickStartGame", "frames 65 1");
		Assert.Equal(" 01:05", Text(Hud + "txtstimer"));
		Transform arrow = Obj("ArrowCube").transform;
		System.Numerics.Vector3 toTarget = System.Numerics.Vector3.Normalize(Obj("TargetPockman").transform.position - arrow.position);
		// The arrow's forward direction must be within 0.001 of the unit vector towards the
		// target.
		Assert.True(System.Numerics.Vector3.Distance(toTarget, arrow.TransformDirection(Vector3.forward)) < 0.001f);
	}

	[Fact]
	public void CameraTestButtonLeavesBothCamerasOnTheUILayer() {
		PlayLevel();
		Run("click testcameraRay OnClickP");
		Assert.Equal(1 << 5, Mask);
		Assert.Equal(1 << 5, Obj("GvrMainPlayerME/Head/Main Camera/Main Camera Right").GetComponent<Camera>().cullingMask);
	}

	[Fact]
	public void DeviceTracksTheHeadAndRefreshesTheEyesOnAProfileChange() {
		// Each eye gets half the screen, so the right eye's distorted viewport starts at x 0.5.
		Run("vr 1");
		GvrNativeDevice device = Program.device;
		Assert.Equal(0.5f, device.leftEyeUndistortedViewport.width);
		Assert.Equal(0.5f, device.rightEyeDistortedViewport.x);
		Assert.True(device.leftEyeDistortedProjection[0, 0] > 0 && device.recommendedTextureSize.x > 0);
		// After a recenter each vr step turns the head one degree, so the matrix entry is sin 1°
		// and then sin 2°.
		Run("vr recenter", "vr 1");
		Assert.Equal(MathF.Sin(MathF.PI / 180), MathF.Abs(device.headPose.Matrix[0, 2]), 4);
		Run("vr 1");
		Assert.Equal(MathF.Sin(MathF.PI / 90), MathF.Abs(device.headPose.Matrix[0, 2]), 4);
		// A cleared viewport stays cleared on the next step; only a new default profile refreshes
		// the eyes back to half width.
		device.leftEyeUndistortedViewport = new Rect();
		Run("vr 1");
		Assert.Equal(0f, device.leftEyeUndistortedViewport.width);
		device.SetDefaultDeviceProfile(new Uri("https://viewer.example/profile?p=other"));
		Run("vr 1");
		Assert.Equal(0.5f, device.leftEyeUndistortedViewport.width);
	}
}
