// Stand-in for the Facebook SDK: the results handed to callbacks (sign-in, graph request, app request).
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult
	{
		IList<object> ResultList { get; }
	}

	public interface IAppRequestResult : IResult
	{
		string RequestID { get; }
		IEnumerable<string> To { get; }
	}

	// One result of any kind: cancelled, or failed with an error.
	class FacebookResult : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string Error { get; private set; }
		public bool Cancelled { get; private set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public AccessToken AccessToken { get; private set; }
		public IList<object> ResultList { get; private set; }
		public string RequestID { get; private set; }
		public IEnumerable<string> To { get; private set; }

		/// <summary>
		/// Every result here has empty raw text, dictionary and list, whereas the real SDK fills
		/// these from Facebook's response.
		/// </summary>
		FacebookResult()
		{
			RawResult = string.Empty;
			ResultDictionary = new Dictionary<string, object>();
			ResultList = new List<object>();
			RequestID = string.Empty;
			To = new List<string>();
		}

		public static FacebookResult MakeCancelled()
		{
			FacebookResult r = new FacebookResult();
			r.Cancelled = true;
			return r;
		}

		public static FacebookResult MakeFailed(string error)
		{
			FacebookResult r = new FacebookResult();
			r.Error = error;
			return r;
		}
	}
}
