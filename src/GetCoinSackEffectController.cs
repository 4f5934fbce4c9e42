/*
 * Animates a burst of gold or cash pieces that pop out, arc under gravity and then reach a UI
 * counter, crediting the player per piece. CreateCoin or CreateBucks fills four parallel lists
 * with one entry per piece. Update advances a shared clock and moves each piece along its arc
 * until its lifetime passes. The piece is then dropped from every list and either credited at once
 * or tweened to the target, with CoinMoveEnd as the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetCoinSackEffectController : MonoBehaviour
{
	/// <summary>
	/// Index i of each list refers to the same piece, so removals must happen at the same index in
	/// all four.
	/// </summary>
	private List<GameObject> _coinObjectList = new List<GameObject>();
	private List<float> _startVelocityList = new List<float>();
	private List<float> _angleList = new List<float>();
	private List<float> _lifeTime = new List<float>();

	private float _time;
	private int _value;
	private bool _isCoin;
	private Vector3 _targetPos;

	private bool _isMainScene;
	private bool _isTutorialClear;

	void Awake()
	{
		// Limit: the container and any remaining pieces are destroyed 3 s after creation.
		Destroy(gameObject, 3.0f);
	}

	public void CreateCoin(int count, int value, Vector3 targetPos, bool isCoin, bool isMission, bool isMainScene = false)
	{
		for (int i = 0; i < count; ++i)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/GetCoinSackEffectCoin"));
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Random.rotation;
			// Gold coins worth more than 1 are drawn at double size (40 instead of 20).
			obj.transform.localScale = isCoin ? (value == 1 ? new Vector3(20.0f, 20.0f, 20.0f): new Vector3(40.0f, 40.0f, 40.0f)) : new Vector3(20.0f, 20.0f, 20.0f);

			if (!isCoin)
			{
				obj.transform.Find("Star").renderer.enabled = true;
				obj.transform.Find("Coin").renderer.enabled = false;
			}

			_coinObjectList.Add(obj);
			// Launch speed is 300 to 499 for missions and 800 to 1100 otherwise. The angle is 80
			// to 99 degrees, so pieces go mostly upward.
			_startVelocityList.Add(isMission ? 300.0f + Random.Range(0, 200) : 800.0f + Random.Range(0.0f, 300.0f));
			_angleList.Add(80 + Random.Range(0, 20));
			_lifeTime.Add(0.5f + Random.value * 0.5f);
		}

		_time = 0.0f;
		_value = value;
		// Set to true whatever isCoin was, so CreateCoin pieces are always credited as gold.
		_isCoin = true;
		_targetPos = targetPos;

		_isMainScene = isMainScene;
		_isTutorialClear = GameDataManager.GetIsTutorialClear();
	}
	
	/// <summary>
	/// Clearing _isTutorialClear makes Update credit each piece where its arc ends instead of
	/// tweening it.
	/// </summary>
	public void CreateGoldWithoutTween(int count, int value, Vector3 targetPos, bool isCoin, bool isMission, bool isMainScene = false)
	{
		CreateCoin(count, value, targetPos, isCoin, isMission, isMainScene);

		_isTutorialClear = false;
    }

	public void CreateBucks(int count, int value, Vector3 targetPos, bool isMission = false, bool isMainScene = false)
	{
		for (int i = 0; i < count; ++i)
		{
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/GetBucksEffect"));
			obj.transform.parent = transform;
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localRotation = Random.rotation;
			obj.transform.localScale = value == 1 ? new Vector3(20.0f, 20.0f, 20.0f): new Vector3(40.0f, 40.0f, 40.0f);

			_coinObjectList.Add(obj);
			_startVelocityList.Add(isMission ? 300.0f + Random.Range(0, 200) : 800.0f + Random.Range(0, 300));
			_angleList.Add(80 + Random.Range(0, 20));
			// Staggered lifetimes make bucks leave in spawn order: 10 bucks end at 0.50, 0.52, up
			// to 0.68 s.
			_lifeTime.Add(0.5f + i * 0.02f);
		}

		_time = 0.0f;
		_value = value;
		_isCoin = false;
		_targetPos = targetPos;

		_isMainScene = isMainScene;
		_isTutorialClear = GameDataManager.GetIsTutorialClear();
	}

	/// <summary>
	/// Runs once per piece. Unless _isMainScene is set it credits _value, so a burst credits count
	/// × value in total.
	/// </summary>
	void CoinMoveEnd(System.Object obj)
	{
		GameObject destroyObj = obj as GameObject;

		if (!_isMainScene)
		{
            if (_isCoin)
            {
                GameManager.GetSharedInstance().AddGold(_value);
            }
            else
            {
                GameManager.GetSharedInstance().AddCash(_value);
            }

            GameUIController.GetSharedInstance().PlayGetGoldCashEffect(_isCoin);
		}

		GameObject getEffect = (GameObject)Instantiate(Resources.Load("Prefab/UI/DailyCoinGetEffect"));
		getEffect.transform.position = destroyObj.transform.position;

		Destroy(getEffect, 2.0f);

		// If this is the last child, the whole container goes, taking the piece with it.
		if (transform.childCount == 1)
		{
			Destroy(gameObject);
		}
		else
		{
            Destroy(destroyObj);
        }
	}

	void Update()
	{
		// Iterating backwards keeps the indices of unvisited entries valid while entries are
		// removed.
		for (int i = _coinObjectList.Count - 1; i >= 0; --i)
		{
			GameObject obj = _coinObjectList[i];

			if (_lifeTime[i] < _time)
			{
				_coinObjectList.Remove(obj);
				_lifeTime.RemoveAt(i);
				_startVelocityList.RemoveAt(i);
				_angleList.RemoveAt(i);

				if (!_isTutorialClear)
				{
					CoinMoveEnd(obj);
				}
				else 
				{
					TweenManager.GetSharedInstance().PositionEase(obj, TweenManager.EaseType.Linear, _targetPos, 0.4f, false, true, CoinMoveEnd, obj);
				}
			}
			else 
			{
				// Projectile motion with gravity 1100: speed 800 at 90° gives x 0 and y = 400 −
				// 275 = 125 at t = 0.5 s.
				float moveX = _startVelocityList[i] * Mathf.Cos(_angleList[i] * Mathf.Deg2Rad)* _time;
				float moveY = (_startVelocityList[i] * Mathf.Sin(_angleList[i] * Mathf.Deg2Rad) * _time) - (1100.0f * _time * _time);

				obj.transform.localPosition = new Vector3(moveX, moveY, 0.0f);
			}


		}

		// Uses unscaled frame time, but pauses at timeScale 0 and skips frames longer than 0.5 s,
		// so a hitch does not jump the pieces.
		_time += Time.timeScale == 0.0f ? 0.0f : (RealTime.deltaTime > 0.5f ? 0.0f : RealTime.deltaTime);
	}
}
