using System.Collections.Generic;

public class FightFunctionBleed : FightFunctionDeBuff
{
    public FightFunctionBleed()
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

        // Each debuff entry takes 7 values in a row: overlap, attack amount, dot amount, remain
        // time, interval, value1 and value2; the type is fixed. An empty list passes.
        if (_designFightFunction._valueList.Count % 7 != 0)
        {
            isValue = false;
        }

        return isValue;
    }

    /// <summary>
    /// 값 파싱 해주는 부분입니다..
    /// </summary>
    protected override void getParam(List<eType> buffTypeList, List<byte> overlapTypeList, List<decimal> attackAmountList,
        List<decimal> dotDamageAmountList, List<decimal> remainTimeList, List<decimal> intervalList, List<decimal> buffValue1List, List<decimal> buffValue2List)
    {
        for (int i = 0; i < _designFightFunction._valueList.Count; i += 7)
        {
            buffTypeList.Add(eType.bleed);
            overlapTypeList.Add((byte)_designFightFunction._valueList[i]);
            attackAmountList.Add((decimal)_designFightFunction._valueList[i + 1]);
            dotDamageAmountList.Add((decimal)_designFightFunction._valueList[i + 2]);
            remainTimeList.Add((decimal)_designFightFunction._valueList[i + 3]);
            intervalList.Add((decimal)_designFightFunction._valueList[i + 4]);
            buffValue1List.Add((decimal)_designFightFunction._valueList[i + 5]);
            buffValue2List.Add((decimal)_designFightFunction._valueList[i + 6]);
        }
    }

    #endregion //  Overrides
}
