/*
 * Holds one industry's state and looks up its design row by _industryIdx.
 */
using UnityEngine;

public class Industry
{
    public int _industryIdx;
    public bool _isEnable;
    public byte _level;
    public DesignIndustry GetDesignIndustry()
    {
        return TableManager.Instance.getIndustry(_industryIdx);
    }
}
