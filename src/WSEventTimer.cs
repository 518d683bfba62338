using UnityEngine;
using System.Collections.Generic;

public class WSEventTimer : MonoBehaviour 
{
	static WSEventTimer mInst = null;
	public static WSEventTimer Instance
	{
		get {
			return mInst;
		}
	}

	void Awake()
	{
		// The last instance to wake becomes the singleton.
		mInst = this;
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		// Only one finished timer is removed per frame, the last one found; others are removed on
		// later frames, and their callbacks have already run.
		WSDelayTimer terminatedTimer = null;

		foreach( var timer in mTimers )
		{
			timer.OnUpdate();
			if( timer.terminated )
				terminatedTimer = timer;
		}
		
		// remove terminated one.
		if( null != terminatedTimer )
			mTimers.Remove(terminatedTimer);
	}
		
	public class WSDelayTimer
	{
		public  string 			key;
		public  float 			time;
		private OnFinishTimer	finishProc;
		private object			userParam;
		
		public bool terminated;

		public WSDelayTimer(string _key, float _time, OnFinishTimer _proc, object _userdata )
		{
			key = _key;
			time = _time;
			finishProc = _proc;
			userParam = _userdata;
			terminated = false;
		}

		public void OnUpdate()
		{
			// Prevents the finish callback from running twice while a timer waits for removal.
			if( terminated )
				return;
		
			time -= Time.deltaTime;
			if( time <= 0.0f )
			{
				// 일단 종료 플래그는 보내고, terminated가 true 인 것은 update에서 티미오를 지운다. 
				terminated = true;
				callFinishProc();
			}
		}

		public void callFinishProc()
		{
			if( finishProc != null )
				finishProc( userParam );
		}
	};
	
	List<WSDelayTimer> mTimers = new List<WSDelayTimer>();

	public enum eAddStyle
	{
		AddNew,
		UseExist,
		IgnoreIfExsit,
	};

	public void ClearTimers()
	{
		mTimers.Clear();
	}

	/// <summary>
	/// AddNew allows duplicate keys. UseExist restarts the first matching timer with the new
	/// duration but keeps its original callback and data. Any other style adds the timer only if
	/// the key is absent.
	/// </summary>
	public void AddTimer(string _key, float duration, OnFinishTimer proc, System.Object userdata, eAddStyle style)
	{
		if( eAddStyle.AddNew == style )
		{
			WSDelayTimer t = new WSDelayTimer(_key, duration, proc, userdata);
			mTimers.Add (t);
		}
		else if( eAddStyle.UseExist == style )
		{
			foreach( var timer in mTimers )
			{
				if( _key == timer.key )
				{
					timer.time = duration;
					timer.terminated = false;
					return;
				}
			}
			
			WSDelayTimer t = new WSDelayTimer(_key, duration, proc, userdata);
			mTimers.Add (t);
		}
		else
		{
			foreach( var timer in mTimers )
			{
				if( _key == timer.key )
				{
					return;
				}
			}
			
			WSDelayTimer t = new WSDelayTimer(_key, duration, proc, userdata);
			mTimers.Add (t);
		}
	}

	/// <summary>
	/// Every running timer with the key is terminated, and each one's callback runs when callProc is
	/// true; one already finished is left as it is.
	/// </summary>
	public void TerminateTimer(string _key, bool callProc = true)
	{
		foreach( var timer in mTimers )
        {
            if( _key == timer.key && !timer.terminated )
			{
				timer.terminated = true;
				if( callProc )
					timer.callFinishProc();
            }
		}
	}
	
	// 타이머를 이용한다.
	public void GOActivator( System.Object userdata )
	{
		GameObject go = userdata as GameObject;
		if( go )
		{
			go.SetActive(true);
		}
	}	
}
