/*
 * Asks the server for the per-unit auction price of an item and opens the auction sell popup with
 * it. Req sets the user id and registers Ack. On success, Ack passes the item index, unit price,
 * _BUY flag and item id from the reply to the popup. A maintenance result shows a message, closes
 * the auction popup and is rewritten as success.
 */
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetAuctionPriceParamInput : WWWParamInput
{
	public bool _BUY;
	public long _itemIdx;
	public int _itemId;
	public byte _mainType;
	public int _type;
	public int _subType;
	public byte _enchantLevel;
	public int _magicId;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetAuctionPriceParamOutput : WWWParamOutput
{
	public bool _BUY;
	public long _itemIdx; 
	public int _itemId;
	public byte _mainType;
	public int _type;
	public int _subType;
	public byte _enchantLevel;
	public int _magicId;
	public long _priceEachCount;
}

public class WWWGetAuctionPrice : WWWData
{
	#region [Field]
	private string _baseURL = "content/auction/getAuctionPrice/";
	
	public GetAuctionPriceParamInput _inputParam = new GetAuctionPriceParamInput();
	public GetAuctionPriceParamOutput _outputParam = new GetAuctionPriceParamOutput();
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetAuctionPrice()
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
		_outputParam = JsonUtility.FromJson<GetAuctionPriceParamOutput>(response);
		
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			// Maintenance closes the whole auction popup rather than just skipping the sell popup.
			// Any other failure only logs and returns the error result.
			if (_outputParam._result == STATE.STATE_AUCTION_MAINTERNANCE)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53588));
				PopupManager.Instance.Close(PopupManager.PopupType.Auction, Define.PopupAnimation.Close);
				_outputParam._result = STATE.STATE_SUCCESS;
				return _outputParam;
			}

			Log.Error("response content error");
			return _outputParam;
		}
		
		// 개당 경매 가격 팝업 열기
		PopupAuctionSell popup = PopupManager.Instance.Show<PopupAuctionSell>(PopupManager.PopupType.AuctionSell, Define.PopupAnimation.Open, true);
		// All four values are read from the reply, not from _inputParam, so the popup shows what
		// the server sent back.
		popup.InitPopup(_outputParam._itemIdx, _outputParam._priceEachCount, _outputParam._BUY, _outputParam._itemId);

		return _outputParam;
	}
	#endregion
}
