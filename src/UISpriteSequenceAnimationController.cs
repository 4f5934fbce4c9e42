/*
 * Loops a UISprite through numbered frames, then waits a base delay plus a random delay before the
 * next cycle; Update steps one frame each time _currTick passes _tick.
 */
using UnityEngine;
using System.Collections.Generic;


public class UISpriteSequenceAnimationController : MonoBehaviour
{
	public int _frameCount;
	public float _tick;
	
	public float _baseDelay;
	public float _randomDelay;
	
	float _currDelay;
	float _currRandomDelay;

	
	float _currTick;
	int _currFrameIndex;
	
	UISprite _sprite;
	
	List<string> _spriteNameList = new List<string>();
	
	void Awake()
	{
		_sprite = GetComponent<UISprite>();
		
		for(int i = 0; i < _frameCount; i++)
		{
			// Drops the last character of the starting name and appends the index, so "fire0" with
			// three frames gives fire0, fire1 and fire2.
			string name = _sprite.spriteName.Substring(0, _sprite.spriteName.Length - 1);
			
			_spriteNameList.Add(name + i);
		}
	}

	
	void Update()
	{
		if(_currDelay < _baseDelay + _currRandomDelay)
		{
			_currDelay += Time.deltaTime;
			return;
		}
	
		if(_currTick > _tick)
		{
			_currTick = 0f;
			
			_currFrameIndex++;
			
			
			if(_currFrameIndex == _frameCount)
			{
				_currFrameIndex = 0;
				
				_currDelay = 0f;
				// A new random part, between 0 and _randomDelay, is picked for each pause; before
				// the first cycle it is 0.
				_currRandomDelay = Random.value * _randomDelay;
			}
			
			_sprite.spriteName = _spriteNameList[_currFrameIndex];
		}
		else
		{
			_currTick += Time.deltaTime;
		}
	}
}
