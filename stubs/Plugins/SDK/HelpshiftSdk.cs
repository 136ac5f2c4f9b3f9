// Stand-in for the Helpshift SDK: HelpshiftSdk, the help desk; it keeps its set-up, the user, the device token and what it was asked to show.
using System.Collections.Generic;

namespace Helpshift
{
	public class HelpshiftSdk
	{
		static HelpshiftSdk _instance;

		public string ApiKey { get; private set; }
		public string Domain { get; private set; }
		public string AppId { get; private set; }
		public Dictionary<string, object> InstallConfig { get; private set; }
		public bool IsInstalled { get; private set; }
		public string UserName { get; private set; }
		public string UserEmail { get; private set; }
		public string DeviceToken { get; private set; }

		// What the last show call asked for: "conversation", "faqs", "faqSection" or "singleFAQ",
		// the section or FAQ id (empty for the first two) and the options given.
		public string LastShown { get; private set; }
		public string LastShownId { get; private set; }
		public Dictionary<string, object> LastShownConfig { get; private set; }

		public static HelpshiftSdk getInstance()
		{
			if (_instance == null)
				_instance = new HelpshiftSdk();
			return _instance;
		}

		public void install(string apiKey, string domainName, string appId, Dictionary<string, object> config)
		{
			ApiKey = apiKey;
			Domain = domainName;
			AppId = appId;
			InstallConfig = config;
			IsInstalled = true;
		}

		public void setNameAndEmail(string userName, string email)
		{
			UserName = userName;
			UserEmail = email;
		}

		public void registerDeviceToken(string deviceToken)
		{
			DeviceToken = deviceToken;
		}

		public void showConversation(Dictionary<string, object> configMap)
		{
			Shown("conversation", string.Empty, configMap);
		}

		public void showFAQs(Dictionary<string, object> configMap)
		{
			Shown("faqs", string.Empty, configMap);
		}

		public void showFAQSection(string sectionPublishId, Dictionary<string, object> configMap)
		{
			Shown("faqSection", sectionPublishId, configMap);
		}

		public void showSingleFAQ(string questionPublishId, Dictionary<string, object> configMap)
		{
			Shown("singleFAQ", questionPublishId, configMap);
		}

		void Shown(string screen, string id, Dictionary<string, object> config)
		{
			LastShown = screen;
			LastShownId = id;
			LastShownConfig = config;
		}
	}
}
