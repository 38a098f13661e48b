// Stand-in for Unity's video ads (an ad service): always ready, and showing an ad only prints it.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static bool IsReady() { return true; }
		public static void Show() { Debug.Log("Video ad shown"); }
	}
}
