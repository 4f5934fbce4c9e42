/*
 * Keeps a last-in, first-out stack of back-button handlers on a lazily created scene object; one
 * back press pops and runs only the most recent handler. While the button is switched off, presses
 * are swallowed and the stack is left untouched.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BackButtonEventManager : MonoBehaviour 
{
	private static BackButtonEventManager		_sharedInstance				= null;
	private List<EventHandler>					_eventList					= new List<EventHandler>();
	
	private bool								_isBackButtonEnabled		= true;

	public static BackButtonEventManager GetSharedInstance()
	{
		if(BackButtonEventManager._sharedInstance == null)
		{
			GameObject _uiManagerObj

				= new GameObject("MyUIManager");
			BackButtonEventManager._sharedInstance = _uiManagerObj.AddComponent<BackButtonEventManager>();
		}
		
		return BackButtonEventManager._sharedInstance;
	}
	
	public void AddEventHandler(EventHandler hdr)
	{
		_eventList.Add(hdr);
	}
	
	public void RemoveEventHandler(EventHandler hdr)
	{
		_eventList.Remove(hdr);
	}
	
	public void ClearEventHandler()
	{
		_eventList.Clear();
	}
	
	public	void	SetIsEnableBackButton(bool isEnabled)
	{
		_isBackButtonEnabled 		= isEnabled;
	}
	
	/// <summary>
	/// True means the press was consumed, either because the button is off or because a handler
	/// ran; false means the stack was empty and nothing handled it.
	/// </summary>
	public bool SetOffLastIndex()
	{
		if(_isBackButtonEnabled == false)
		{
			return	true;
		}
		
		if(_eventList.Count > 0)
		{
			EventHandler			lastEvent			= _eventList[_eventList.Count - 1];
			_eventList.Remove(lastEvent);
			
			lastEvent(null);
			return 					true;			
		}
		
		return		false;
	}
}
