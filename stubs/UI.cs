// Stands in for Unity's UI text and for Unity Ads. The ads service is not rebuilt: every placement
// that the host sets up is ready from the frame after Initialize, and an ad shown is watched to the
// end unless a test sets another result.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
		public Color color = Color.white;
	}
}

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public interface IUnityAdsListener {
		void OnUnityAdsReady(string placementId);
		void OnUnityAdsDidError(string message);
		void OnUnityAdsDidStart(string placementId);
		void OnUnityAdsDidFinish(string placementId, ShowResult showResult);
	}

	public static class Advertisement {
		static string[] placements = { };
		static readonly HashSet<string> ready = new();
		static readonly List<IUnityAdsListener> listeners = new();
		public static ShowResult result;

		// The host's configuration: the placements the game has, and no listeners yet.
		public static void Setup(params string[] placementIds) {
			placements = placementIds;
			ready.Clear();
			listeners.Clear();
			result = ShowResult.Finished;
		}

		public static void AddListener(IUnityAdsListener listener) => listeners.Add(listener);

		public static void Initialize(string gameId, bool testMode) => Engine.Later(() => {
			foreach (var p in placements) {
				ready.Add(p);
				listeners.ForEach(l => l.OnUnityAdsReady(p));
			}
		});

		public static bool IsReady(string placementId) => ready.Contains(placementId);

		public static void Show(string placementId) {
			Console.WriteLine("ad shown: " + placementId);
			listeners.ForEach(l => l.OnUnityAdsDidStart(placementId));
			Engine.Later(() => listeners.ForEach(l => l.OnUnityAdsDidFinish(placementId, result)));
		}

		public static class Banner {
			public static void Show(string placementId) => Console.WriteLine("banner shown: " + placementId);
		}
	}
}
