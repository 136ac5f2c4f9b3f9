using System.Collections.Generic;

public class FightFunctionAttackIncrease : FightFunctionBuff
{
    public FightFunctionAttackIncrease()
    {
    }

    #region Overrides

    /// <summary>
    /// 값 개수에 대하여 체크합니다..
    /// </summary>
    /// <returns>
    /// 멀쩡한 거 맞아요..
    /// </returns>
    protected override bool checkValueCount()
    {
        bool isValue = true;

        // Each buff entry takes 5 values in a row: overlap, remain time, interval, value1 and
        // value2. An empty list passes.
        if (_designFightFunction._valueList.Count % 5 != 0)
        {
            isValue = false;
        }

        return isValue;
    }


    /// <summary>
    /// 값 파싱 해주는 부분입니다..
    /// </summary>
    /// <param name="buffTypeList">버프 타입 리스트</param>
    /// <param name="overlapTypeList">중첩 여부 리스트</param>
    /// <param name="remainTimeList">남는 시간 리스트</param>
    /// <param name="intervalList">인터 벌 리스트</param>
    /// <param name="buffValue1List">버프 값1리스트</param>
    /// <param name="buffValue2List">버프 값2 리스트</param>
    protected override void getParam(List<eType> buffTypeList, List<byte> overlapTypeList
                     , List<decimal> remainTimeList, List<decimal> intervalList, List<decimal> buffValue1List, List<decimal> buffValue2List)
    {
        // One attack_mul buff is added for each 5-value group, in the order overlap,
        // remain time, interval, value1, value2. The overlap value is truncated to a byte.
        for (int i = 0; i < _designFightFunction._valueList.Count; i += 5)
        {
            buffTypeList.Add(eType.attack_mul);
            overlapTypeList.Add((byte)_designFightFunction._valueList[i]);
            remainTimeList.Add((decimal)_designFightFunction._valueList[i + 1]);
            intervalList.Add((decimal)_designFightFunction._valueList[i + 2]);
            buffValue1List.Add((decimal)_designFightFunction._valueList[i + 3]);
            buffValue2List.Add((decimal)_designFightFunction._valueList[i + 4]);
        }
    }

    #endregion //  Overrides
}
