// Stand-in for the Facebook SDK's FB: it initializes, but no one is ever signed in. Login reports a
// cancel and API an error; the app events go nowhere.
using System;
using System.Collections.Generic;

namespace Facebook
{
	public static class FB
	{
		public static bool IsLoggedIn { get { return false; } }
		public static string UserId { get { return string.Empty; } }
		public static string AccessToken { get { return string.Empty; } }

		public static void Init(Action onInitComplete, Action<bool> onHideUnity = null, string authResponse = null)
		{
			if (onInitComplete != null) onInitComplete();
		}

		/// <summary>A cancel: no error and not signed in.</summary>
		public static void Login(string scope, Action<FBResult> callback)
		{
			if (callback != null) callback(new FBResult(string.Empty, null));
		}

		public static void Logout() { }

		public static void API(string query, HttpMethod method, Action<FBResult> callback, Dictionary<string, string> formData)
		{
			if (callback != null) callback(new FBResult(string.Empty, "not signed in to Facebook"));
		}

		public static class AppEvents
		{
			public static void LogEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters) { }
			public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters) { }
		}
	}
}
