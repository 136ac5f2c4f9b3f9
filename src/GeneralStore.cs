/*
 * Describes one timed general-store event with ten slots, each an enable flag and an item id. Only
 * the string times are serialized; isEventTime and getSpanTime read the DateTime fields, which
 * stay at their default until assigned. Both compare against UTC plus nine hours.
 */
using UnityEngine;
using System;

[Serializable]
public class GeneralStore
{
    [NonSerialized]
    public DateTime _startTime;
    [NonSerialized]
    public DateTime _endTime;
    public string _strStartTime;
    public string _strEndTime;

    // 판매 리스트(10개가 넘으면 UI 내새우기 바람)
    public bool _isGeneralStore1;
    public int _sellItem1;

    public bool _isGeneralStore2;
    public int _sellItem2;

    public bool _isGeneralStore3;
    public int _sellItem3;

    public bool _isGeneralStore4;
    public int _sellItem4;

    public bool _isGeneralStore5;
    public int _sellItem5;

    public bool _isGeneralStore6;
    public int _sellItem6;

    public bool _isGeneralStore7;
    public int _sellItem7;

    public bool _isGeneralStore8;
    public int _sellItem8;

    public bool _isGeneralStore9;
    public int _sellItem9;

    public bool _isGeneralStore10;
    public int _sellItem10;

    /// <summary>
    /// Inclusive at both ends. With both times unset, the end lies before now, so this returns
    /// false.
    /// </summary>
    public bool isEventTime()
    {
        if(_startTime <= DateTime.UtcNow.AddHours(9))
        {
            if(_endTime >= DateTime.UtcNow.AddHours(9))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Negative once the end time has passed.
    /// </summary>
    public TimeSpan getSpanTime()
    {
        return _endTime - DateTime.UtcNow.AddHours(9);
    }
}
