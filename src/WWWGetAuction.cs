/*
 * Requests one page of auction listings, using the filters and paging set in _inputParam, and
 * delivers the reply to the open auction popup. Ack handles three outcomes. An abnormal-page
 * result makes the popup request the previous page. A maintenance result shows a message and
 * closes the auction popup. On success each listing's millisecond timestamp becomes a DateTime
 * before the popup's list is updated. The static abnormalPageCount is shared by all instances and
 * caps how many page retries can chain in a row.
 */
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetAuctionParamInput : WWWParamInput
{
	public bool _BUY;
	public bool _isBuy;
	public byte _sort;
	public bool _isAscend;
	public byte _mainType;
	public int _type;
	public int _subType;
	public byte _grade;
	public string _search;
	public long _priceMin;
	public long _priceMax;
	public int _enchantMin;
	public int _enchantMax;
	public byte _magicType;
	public int _page;
	public int _countPerPage;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetAuctionParamOutput : WWWParamOutput
{
	public bool _BUY;
	public bool _isBuy;
	public byte _sort;
	public bool _isAscend;
	public byte _mainType;
	public int _type;
	public int _subType;
	public byte _grade;
	public string _search;
	public long _priceMin;
	public long _priceMax;
	public int _enchantMin;
	public int _enchantMax;
	public byte _magicType;
	public int _page;
	public int _countPerPage;
	public int _maxPage;
	public int _count;
	public List<GetAuctionPramOutPutData> _listData = new List<GetAuctionPramOutPutData>();
}

[System.SerializableAttribute]
public class GetAuctionPramOutPutData
{
	public long _idx;
	public int _userId;
	public int _buyUserId;
	public System.DateTime _registerTime;
	public double _registerTimeDouble;
	public int _itemId;
	public int _itemCount;
	public long _itemPrice;
	public long _itemPriceEachCount;
	public byte _itemGrade;
	public byte _type;
	public byte _enchantLevel;
	public int _magicId;
}

public class WWWGetAuction : WWWData
{
	#region [Field]
	private string _baseURL = "content/auction/getAuction/";
	
	public GetAuctionParamInput _inputParam = new GetAuctionParamInput();
	public GetAuctionParamOutput _outputParam = new GetAuctionParamOutput();

	/// <summary>
	/// Being static, the count carries over between request objects. It rises on each abnormal-page
	/// reply and goes back to 0 on the next successful one.
	/// </summary>
	private static int abnormalPageCount = 0;
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetAuction()
	{
	}
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(
			_baseURL
			, _inputParam
			, new WebConnector.WebResult(Ack)
			);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetAuctionParamOutput>(response);

		// The popup is looked up before branching because both the retry and the list update need
		// it. If it is not open, both of those steps are skipped.
		GameObject popup = PopupManager.Instance.GetPopup(PopupManager.PopupType.Auction);
		PopupAuction popupAuction = null;
		if(null != popup)
		{
			popupAuction = popup.GetComponent<PopupAuction>();
		}
		
		if (STATE.STATE_AUCTION_ABNORMAL_PAGE == _outputParam._result)
		{
			abnormalPageCount++;
			// Retries stop once the count passes 10. The eleventh abnormal reply in a row is
			// logged and returned with its error result, and no further page is requested.
			if(10 < abnormalPageCount)
			{
				Log.Error("response content error");
				return _outputParam;
			}

			if(null != popupAuction)
			{			
				// This steps back one page: a request for page 5 that comes back abnormal asks for
				// page 4.
				popupAuction.PrevPageRequestUpdateList(this._inputParam._page - 1);
			}

			// The result is rewritten as success before returning; the list itself is not updated
			// in this branch.
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}
		else if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			if (_outputParam._result == STATE.STATE_AUCTION_MAINTERNANCE)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53588));
				PopupManager.Instance.Close(PopupManager.PopupType.Auction, Define.PopupAnimation.Close);
				// After the maintenance message and close, the result is likewise rewritten as
				// success; other failures are only logged.
				_outputParam._result = STATE.STATE_SUCCESS;
				return _outputParam;
			}

			Log.Error("response content error");
			return _outputParam;
		}

		abnormalPageCount = 0;

		foreach (GetAuctionPramOutPutData outputData in _outputParam._listData)
		{
			// A value below 1 gives the default DateTime. Any other value counts milliseconds from
			// 1 Jan 1970; for example, 86400000 gives 2 Jan 1970.
			if (outputData._registerTimeDouble < 1)
			{
				outputData._registerTime = new System.DateTime(); // DateTime 0; 
			}
			else
			{
				outputData._registerTime = new System.DateTime(1970, 1, 1).AddMilliseconds(outputData._registerTimeDouble);
			}
		}
		
		if(null != popupAuction)
		{			
			popupAuction.UpdateList(_outputParam);
		}
		
		return _outputParam;
	}
	#endregion
}
