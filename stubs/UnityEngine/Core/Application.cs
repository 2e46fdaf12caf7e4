// Stand-in for UnityEngine.Application: an Android player whose paths live in the headless data folder.
using System;
using System.IO;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class Application
	{
		static string s_Data = Path.Combine(Environment.CurrentDirectory, "data");
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		public static event LogCallback logMessageReceivedThreaded;

		internal static void SetDataFolder(string folder) { s_Data = folder; PlayerPrefs.Reload(); }
		static string Dir(string sub) { var d = sub == null ? s_Data : Path.Combine(s_Data, sub); Directory.CreateDirectory(d); return d; }
		public static string dataPath => Dir(null);
		public static string persistentDataPath => Dir("persistent");
		public static string temporaryCachePath => Dir("cache");
		public static string streamingAssetsPath => Dir("StreamingAssets");
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static bool isMobilePlatform => true;
		public static string version { get; set; } = "1.0.0";
		public static string productName { get; set; } = "Game";
		public static string companyName { get; set; } = "";
		public static string identifier { get; set; } = "com.example.game";
		public static string unityVersion => "2018.4.0f1";
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static void OpenURL(string url) { lock (HeadlessPlayer.openedUrls) HeadlessPlayer.openedUrls.Add(url); Console.Out.WriteLine("OpenURL: " + url); }
		public static void Quit() { if (HeadlessPlayer.quitRequested) return; HeadlessPlayer.quitRequested = true; PlayerLoop.Broadcast("OnApplicationQuit"); PlayerPrefs.Save(); }
		public static void Quit(int exitCode) => Quit();

		[ThreadStatic] static bool s_InLog;
		internal static void RaiseLog(string condition, string stack, LogType type)
		{
			if (s_InLog) return;
			s_InLog = true;
			try { logMessageReceived?.Invoke(condition, stack, type); logMessageReceivedThreaded?.Invoke(condition, stack, type); }
			finally { s_InLog = false; }
		}
	}
}
