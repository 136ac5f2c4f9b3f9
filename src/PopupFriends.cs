/*
 * Lists the player's Facebook app friends in a wrapping scroll view and loads their game data from
 * the server in batches. InitPopup caches child objects, then calls UpdateFriendList. That method
 * picks one of three layouts: editor or desktop, mobile logged in, or mobile logged out with a
 * login prompt. NextRequestFrindsInfo requests friends that lack server data. RecvServerData
 * stores each reply, refreshes the matching visible rows and schedules the next batch, so the loop
 * ends when a pass finds nobody left to request. The remaining methods handle closing, inviting
 * and linking the account to Facebook.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupFriends : PopupBase 
{
	/// <summary>
	/// Maximum number of user keys sent in one friend info request.
	/// </summary>
	private const int		_friendLoadingCount = 20;

	private GameObject		_prefabFriends;
	private UIScrollView	_scrollView;
	private Transform		_grid;
	private GameObject		_refeshFriends;
	private GameObject      _logoutFacebook;
	private GameObject      _noAppFriends;
	private UILabel         _friendCount;
	private UIButton        _inviteBtn;
	
	public void InitPopup()
	{
		_prefabFriends = ResManager.GetObject("Prefab/Object/", "Prefab_FriendsSet");
		_refeshFriends = transform.FindChild("RefreshFriends").gameObject;
		
		_scrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		
		_grid = _scrollView.transform.FindChild("Grid");
		
		_logoutFacebook = transform.FindChild("NotConnectFacebook").gameObject;
		_noAppFriends = transform.FindChild("NoFriends").gameObject;
		_friendCount = transform.FindChild ("Count").FindChild ("Label").GetComponent<UILabel> ();
		_inviteBtn = transform.FindChild("Invite").GetComponent<UIButton>();
		
		UpdateFriendList();
	}
	
	private void UpdateFriendList()
	{	
		// Editor and non-mobile builds skip the login check and show whatever app friends
		// FacebookManager already holds. Invite is disabled and no server batching starts.
		if( Application.isEditor || !Application.isMobilePlatform )
		{
			_friendCount.text = string.Format( TableManager.String(63003) , FacebookManager.Instance.GetAppFriendCount() );
			_scrollView.gameObject.SetActive(true);
			_logoutFacebook.SetActive(false);
			_noAppFriends.SetActive(false);
			_inviteBtn.isEnabled = false;
			_refeshFriends.SetActive(false);
			Util.SetupWrapContentItem( _scrollView, _prefabFriends , FacebookManager.Instance.GetAppFriendCount() , UpdateList );
		}
		else
		{	
			if( FacebookManager.IsLogin )
			{				
				int friendCount = FacebookManager.Instance.GetAppFriendCount();
				// Reports the current app friend count to union progress before the list is shown.
				UnionManager.Instance.SendFixProgressCount( DesignUnion.Condition.Have_Facebook_Friend , 0 , friendCount );

				_friendCount.text = string.Format( TableManager.String(63003) , friendCount );
				_scrollView.gameObject.SetActive(true);
				_logoutFacebook.SetActive(false);
				_noAppFriends.SetActive(FacebookManager.Instance.GetAppFriendCount() == 0);
				_inviteBtn.isEnabled = true;
				
				// A refresh time at or below zero fetches the friend list again with the loading
				// indicator shown, and the list is built in callbackRefreshFriendList. Otherwise
				// the cached list is shown at once and batching starts after 0.2 s.
				if(FacebookManager.Instance._refreshFriendsInfoTime <= 0.0f)
				{
					_refeshFriends.SetActive(true);				
					FacebookManager.Instance.RefreshFriendList(callbackRefreshFriendList);
				}
				else
				{
					_refeshFriends.SetActive(false);	
					Util.SetupWrapContentItem( _scrollView, _prefabFriends , FacebookManager.Instance.GetAppFriendCount() , UpdateList );
					Invoke("NextRequestFrindsInfo", 0.2f);
				}
			}
			else
			{
				_friendCount.text = string.Format( TableManager.String(63003) , 0 );
				_scrollView.gameObject.SetActive(false);
				_logoutFacebook.SetActive(true);
				_noAppFriends.SetActive(false);
				_inviteBtn.isEnabled = false;
			}		
		}
	}
	
	/// <summary>
	/// Wrap-content row callback. realIndex can be negative, so its absolute value selects the
	/// friend. Rows past the end of the list are reset and hidden. Each shown row is renamed to the
	/// friend's user key, and RecvServerData uses that name to find the row again.
	/// </summary>
	private void UpdateList( GameObject obj, int wrapIndex, int realIndex)
	{			
		int index = Mathf.Abs (realIndex);
		CompFriend iObj = null;
		
		FacebookManager.Friend friend = FacebookManager.Instance.GetAppFriendFromIndex ( index );
		if(friend == null)
		{
			iObj = obj.GetComponent<CompFriend>();
			iObj.Reset();
			obj.SetActive( false );
			return ;
		}
		
		obj.SetActive( true );
		
		obj.name = friend._userKey;
		iObj = obj.GetComponent<CompFriend>();
		iObj.InitData( friend );
	}
	
		
	public void RecvServerData( GetFriendsInfoParamOutput outputData )
	{
		Transform tfFriend = null;
		
		foreach( GetFriendsInfoData responseData in outputData._dataList )
		{
			FacebookManager.Instance.SetFriendServerData( responseData );
			// Only rows that currently exist in the grid are refreshed here. Every reply is still
			// stored in FacebookManager first, so rows that scroll into view later pick up the
			// data through UpdateList.
			tfFriend = _grid.FindChild( responseData._id );
			
			if( tfFriend != null )
			{
				FacebookManager.Friend targetFriend = FacebookManager.Instance.GetAppFriend( responseData._id );
				
				if(targetFriend != null)
				{					
					CompFriend compFriend = tfFriend.GetComponent<CompFriend>();				
					compFriend.InitData(targetFriend);					
				}			
			}
		}		
		
		// Chains the next batch, keeping at most one request in flight.
		Invoke("NextRequestFrindsInfo", 0.2f);
	}
	
	private void callbackRefreshFriendList(bool success)
	{
		_refeshFriends.SetActive(false);	
		Util.SetupWrapContentItem( _scrollView, _prefabFriends , FacebookManager.Instance.GetAppFriendCount() , UpdateList );
		// The list is built whether or not the refresh succeeded.
		Invoke("NextRequestFrindsInfo", 0.4f);
	}
	
	private void NextRequestFrindsInfo()
	{	
		List<FacebookManager.Friend> tempFriendList = new List<FacebookManager.Friend>();
				
		tempFriendList.AddRange (FacebookManager.Instance.GetAppFriendList());

		if(tempFriendList.Count == 0)
		{
			return;
		}
		
		List<string> tempList = new List<string>();
		
		// Gathers unique user keys of friends whose server data has not loaded and stops once 20
		// are collected. An empty result sends nothing and ends the loop.
		foreach(FacebookManager.Friend friend in tempFriendList)
		{
			if(tempList.Contains(friend._userKey))
				continue;
				
			if(friend._isLoadServerData == false)
			{
				tempList.Add(friend._userKey);
			}
			
			if(tempList.Count >= _friendLoadingCount)
				break;
		}

		if(tempList.Count > 0)
		{
			WWWGetFriendsInfo www = WebConnector.Instance.Add<WWWGetFriendsInfo>();
			www._inputParam._idList.AddRange(tempList);
			www.Req();
		}
	}

	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			DownLoadTexture.Instance.Remove();
			PopupManager.Instance.Close( this.gameObject , Define.PopupAnimation.Close );	
		}
		else if( btn.gameObject.name.Equals("Invite") )
		{			
			// Invite and Facebook login run only on mobile. Other platforms get a fixed centered
			// message.
			if( Application.isMobilePlatform)
			{
				FacebookManager.Instance.RequestFriendInvite();
			}
			else
			{
				InstanceMsg.Instance.AddMsg( "unsupported platform" , InstanceMsg.Position.Center , 1.0f );
			}
		}
		else if( btn.gameObject.name.Equals("FacebookLogin") )
		{
			if( Application.isMobilePlatform)
			{
				FacebookManager.Instance.Login( callBackIntegration );
			}
			else
			{
				InstanceMsg.Instance.AddMsg( "unsupported platform" , InstanceMsg.Position.Center , 1.0f );
			}	
		}
	}
	
	/// <summary>
	/// On failure, a Facebook login is logged out again and message 54813 is shown. On success, the
	/// Facebook user id and login type are stored in Global for IntergrationAck and
	/// IntergrationFacebook, then a request of type 1 is sent.
	/// </summary>
	private void callBackIntegration( ConnectParamInput.LoginType loginType, LoginManager.LOGIN_STATE state)
	{
		if (state == LoginManager.LOGIN_STATE.LOGIN_FAIL)
		{
			if( loginType == ConnectParamInput.LoginType.Facebook )
			{
				FacebookManager.Instance.Logout(true);
			}			
			MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
		}
		else if ( state == LoginManager.LOGIN_STATE.LOGIN_SUCCESS )
		{
			if( loginType == ConnectParamInput.LoginType.Facebook )
			{
				
				Global.Instance._intergrationID = FacebookManager.UserId;
				Global.Instance._intergrationType = loginType;
				WWWIntergration www = WebConnector.Instance.Add<WWWIntergration>();
				www._inputParam._requestType = 1;
				www.Req();
			}
		}		
	}
	
	public void IntergrationAck(IntergrationParamOutput response)
	{
		// If Facebook is already linked to another account, that account's base key is kept and
		// the player is asked whether to switch. If it is linked to this account, the list is
		// simply rebuilt. Any other result shows message 54812 and rebuilds the list.
		if(response._result== WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION)
		{
			Global.Instance._intergrationChangeGuestID = response._baseKey;
			
			if(Global.Instance._intergrationType == ConnectParamInput.LoginType.Facebook)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54811, IntergrationFacebook);
			}
		}
		else if(response._result == WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION_SELF)
		{
			if(Global.Instance._intergrationType == ConnectParamInput.LoginType.Facebook)
			{
				UpdateFriendList();
			}
		}
		else
		{
			if(Global.Instance._intergrationType == ConnectParamInput.LoginType.Facebook)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54812);
				UpdateFriendList();
			}
		}
	}
	
	
	
	/// <summary>
	/// Yes switches to the linked account. The guest id is replaced, game services log out, the
	/// Facebook id becomes the last login and the Title scene loads. Close undoes the Facebook
	/// login instead. The message box closes after either button.
	/// </summary>
	public void IntergrationFacebook( GameObject obj , UIButton btn )
	{
		if( btn.gameObject.name.Equals("Yes") )
		{				
			Global.GuestID = Global.Instance._intergrationChangeGuestID;
			
			GameServicesManager.LoginID = string.Empty;
			GameServicesManager.Instance.Logout();
			Global.LastLoginID = Global.Instance._intergrationID;
			Global.LastLoginType = ConnectParamInput.LoginType.Facebook;
			SceneDirector.ChangeScene("Title");
		}
		else if( btn.gameObject.name.Equals("Close") )
		{				
			FacebookManager.Instance.Logout(true);
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
		}		
		
		MsgBox.Instance.Close(obj);
	}
}
