// Stands in for UnityEngine.Application, Screen, SystemInfo, Handheld and PlayerPrefs (kept in a file under persistentDataPath).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum SystemLanguage { English = 10, Japanese = 22, Korean = 23 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static partial class Application
	{
		internal static string sLevel = "";
		public static string loadedLevelName { get { return sLevel; } }
		public static bool isPlaying { get { return true; } }
		/// <summary>
		/// Always Android here; Unity reports the platform the player actually runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".puzzle-game");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void LoadLevel(string name) { Engine.sLoadName = name; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.sLoadName = name;
			return Engine.sLoadOp = new AsyncOperation();
		}
		/// <summary>
		/// Does nothing here; Unity opens the URL.
		/// </summary>
		public static void OpenURL(string url) { }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public static partial class Screen
	{
		/// <summary>
		/// Screen size is fixed at 480 by 800 in this stub, unlike Unity, which gives the current
		/// screen's size.
		/// </summary>
		public static int width { get { return 480; } }
		public static int height { get { return 800; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static partial class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "device-" + Environment.MachineName.ToLowerInvariant(); } }
	}

	public static partial class Handheld
	{
		public static void ClearShaderCache() { }
	}

	public static partial class PlayerPrefs
	{
		internal static Dictionary<string, string> sData;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
		static Dictionary<string, string> Data
		{
			get
			{
				if (sData != null) return sData;
				sData = new Dictionary<string, string>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int i = line.IndexOf('\t');
						if (i > 0) sData[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
					}
				return sData;
			}
		}
		static void Set(string key, string value) { Data[key] = value; Save(); }
		public static void Save() { File.WriteAllLines(FilePath, Data.Select(kv => Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(kv.Value))); }
		public static int GetInt(string key, int def = 0) { return Data.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : def; }
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
	}
}
