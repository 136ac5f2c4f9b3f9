/*
 * Shows short popup notices for missions, suppliers and unions, stacked in a vertical NGUI grid
 * under the current scene's root. Mission and union notices are saved to game data when the scene
 * can't show them. The singleton is built on first access as a child of the scene root, and Init
 * loads the three prefabs and sets up the grid before any notice is added. Each Add method creates
 * a prefab child, attaches its info component and re-lays the grid. Remove re-lays the grid after
 * a notice leaves, and RemoveALL deletes every notice.
 */
using UnityEngine;
using System;

public class QuickNotice : MonoBehaviour 
{
	static QuickNotice _instance = null;
	static public QuickNotice Instance
	{
		get{
			if(_instance == null) {
				SceneBase scene = SceneDirector.GetCurScene();
				GameObject obj = NGUITools.AddChild(scene._root);
				obj.name = "QuickNotice";
				_instance = obj.AddComponent<QuickNotice>();
				// Init has to run before any Add call, because the prefabs and the grid are only
				// set up there.
				_instance.Init();
			}
			return _instance;
		}
	}

	public enum NoticeType {
		Mission,
		Supplier,
		Union,
	}

	private GameObject _prefabMissionQuickNotice;
	private GameObject _prefabSupplierQuickNotice;
	private GameObject _prefabUnionQuickNotice;

	private UIGrid _grid;


	public void Init()
	{
		_prefabMissionQuickNotice = ResManager.GetObject("Prefab/Object/", "Prefab_MissionQuickNotice");
		_prefabSupplierQuickNotice = ResManager.GetObject("Prefab/Object/", "Prefab_SupplierQuickNotice");
		_prefabUnionQuickNotice = ResManager.GetObject("Prefab/Object/", "Prefab_UnionQuickNotice");

		_grid = gameObject.AddComponent<UIGrid>();
		_grid.arrangement = UIGrid.Arrangement.Vertical;
		// Notices are spaced 78 units apart, so with three children the third sits 156 units below
		// the first.
		_grid.cellHeight = 78;
		_grid.animateSmoothly = true;
	}


	public void AddMissionNotice(int missionID, bool isGroup)
	{

		// 현재 씬이 마을이나 상점 월드일 때 알림 팝업 띠우기.
		string sceneName = SceneDirector.GetLastScene();
		// The scene is decided by SceneDirector.GetLastScene rather than the active Unity scene.
		// Anywhere other than these three scenes, the notice is only queued in
		// _missionQuickNoticeData.
		if (sceneName.Equals("World")
			|| sceneName.Equals("Town")
			|| sceneName.Equals("Shop"))
		{
			GameObject obj = NGUITools.AddChild(this.gameObject, _prefabMissionQuickNotice);
			MissionQuickNoticeInfo component = obj.AddComponent<MissionQuickNoticeInfo>();

			component.InitInfo(missionID, isGroup);
			
			RefreshPosition();


			// 메뉴 미션 업데이트(new mark)
			WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
			// The mission icon's new mark is refreshed only when the current scene is a
			// WorldScene.
			if (scene != null)
			{
				scene._globalMenu.UpdateMissionIconNew();
			}
		}
		// 그 외엔 알림 팝업 저장해 두기.
		else
		{
			MissionQuickNoticeData data = new MissionQuickNoticeData();
			data._missionID = missionID;
			data._isGroup = isGroup;
            Global.Instance._GameData._missionQuickNoticeData.Add(data);
		}


	}

	public void AddSupplierNotice(long idx, int essenceId)
	{
		// 현재 씬이 월드일 때만 알림 팝업 띠우기.
		string sceneName = SceneDirector.GetLastScene();
		// Supplier notices are not saved. Outside World, or when the current scene is not a
		// WorldScene, they are dropped.
		if (sceneName.Equals("World"))
		{
			WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
			if (scene != null)
			{
				GameObject obj = NGUITools.AddChild(this.gameObject, _prefabSupplierQuickNotice);
				SupplierQuickNoticeInfo component = obj.AddComponent<SupplierQuickNoticeInfo>();

				component.InitInfo(idx, essenceId);

				RefreshPosition();
			}
		}
	}

	public void AddUnionNotice(int type, int unionId)
	{
		// 현재 씬이 마을이나 상점 월드일 때 알림 팝업 띠우기.
		string sceneName = SceneDirector.GetLastScene();


		string nextScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
		// The active Unity scene is checked first, so while it is Loading the notice is saved even
		// if the last scene was World.
		if (nextScene.Equals("Loading"))
		{
			// 보관해둠.
			UnionQuickNoticeData data = new UnionQuickNoticeData();
			data._type = type;
			data._unionId = unionId;
			Global.Instance._GameData._unionNotiDataList.Add(data);
		}
		else if (sceneName.Equals("World")
			|| sceneName.Equals("Town")
			|| sceneName.Equals("Shop"))
		{

			GameObject obj = NGUITools.AddChild(this.gameObject, _prefabUnionQuickNotice);
			UnionQuickNoticeInfo component = obj.AddComponent<UnionQuickNoticeInfo>();

			component.InitInfo(type, unionId);

			RefreshPosition();


		}
		// 그 외엔 알림 팝업 저장해 두기.
		else
		{
			UnionQuickNoticeData data = new UnionQuickNoticeData();
			data._type = type;
			data._unionId = unionId;
			Global.Instance._GameData._unionNotiDataList.Add(data);
		}
	}

	public void RefreshPosition()
	{
		// Re-lays every child notice in the grid, which closes gaps after an add or removal.
		_grid.Reposition();
	}


	/// <summary>
	/// 자식 오브젝트를 모두 삭제함.
	/// </summary>
	public void RemoveNotice()
	{
		// Returns early when no notices are present, so Util.RemoveChild is skipped.
		if (this.transform.childCount == 0)
		{
			return;
		}

		Util.RemoveChild(this.transform, true);
	}


	// static 함수 hand 
	public static void AddMission(int missionID, bool isGroup)
	{
		Instance.AddMissionNotice(missionID, isGroup);
	}

	public static void AddSupplier(long idx, int essenceId)
	{
		Instance.AddSupplierNotice(idx, essenceId);
	}

	public static void AddUnion(int type, int unionId)
	{
		Instance.AddUnionNotice(type, unionId);
	}

	// 딜리게이트
	public static void Remove(GameObject obj)
	{
		// Repositioning runs 0.1 s later by method name, so renaming RefreshPosition silently
		// stops it.
		Instance.Invoke("RefreshPosition", 0.1f);
	}

	// 씬 이동 시 딜리게이트
	public static void RemoveALL()
	{
		// This goes through Instance, so calling it with no instance yet first builds one under
		// the current scene root.
		Instance.RemoveNotice();
	}
}
