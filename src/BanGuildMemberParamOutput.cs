/// <summary>
/// Request to expel a member from the user's guild.
/// </summary>
public class BanGuildMemberParamInput : WWWParamInput
{
	public int						_guildId;			// 내 길드 아이디
	public int						_guildMemberIdx;	// 내 길드의 길드멤버 인덱스
	public int						_guildMemberUserId;	// 탈퇴되는 길드멤버의 유저 인덱스
} // end public class BanGuildMemberParamInput : WWWParamInput

/// <summary>
/// Echoes the guild and member fields sent.
/// </summary>
public class BanGuildMemberParamOutput : WWWParamOutput
{	
	public int						_guildId;			// 내 길드 아이디
	public int						_guildMemberIdx;	// 내 길드의 길드멤버 인덱스
	public int						_guildMemberUserId;	// 탈퇴되는 길드멤버의 유저 인덱스
} // end public class BanGuildMemberParamOutput : WWWParamOutput
