// Stand-in for Unity (UnityEngine): audio, the application, PlayerPrefs and WWW. Not Unity: sound
// and opened URLs are logged, PlayerPrefs is a file, WWW reads files from a folder.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	/// <summary>Logs what it plays, as "source plays clip".</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() { Host.Log(name + " plays " + clip?.name); }
		public void Stop() { Host.Log(name + " stops"); }
		public void PlayOneShot(AudioClip oneShot) { Host.Log(name + " plays " + oneShot?.name); }
	}

	public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

	public static class Application
	{
		/// <summary>The stand-in plays the editor.</summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }
		public static void OpenURL(string url) { Host.Log("opens " + url); }
	}

	/// <summary>
	/// Lines "key=value" in the file named by the setting UNITY_PLAYERPREFS (by default in the temp
	/// folder). SetInt writes through, so Save has nothing left to do.
	/// </summary>
	public static class PlayerPrefs
	{
		static string path {
			get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(Path.GetTempPath(), "unity-playerprefs.txt"); }
		}

		static string[] lines { get { return File.Exists(path) ? File.ReadAllLines(path) : new string[0]; } }

		public static int GetInt(string key, int defaultValue = 0) {
			var line = lines.LastOrDefault(l => l.StartsWith(key + "="));
			return line == null ? defaultValue : int.Parse(line.Substring(key.Length + 1));
		}

		public static void SetInt(string key, int value) {
			File.WriteAllLines(path, lines.Where(l => !l.StartsWith(key + "=")).Append(key + "=" + value));
		}

		public static void Save() { }

		public static void DeleteAll() { File.Delete(path); }
	}

	/// <summary>
	/// Reads https://HOST/PATH from the file HOST/PATH under the folder named by the setting
	/// UNITY_WWW_ROOT. Unset or missing gives an error and empty text, as offline.
	/// </summary>
	public class WWW : CustomYieldInstruction
	{
		readonly string url;
		readonly byte[] bytes;

		public WWW(string url) {
			this.url = url;
			var root = Environment.GetEnvironmentVariable("UNITY_WWW_ROOT");
			var file = root == null ? null : Path.Combine(root, url.Substring(url.IndexOf("://") + 3));
			if (file != null && File.Exists(file)) {
				bytes = File.ReadAllBytes(file);
			}
			else {
				error = "Cannot resolve destination host: " + url;
			}
		}

		public string error { get; private set; }
		public override bool keepWaiting { get { return false; } }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }

		/// <summary>A PNG's width and height, read from its header; named after the file.</summary>
		public Texture2D texture {
			get {
				Func<int, int> at = i => bytes != null && bytes.Length >= i + 4 ? bytes[i] << 24 | bytes[i + 1] << 16 | bytes[i + 2] << 8 | bytes[i + 3] : 0;
				return new Texture2D(at(16), at(20)) { name = Path.GetFileName(url) };
			}
		}
	}
}
