using UnityEngine;

public class GuardPost
{
	public long _idx; // PK
	public int _userId; // 유저 ID
	public int _worldId; // 월드 ID
	public int _cityId; // 도시 ID
	public int _tileId; // 타일 ID
	public int _guardpostId; // 경호소 ID
	public short _guardpostLevel; // 경호소 레벨
    public long _charIdx; // 캐릭터 IDX
    public int _charId; // 캐릭터 ID

    public int _year; // 년
    public byte _cycle; // 주기
    public byte _month; // 월
    public byte _turn; // 턴
    public long _totalTurn; // 턴 전체합
    public int _explorePoint; // 탐험 포인트
    public int _exploreCount; // 경호 횟수
    public long _exploreProfit; // 탐험 이익

    public DesignGuardPost GetDesignGuardPost()
    {
        return TableManager.Instance.getGuardPost(_guardpostId);
    }

    public DesignGuardPostLevel GetDesignGuardPostLevel()
    {
        return TableManager.Instance.getGuardPost(_guardpostId, _guardpostLevel);
    }

    public bool IsMaxUpgrade()
    {
        // The guard post counts as fully upgraded when there is no table row for the next level.
        if(TableManager.Instance.getGuardPost(_guardpostId, (short)(_guardpostLevel + 1)) == null)
        {
            return true;
        }
        return false;
    }
}
