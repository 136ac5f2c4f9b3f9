using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetEssenceParamInput : WWWParamInput
{
	/// <summary>
	/// Tells the server the request is made to fill a popup.
	/// </summary>
	public bool _openPopup; // 팝업을 열고 받아 오기 위한 입력
	public List<long> _idxList = new List<long>();
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetEssenceParamOutput : WWWParamOutput
{
	public List<long> _idxList = new List<long>();
	public List<Essence> _essenceList = new List<Essence>();
}
