/*
 * Shows an item bubble that flicks through six item models until an item is fixed. After that,
 * only the fixed item's model is shown, and GetItemType reports that item.
 */
using UnityEngine;

public class ItemBubbleController : MonoBehaviour
{
	private GameObject[] _itemObject;
	public int _currIndex;
	private float _changeCoolTime = 0.1f;

	private bool _isFixed;
	private PlayerController.ItemType _itemType;

	void Awake()
	{
		// The array order must match PlayerController.ItemType values, because SetFixedItem shows
		// the model whose index equals the type.
		_itemObject = new GameObject[6];
		_itemObject[0] = transform.Find("ANB_Magnet").gameObject;
		_itemObject[1] = transform.Find("ANB_Optimus").gameObject;
		_itemObject[2] = transform.Find("ANB_LegIrons").gameObject;
		_itemObject[3] = transform.Find("ANB_Rocket").gameObject;
		_itemObject[4] = transform.Find("ANB_Curse").gameObject;
        _itemObject[5] = transform.Find("ANB_Ruby").gameObject;
		_itemType = PlayerController.ItemType.RandomItem;
}

	public void SetFixedItem(PlayerController.ItemType type)
	{
		_isFixed = true;
		_itemType = type;

		for (int i = 0; i < _itemObject.Length; ++i)
		{
			// A type whose value is outside 0 to 5 hides every model.
			if ((int)type == i)
			{
                _itemObject[i].renderer.enabled = true;
			}
			else
			{
                _itemObject[i].renderer.enabled = false;
			}
		}
	}

	public bool GetIsFixed()
	{
		return _isFixed;
	}

	public PlayerController.ItemType GetItemType()
	{
		return _itemType;
	}

	void Update()
	{
		if (!_isFixed)
		{
			// Every 0.1 s the next model is shown, wrapping from 5 back to 0.
			_changeCoolTime -= Time.deltaTime;
			if (_changeCoolTime < 0.0f)
			{
				_changeCoolTime = 0.1f;
				++_currIndex;
				if (_currIndex > 5)
				{
					_currIndex = 0;
				}

				for (int i = 0; i < _itemObject.Length; ++i)
				{
					_itemObject[i].renderer.enabled = false;
				}

				_itemObject[_currIndex].renderer.enabled = true;
			}
		}
	}
}
