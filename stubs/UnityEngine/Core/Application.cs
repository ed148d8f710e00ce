// Stand-in for the Unity engine's Application: network and language come from the host's settings,
// scenes load through the host's scene registry, OpenURL is recorded, Quit ends the run.
namespace UnityEngine
{
	public static class Application
	{
		public static NetworkReachability internetReachability
		{
			get { return Engine.InternetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
		}

		public static SystemLanguage systemLanguage
		{
			get { return Engine.SystemLanguage; }
		}

		public static int targetFrameRate { get; set; } = -1;

		// The scene is built in a later frame: the operation's progress reaches 0.9, and the load
		// runs (progress 1, isDone) in the first frame in which allowSceneActivation is true.
		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.QueueLoad(levelName, op);
			return op;
		}

		// Recorded in Engine.OpenedUrls; nothing is opened.
		public static void OpenURL(string url)
		{
			Engine.OpenedUrls.Add(url);
		}

		// OnApplicationQuit on every live script, PlayerPrefs saved, then Engine.IsQuit is set.
		public static void Quit()
		{
			Engine.Quit();
		}
	}
}
