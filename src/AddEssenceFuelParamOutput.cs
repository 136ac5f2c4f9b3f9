using System;
using System.Collections.Generic;

/// <summary>
/// Response of the essence fuel request; the server echoes the world so the handler can find the
/// essence and refresh it.
/// </summary>
public class AddEssenceFuelParamOutput : WWWParamOutput
{
	public long							_worldIdx;					// 월드 인덱스
	public int							_worldId;					// 월드 아이디
	public int							_essenceId;					// 본질 아이디
	public long							_setMaterial;				// 셋팅 재료
	public DateTime						_lastProduceTime;			// 연금술을 사용했을 때 날짜 갱신
	/// <summary>
	/// Milliseconds since 1970 as sent by the server; Ack turns it into _lastProduceTime, and a
	/// value below 1 becomes the default DateTime.
	/// </summary>
	public double						_lastProduceTimeDouble;		// 연금술을 사용했을 때 날짜 갱신
	public List<Item>					_listData = new List<Item>();	// 인벤토리에 들어있는 정보
} // end public class AddEssenceFuelParamOutput : WWWParamOutput
