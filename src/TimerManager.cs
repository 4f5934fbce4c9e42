using UnityEngine;
using System.Collections.Generic;

public class TimerManager : MonoBehaviour {
	//Singleton
	static TimerManager _instance;
	
	//Timer객체를 관리하는 dic
	static Dictionary<string, Timer> _timerList;
	

	//remove key list for once process
	static List<string> _removeKeyList;


	/**
	 * Singleton
	 */ 
	public static TimerManager GetSharedInstance()
	{
		// The static dictionary and remove list are created only here, so GetSharedInstance must
		// run before any other member is used.
		if(_instance == null)
		{
			//게임오브젝트 생성
			GameObject timerObject = new GameObject();
			
			//이름 지정
			timerObject.name = "TimerManager";
			
			//컴포넌트 추가
			timerObject.AddComponent<TimerManager>();
			
			//instance 연결
			_instance = timerObject.GetComponent<TimerManager>();


			//init
			_timerList = new Dictionary<string, Timer>();
			_removeKeyList = new List<string>();
		}
		
		return _instance;
	}

	/**
	 * Timer객체를 timer list에 추가시킴 (optional timerKey필수)
	 * timerKey: Timer를 참조하기 위한 key
	 * interval: 딜리게이트의 함수를 호출시킬 간격
	 * hdr: 딜리게이트(함수 프로인터)
	 * isRepeat: 타이머 객체를 삭제기능 (True = inf , False = once)
	 */ 
	public void AddTimer(string timerKey, float interval, Timer.EventHandler hdr, Timer.EventHandler endEventHandler = null, bool isRepeat = true)
	{
		if(isRepeat)
		{
			//무한반복
			AddTimer(timerKey, interval, hdr, endEventHandler, -1);
		}
		else
		{
			//1번만 호출
			AddTimer(timerKey, interval, hdr, endEventHandler, 1);
		}
	}

	//Timer객체를 timer list에 추가시킴 (optional timerKey필수)
	/**
	 * timerKey: Timer를 참조하기 위한 key
	 * interval: 딜리게이트의 함수를 호출시킬 간격
	 * hdr: 딜리게이트(함수 프로인터)
	 * repeatCnt: 반복 횟수 (-1인경우 무한)
	 * 	 */ 
	public void AddTimer(string timerKey, float interval, Timer.EventHandler hdr, Timer.EventHandler endEventHandler = null, int repeatCnt = 1)
	{
		//Timer 객체 생성
		Timer timer = new Timer();
		
		//interval, repeat count 저장
		timer._interval = interval;
		timer._repeatCnt = repeatCnt;
	
		//딜리게이트 할당
		timer._delegate += hdr;
		timer._endEventDelegate += endEventHandler;

		//key값이 없는경우 추가
		if(!_timerList.ContainsKey(timerKey))
		{
			// If the key already exists, the existing timer is kept and the new one is dropped.
			_timerList.Add(timerKey, timer);
			
		}
	}

	/**
	 * timerKey를 이용하여 일시정지 시킴
	 */ 
	public void PauseTimer(string key)
	{
		// An unknown key throws KeyNotFoundException here and in ResumeTimer. Remove on an unknown
		// key does nothing.
		_timerList[key]._isPause = true;
	}

	/**
	 * timerKey를 이용하여 재가동 시킴
	 */ 
	public void ResumeTimer(string key)
	{
		_timerList[key]._isPause = false;
	}

	/**
	 * timerKey를 이용하여 타이머 객체 삭제
	 */ 
	public void RemoveTimer(string key)
	{
		_timerList.Remove(key);
	}


	/**
	 * update시 tick을 참조잡하여 delegate함수 호출
	 */ 
	void Update()
	{
		//for문 돌면서 tick count over인경우 delegate 호출
		//repeat count over인경우 key값을 list에 추가
		foreach(string key in new List<string>(_timerList.Keys))
		{
			Timer timer;
			if(!_timerList.TryGetValue(key, out timer))
			{
				//removed by a handler during this frame
				continue;
			}
			
			if(timer._isPause)
			{
				//do nothing
				continue;
			}
			
			// A timer fires on the first frame after its tick reaches the interval.
			if(timer._currTick < timer._interval)
			{
				//시간 증가
				timer._currTick += Time.deltaTime;
			}
			else
			{
				//초기화
				timer._currTick -= timer._interval;
				
				//repeat count 증가
				timer._currRepeatCnt++;
				
				
				//delegate 호출
				timer.PlayDelegate();
				
				
				// The count goes up from 1, so a repeatCnt of -1 is never matched and the timer
				// runs until it is removed.
				if(timer._currRepeatCnt == timer._repeatCnt )
				{
					//repeat count를 초과 했을경우 delegate 삭제
					timer.PlayEndEventDelegate();
					
					
					//loop에서 remove가 불가능하기 때문에 우선적으로
					//list에 추가시켜 놓고 나중에 삭제 시킨다.
					_removeKeyList.Add(key);
				}
			}
		}
		
		
		
		// Keys are removed only after the foreach ends, because changing the dictionary while
		// enumerating it throws.
		for(int i = 0 ; i < _removeKeyList.Count; i++)
		{
			_timerList.Remove(_removeKeyList[i]);
			
			_removeKeyList.RemoveAt(i);
			
			i--;
		}
		
	}
	
}
