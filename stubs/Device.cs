// Stand-ins for the maker's native plugins, which can't be had here: `dml` (device, social,
// sharing, coroutine helper and remote asset bundles), `pritaza` (vibration) and `dmlmakhos`
// (the ad banner). The device's part is printed; CHECKERS_TV=1 makes the device a TV.
using System;
using System.Collections;
using UnityEngine;

namespace dml
{
	public static class Native
	{
		public static bool IsTv() { return Environment.GetEnvironmentVariable("CHECKERS_TV") == "1"; }
		public static void ShareText(string text, string title, string chooser) { Debug.Log("device: share \"" + title + "\": " + text); }
	}

	public static class OpenUrl
	{
		public static void SendEmail(string to, string subject, string body) { Debug.Log("device: e-mail to " + to + " \"" + subject + "\": " + body); }
	}

	public static class GameSocial
	{
		public static string _Player;

		public static bool IsAuthenticated() { return _Player != null; }
		public static void ShowAchievements() { Debug.Log("device: achievements of " + _Player); }
	}

	public static class Cosub
	{
		public static Coroutine StartCosub(MonoBehaviour owner, IEnumerator routine) { return owner.StartCoroutine(routine); }
	}

	public interface IBundleLoader
	{
		IEnumerator Setup(Action<float, int, int> progress);
		bool IsReady();
		IEnumerator LoadMainAsset(string bundle, string asset, Type type, Action<UnityEngine.Object> done);
		void Unload(bool all);
	}

	/// <summary>Bundles served at {url}/{bundle}. Without the engine a bundle's bytes can't be read, so the
	/// asset handed on is the prefab the host registered under the asset's name, its first Text set to the served text.</summary>
	public class RemoteBundleLoader : IBundleLoader
	{
		readonly string _Url;
		bool _Ready;

		public RemoteBundleLoader(string url) { _Url = url; }

		public IEnumerator Setup(Action<float, int, int> progress)
		{
			_Ready = true;
			progress(1f, 1, 1);
			yield break;
		}

		public bool IsReady() { return _Ready; }

		public IEnumerator LoadMainAsset(string bundle, string asset, Type type, Action<UnityEngine.Object> done)
		{
			WWW www = new WWW(_Url + "/" + bundle);
			yield return www;
			GameObject prefab = Resources.Load(asset) as GameObject;
			if (!string.IsNullOrEmpty(www.error) || prefab == null) {
				Debug.Log("bundle " + bundle + " not loaded: " + (www.error ?? "no " + asset));
				done(null);
				yield break;
			}
			UnityEngine.UI.Text text = prefab.GetComponentInChildren<UnityEngine.UI.Text>();
			if (text != null) text.text = www.text;
			done(prefab);
		}

		public void Unload(bool all) { _Ready = false; }
	}
}

namespace pritaza
{
	public static class Native
	{
		public static void Vibrate() { Debug.Log("device: vibrate"); }
	}
}

namespace dmlmakhos
{
	public class BannerController : MonoBehaviour
	{
		bool _Shown;

		public void DoShow(bool show)
		{
			if (show != _Shown) Debug.Log("device: ad banner " + (show ? "shown" : "hidden"));
			_Shown = show;
		}
	}
}
