/*
 * Applies the summed effect of enabled industry entries of one function type to a base integer,
 * looking each entry up in the industry table. The first matching entry's format type decides how
 * the sum is applied: added flatly, added as a rate of the value, or subtracted as a rate.
 */
using UnityEngine;
using System.Collections.Generic;
using System;




public class GetIndustryController 
{
    public GetIndustryController()
    {
    }

    /// <summary>
    /// Returns value unchanged for a null or empty list, or when no entry matches.
    /// </summary>
    public static int CalcIndustryValue(List<GetIndustryPramOutPutData> industryList, int value, DesignIndustry.FunctionType functionType, int condition = 0)
    {
        int retValue = value;

        if (industryList == null)
            return retValue;

        if (industryList.Count == 0)
            return retValue;

        bool isCondition = false;
        // A value of -1 means no matching entry has been seen yet, and the format of later entries
        // is ignored.
        int formatType = -1;

        decimal industryFunctionValue = 0.0m;

        DesignIndustry industry = null;
        foreach (GetIndustryPramOutPutData info in industryList)
        {
            industry = TableManager.Instance.getIndustry(info._industryIdx);
            if (industry == null)
                continue;

            //효과비활성화.
            if(info._isEnable == 0)
                continue;


            //특정조건이 아닌 것은 패스
            if (industry._functionType != functionType)
                continue;

            //처음 연산하는 경우 format을 저장해둔다.
            if (formatType == -1)
                formatType = industry._formatType;

            // A nonzero condition counts an entry only if it appears in that industry's
            // _functionCondition list.
            if(condition != 0)
            {
                //조건이 없다면 패스.
                foreach (int innerCondition in industry._functionCondition)
                {
                    if (innerCondition == condition)
                    {
                        isCondition = true;
                        break;
                    }
                }
            }
            else
            {
                //조건을 보낸게 없다면 옵션은 true.
                isCondition = true;
            }

            //조건이 맞지 않다면 패스.
            if (!isCondition)
                continue;


            industryFunctionValue += industry.GetIndustryFunctionValue(info._level, false);

            //루프초기화.
            isCondition = false;
        }



        // For example, with value 200 and a sum of 0.15, format 1 gives 200 + 30 = 230 and any
        // other nonzero format gives 170. Format 0 truncates the sum.
        if (formatType == 0)
        {
			retValue = value + (int)industryFunctionValue;
        }
        else if (industryFunctionValue != 0.0m && value != 0)
        {
            if (formatType == 1)
                retValue = value + (int)System.Math.Round((decimal)(value) * industryFunctionValue);
            else
                retValue = value - (int)System.Math.Round((decimal)(value) * industryFunctionValue);

            // A rate result of zero is raised to 1. For example, value 1 with rate 1.0 subtracted
            // would otherwise give 0.
            if (retValue == 0)
                retValue = 1;
        }
        else
        {
            retValue = value;
        }

        
        return retValue;
    }



}
