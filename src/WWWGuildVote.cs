using UnityEngine;

public class GuildVoteParamInput : WWWParamInput
{
	/// <summary>
	/// Starts at none = 0. size follows the last real vote type.
	/// </summary>
	public enum eType
	{
		none = 0,
		guildMasterChange,
		size,
	}
	public byte _type;
	public bool _isAgree;
}

public class GuildVoteParamOutput : WWWParamOutput
{
	public bool _isVote;
	public GetGuildVotePramOutPutData _voteData = new GetGuildVotePramOutPutData();
}
