namespace GameDefine
{
	// Keys of the design game config (XML/gameConfig) for the points that recover with time:
	// the most points, and the seconds one point takes.
	public static class RecoveryConfig
	{
		public const string PvpMax = "RANKING_MAXTICKET";
		public const string PvpTime = "RANKING_TICKETTIME";
		public const string DimensionMax = "DIMENSION_MAXAP";
		public const string DimensionTime = "DIMENSION_APTIME";
		public const string ExploreMax = "EXPLORE_MAXAP";
		public const string ExploreTime = "EXPLORE_APTIME";
		public const string AuctionMax = "AUCTION_MAXAP";
		public const string AuctionTime = "AUCTION_APTIME";
		public const string TradeMax = "TRADECENTER_MAXCOUNT";
		public const string TradeTime = "TRADECENTER_COUNTTIME";
	}
}
