/// <summary>
/// Guild chat request; the text is filtered for prohibited words before sending.
/// </summary>
public class AddGuildChatParamInput : WWWParamInput
{
	public string					_chat;			// 메시지
} // end public class AddGuildChatParamInput : WWWParamInput

public class AddGuildChatParamOutput : WWWParamOutput
{
	public string					_chat;			// 메시지
} // end public class AddGuildChatParamOutput : WWWParamOutput
