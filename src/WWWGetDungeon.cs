/*
 * Loads the user's dungeon list into the inventory. When the world scene is current, it also
 * refreshes the scene's top info and the dungeon state of the world manager. Req sets the user id
 * and registers Ack, which parses the JSON reply and makes these updates only on success.
 */
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetDungeonParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetDungeonParamOutput : WWWParamOutput
{
	public List<GetDungeonPramOutPutData> _listData = new List<GetDungeonPramOutPutData>();
}

/// <summary>
/// One dungeon: its monster and character slot indices, its extension and expedition count, and the
/// remaining and limit values of its reserves.
/// </summary>
[System.SerializableAttribute]
public class GetDungeonPramOutPutData
{
	public long _idx;
	public int _dungeonId;
	public short _extend; // 확장
	public long _monSlot1;
	public long _monSlot2;
	public long _monSlot3;
	public long _charSlot1;
	public short _expeditionCount; // 포로 늘어날 수 있는 남은 수량
    public int _reservesRemain;
    public int _reservesLimit;
}

public class WWWGetDungeon : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/getDungeon/";
	
	public GetDungeonParamInput _inputParam = new GetDungeonParamInput();
	public GetDungeonParamOutput _outputParam = new GetDungeonParamOutput();
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetDungeon()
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
		_outputParam = JsonUtility.FromJson<GetDungeonParamOutput>(response);
		
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.setDungeonListData(_outputParam._listData);

		// 월드상의 던전을 업데이트 
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		WorldManager worldManager = null;
		// Outside the world scene both the top info refresh and the dungeon update are skipped.
		// The inventory data has already been stored by then.
		if (worldScene != null)
		{
			worldScene.UpdateTopInfo();
			worldManager = worldScene.GetWorldManager();
		}

		// This is called with -1 only when a world scene with a manager is current.
		if (worldManager != null)
			worldManager.UpdateWorldDungeonState(-1);

		return _outputParam;
	}
	#endregion
}
