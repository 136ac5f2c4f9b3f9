public class ConnectParamOutput : WWWParamOutput
{
	public int						_userId;
	public string					_userName;
	public string					_guestId;		// the guest id to keep (a new one for a new guest)
	public string					_requestKey;	// sent with every request of the session

	// the user's own record
	public long						_gold;
	public int						_cash;
	public int						_eventCash;
	public int						_honorPoint;
	public int						_maxHonorPoint;
	public int						_industryPoint;
	public int						_maxIndustryPoint;
	public short					_actionPoint;
	public short					_pvpActionPoint;
	public double					_pvpActionPointUpdateTimeDouble;
	public short					_dimensionAP;
	public double					_dimensionAPUpdateTimeDouble;
	public short					_auctionActionPoint;
	public double					_auctionActionPointUpdateTimeDouble;
	public int						_exploreActionPoint;
	public double					_exploreActionPointUpdateTimeDouble;
	public short					_industryActionPoint;
	public short					_characterStorageMax;
	public short					_monsterStorageMax;
	public short					_itemStorageMax;
	public int						_guildId;
	public string					_guildName;
	public double					_createTimeDouble;
	public PvpParty					_pvpParty = new PvpParty();
} // end public class ConnectParamOutput : WWWParamOutput
