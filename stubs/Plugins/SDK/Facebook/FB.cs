// Stand-in for the Facebook SDK: FB, the entry to the SDK; it starts, and no one is ever signed in.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}

	public static class FB
	{
		// Reported by every call that needs a signed-in user.
		public const string NotLoggedIn = "Not signed in to Facebook.";

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		// The sign-in is cancelled: no account is available here.
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null)
				callback(FacebookResult.MakeCancelled());
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			if (callback != null)
				callback(FacebookResult.MakeFailed(NotLoggedIn));
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (callback != null)
				callback(FacebookResult.MakeFailed(NotLoggedIn));
		}
	}
}
