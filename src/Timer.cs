using UnityEngine;

public class Timer
{
	public delegate void EventHandler();
	public event EventHandler _delegate;
	public event EventHandler _endEventDelegate;
	
	
	public float _interval;
	public float _currTick;
	
	//반복 횟수
	public int _repeatCnt;
	
	//현재 반복한 횟수
	public int _currRepeatCnt;
	
	
	public bool _isPause;
	
	/**
	 * delegate 함수 호출
	 */ 
	public void PlayDelegate()
	{
		// This is called without a null check, so every timer needs a non-null hdr.
		_delegate();
	}
	
	/**
	 * delegate 함수 호출
	 */ 
	public void PlayEndEventDelegate()
	{
		// The end handler is optional and is skipped when none was given.
		if(_endEventDelegate != null)
		{
			_endEventDelegate();
		}
	}

}
