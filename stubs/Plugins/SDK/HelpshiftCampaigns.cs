// Stand-in for the Helpshift SDK: HelpshiftCampaigns, the in-app message inbox; it counts the times it was shown and keeps the options.
using System.Collections.Generic;

namespace Helpshift.Campaigns
{
	public class HelpshiftCampaigns
	{
		static HelpshiftCampaigns _instance;

		public int InboxShownCount { get; private set; }
		public Dictionary<string, object> LastInboxConfig { get; private set; }

		public static HelpshiftCampaigns getInstance()
		{
			if (_instance == null)
				_instance = new HelpshiftCampaigns();
			return _instance;
		}

		public void ShowInbox(Dictionary<string, object> configMap)
		{
			InboxShownCount++;
			LastInboxConfig = configMap;
		}
	}
}
