public class NoticeInfo
{
	public long _idx;
	public string _msg;
	public string _strStartTime;	// "yyyy-MM-dd[ HH:mm]", server time
	public string _strEndTime;
}
