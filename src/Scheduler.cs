/*
 * Keeps the game calendar in step with the server. Scheduler, a persistent singleton, stores the
 * year, cycle, month and turn from init and runs a clock scaled by _boost. Once a turn's 60
 * seconds pass in a world scene, it requests the next schedule and halts until init receives a new
 * total turn, retrying every 5 seconds, then every 17 after ten attempts. ScheduleTimer plays a
 * Spine timer whose play track starts at a given number of elapsed seconds.
 */
using UnityEngine;
using Spine.Unity;
using Spine;
using System;
using System.Collections.Generic;

public class ScheduleTimer : MonoBehaviour
{
	GameObject					_timer;
	SkeletonAnimation			_timerSpine;
	
	float _startTime;
	
	/// <summary>
	/// Creates the timer at a fixed spot with render order tied to target, loops idle on track 0
	/// and starts at zero elapsed time.
	/// </summary>
	public void InitScheduleTimer(UIWidget target)
	{
		GameObject prefab = ResManager.GetObject( "Common/Timer/", "Prefab_Timer");
		_timer = NGUITools.AddChild( gameObject, prefab );
		_timer.transform.localPosition = new Vector3(-578, 314f, 0);
		_timer.name = "TimerSpine";
		
		
		TargetRenderQChanger trg = _timer.GetComponent<TargetRenderQChanger>();
		trg._mode = TargetRenderQChanger.Mode.Change;
		trg.SetTarget(target, -2);
		
		
		
		_timerSpine = _timer.GetComponent<SkeletonAnimation>();
		_timerSpine.state.ClearTrack(0);
		_timerSpine.state.SetAnimation(0, "idle", true);
		
		SetScheduleTimer(0f);
	}
	
	/// <summary>
	/// Shows dead once on track 2. CancelInvoke then drops any StartTimer still pending from an
	/// earlier call, and the zero-delay Invoke runs it after this call returns.
	/// </summary>
	public void SetScheduleTimer(float time)
	{
		_startTime = time;

		_timerSpine.state.ClearTrack(1);
		_timerSpine.state.SetAnimation(2, "dead", false);
		
	    CancelInvoke();
		Invoke("StartTimer", 0f);
	}
	
	/// <summary>
	/// Replaces dead with a looping play and moves its track time to the stored seconds; with 23.5,
	/// the animation starts 23.5 seconds in.
	/// </summary>
	void StartTimer()
	{
		_timerSpine.state.ClearTrack(2);
		_timerSpine.state.SetAnimation(1, "play", true);
		
		TrackEntry trackEntry = _timerSpine.state.GetCurrent(1);
		trackEntry.TrackTime = _startTime;
	}
}

public class Scheduler : MonoBehaviour {

	public class ScheduleData
	{
		public int _year;
		public byte _cycle;
		public byte _month;
		public byte _turn;
		
		public long _totalTurn;
		public float _boost;
		
		public DateTime _lastChangeTime; //JST 시간
		
	}
	
	public static float			_turnPivotTime				= 60f; //실제 시간 60초
	//2시간(보스 주기/턴) / 60초
	public static int			_calcOtherWorldMinTurn		= 2 * 60;
	
	static Scheduler _instance;
	public static Scheduler Instance
	{
	    get
	    {
	        if (_instance == null)
	        {
	            var obj = new GameObject("Scheduler"); 
	            _instance = obj.AddComponent<Scheduler>();
				DontDestroyOnLoad(obj);
	        }
	
	        return _instance;
	    }
	}
	
	bool _init;
	
	public ScheduleData _data = new ScheduleData();
	
	float _turnTime;
	
	byte _reqCount;
	float _reqTime;
	
	/// <summary>
	/// Returns false and changes nothing when totalTurn equals the stored one, so a repeated answer
	/// leaves the retry loop running. Otherwise it copies the calendar and measures seconds since
	/// _lastChangeTime against UTC plus nine hours, clamped to 0..60. For example, 75 seconds
	/// becomes 60 and triggers the next request at once, while a future timestamp becomes 0.
	/// </summary>
	public bool init( ScheduleParamOutput scheduleParam)
	{
		if( _data._totalTurn == scheduleParam._totalTurn )
			return false;
		
		_data._year = scheduleParam._year;
		_data._cycle = scheduleParam._cycle;
		_data._month = scheduleParam._month;
		_data._turn = scheduleParam._turn;
		
		_data._boost = scheduleParam._boost;

		_data._totalTurn = scheduleParam._totalTurn;
		
		_data._lastChangeTime = scheduleParam._lastChangeTime;
		TimeSpan timeSpan = System.DateTime.UtcNow.AddHours(9) - _data._lastChangeTime; //get JST
		
		_turnTime = (float)timeSpan.TotalSeconds;//이건 여기 설정 해 줌.
		_turnTime = Math.Min(_turnTime, _turnPivotTime);
		_turnTime = Math.Max(_turnTime, 0);
		
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if(worldScene != null)
		{
			worldScene._globalTop.SetScheduleTimer( _turnTime );
		}
		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if(otherWorldScene != null)
		{
			otherWorldScene._globalTop.SetScheduleTimer( _turnTime );
		}
		
		_init = true;
		
		_reqTime = 0;
		_reqCount = 0;
		
		setActive(true);
		
		return true;
	}
	
	bool _isActive = true; //응답을 기다리면 false
	public void setActive(bool active)
	{
		_isActive = active;
	}
	public bool getActive()
	{
		return _isActive;
	}
	
	/// <summary>
	/// During an expedition or outside world scenes the clock only accumulates, uncapped and
	/// without requests. In a world scene, pending retries come first, then the pause flag, then
	/// the turn check. At boost 2 a turn takes 30 real seconds, and at the default 0 the clock
	/// stands still.
	/// </summary>
	void Update () {
		//원정.
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			_turnTime += Time.deltaTime * _data._boost;
			return;
		}
		
		SceneBase scene = SceneDirector.GetCurScene();
		
		if( scene is WorldScene == false && scene is OtherWorldScene == false )
		{
			_turnTime += Time.deltaTime  * _data._boost;
			return;
		}
		
		if(_init == false)
			return;
		
		if(_reqCount > 0)
		{
			float time = 5f;
			if(_reqCount >= 10)
				time = 17f;
			
			if(_reqTime >= time)
			{
				chageTime();
				
				_reqTime = 0;
			}
			
			_reqTime += Time.deltaTime;
			
			return;
		}
		
		if(_isActive == false)
			return;
		
		if( _turnTime >= _turnPivotTime )
		{
			chageTime();
			
			_turnTime = 0;
		}
		
		_turnTime += Time.deltaTime * _data._boost;
	}
	
	/// <summary>
	/// Does nothing during an expedition; otherwise sends the schedule request, counts the attempt
	/// for the retry interval and pauses the clock.
	/// </summary>
	void chageTime()
	{
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
			return;
		
		WebConnector.Instance.SendSchedule();
		_reqCount ++;
		setActive(false);
	}
	
	//채굴 항공단 업로드
	public void chagneBoost()
	{
		// Sends the current boost and pauses the clock until WWWResponseChangeBoost stores the
		// server's value and resumes it.
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
			return;
		
		WWWScheduleBoost www = WebConnector.Instance.Add<WWWScheduleBoost>();
		www._inputParam._userId = Global.Instance._GameData._userId;
		www._inputParam._boost = _data._boost;
		
		www.Req();
		setActive(false);
	}
	
	//채굴 항공단 다운로드
	public void WWWResponseChangeBoost(ScheduleBoostParamOutput outputParam)
	{
		_data._boost = outputParam._boost;
		setActive(true);
	}
	
	/// <summary>
	/// Requests a recalculation for each listed city with positive world and city ids whose
	/// totalTurn differs from the current one by at least 120. At turn 500, a city at 370 qualifies
	/// and one at 400 does not. Other-world scenes skip their own city, and other scenes send
	/// nothing.
	/// </summary>
	public void CheckOtherWorldScheduler()
	{
		SceneBase scene = SceneDirector.GetCurScene();
		
		if(scene is WorldScene)
		{
			int differ = 0;
			List<CityInfoData> list = Global.Instance.GetInventory().GetCityInfoList();
			foreach(CityInfoData cityInfo in list)
			{
				differ = (int)Math.Abs(_data._totalTurn - cityInfo._totalTurn);
				
				if(differ >= _calcOtherWorldMinTurn  && 0 < cityInfo._worldId && 0 < cityInfo._cityId)
				{
					WWWCalcSchedule www = gameObject.AddComponent<WWWCalcSchedule>();
					www._inputParam._worldId = cityInfo._worldId;
					www._inputParam._cityId = cityInfo._cityId;
					www._inputParam._cityIdx = cityInfo._worldIdx;
					www.Req();
				}
			}
		}
		else if( scene is OtherWorldScene )
		{
			int differ = 0;
			List<CityInfoData> list = Global.Instance.GetInventory().GetCityInfoList();
			foreach(CityInfoData cityInfo in list)
			{
				if(cityInfo._cityId == Global.Instance._GameData._otherWorldCityID)
					continue;

				differ = (int)Math.Abs(_data._totalTurn - cityInfo._totalTurn);
				if(differ >= _calcOtherWorldMinTurn && 0 < cityInfo._worldId && 0 < cityInfo._cityId)
				{
					WWWCalcSchedule www = gameObject.AddComponent<WWWCalcSchedule>();
					www._inputParam._worldId = cityInfo._worldId;
					www._inputParam._cityId = cityInfo._cityId;
					www._inputParam._cityIdx = cityInfo._worldIdx;
					www.Req();
				}
			}
		}
	}
}
