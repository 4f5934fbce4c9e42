/*
 * Drives one daily-quest calendar card, which has two layouts: a "Normal" root and an "Event" root
 * used for the zero-based days 9, 19 and 29. Each root holds four state children: locked, unlocked
 * with a countdown, today, and done. Awake caches the layouts and effect sprites. The public
 * Set…Card methods choose a root and a state and fill in the day, the quest text and the reward.
 * While an unlocked state is shown, Update refreshes the countdown about every 0.2 seconds. When
 * it expires, the card switches to the today state. SetClearActionCard prepares the today state,
 * and SetClearCardEffect then plays the clear animation in numbered steps.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// DailyQuestCardUIController control class
/// </summary>
public class DailyQuestCardUIController : MonoBehaviour
{
	#region Member

	/// <summary>
	/// Root of the regular layout ("Normal"); the special root below is the "Event" child. The Set
	/// methods keep exactly one of the two roots active.
	/// </summary>
	Transform _normalCard;
	Transform _specialCard;

	// Normal Card Layout
	Transform _normalLockedCard;
	/// <summary>
	/// State children of each root, found by name prefix 1 to 4. Each Set method activates one of
	/// the four and hides the other three under the chosen root.
	/// </summary>
	Transform _specialLockedCard;
	Transform _normalUnlockedCard;
	Transform _specialUnlockedCard;
	Transform _normalTodayCard;
	Transform _specialTodayCard;
	Transform _normalDoneCard;
	Transform _specialDoneCard;

	/// <summary>
	/// The last day index passed to any Set method. Update and step 2 of SetClearCardEffect read it
	/// to pick the matching layout.
	/// </summary>
	int _day;
	bool _isSpecial;

	/// <summary>
	/// Particle system and sprite group used only by the clear and special-card effects.
	/// </summary>
	ParticleSystem _cardParticle;
	GameObject _cardEffectObj;

	/// <summary>
	/// Effect sprites under fx_CardSet. Their alpha is animated by tweens, and Update animates the
	/// two halo sprites further.
	/// </summary>
	private UISprite _cardLightEffectSprite0;
	private UISprite _cardLightEffectSprite1;
	private UISprite _volumeLightSprite;
	private UISprite _haloSprite;
	private UISprite _haloCircleSprite;
	private UISprite _cardOutlineSprite;
	
	/// <summary>
	/// Countdown in seconds until the next timer refresh in Update. It starts at 0, so the first
	/// active frame refreshes at once.
	/// </summary>
	float _refreshTime;
	/// <summary>
	/// Phase, in radians, of the halo pulsation sine. It advances only while the halo is visible.
	/// </summary>
	float _effectTime;

	#endregion

	/// <summary>
	/// Caches every child by hierarchy path. Transform.Find returns null for a missing path, so the
	/// chained Find and GetComponent calls throw if the prefab lacks any of these children.
	/// </summary>
	void Awake()
	{
		_normalCard = transform.Find("Normal");
		_specialCard = transform.Find("Event");
		_normalLockedCard = _normalCard.Find("1_Lock");
		_specialLockedCard = _specialCard.Find("1_Lock");

		_normalUnlockedCard = _normalCard.Find("2_Time");
		_specialUnlockedCard = _specialCard.Find("2_Time");

		_normalTodayCard = _normalCard.Find("3_Today");
		_specialTodayCard = _specialCard.Find("3_Today");

		_normalDoneCard = _normalCard.Find("4_Done");
		_specialDoneCard = _specialCard.Find("4_Done");

		// Reads the ParticleSystem component on the EventCardParticle child through the legacy
		// shortcut property.
		_cardParticle = transform.Find("EventCardParticle").particleSystem;
		_cardEffectObj = transform.Find("fx_CardSet").gameObject;
		_cardLightEffectSprite0	= _cardEffectObj.transform.Find("CardLightEffectSprite0").GetComponent<UISprite>();
		_cardLightEffectSprite1	= _cardEffectObj.transform.Find("CardLightEffectSprite1").GetComponent<UISprite>();
		_volumeLightSprite		= _cardEffectObj.transform.Find("VolumeLightSprite").GetComponent<UISprite>();
		_haloSprite				= _cardEffectObj.transform.Find("HaloSprite").GetComponent<UISprite>();
		_haloCircleSprite		= _cardEffectObj.transform.Find("HaloCircleSprite").GetComponent<UISprite>();
		_cardOutlineSprite		= _cardEffectObj.transform.Find("CardOutlineSprite").GetComponent<UISprite>();
	}

	/// <summary>
	/// Shows the locked state for the given zero-based day. It shows the day number and reward but
	/// no quest text. The day indexes the Constants reward arrays directly, so it must lie within
	/// their bounds.
	/// </summary>
	public void SetLockedCard(int day)
	{
		_day = day;

		// Days 9, 19 and 29 are shown to the player as 10, 20 and 30, and they use the Event
		// layout.
		if (_day == 9 || _day == 19 || _day == 29)
		{
			_normalCard.gameObject.SetActive(false);
			_specialCard.gameObject.SetActive(true);

			_specialLockedCard.gameObject.SetActive(true);
			_specialUnlockedCard.gameObject.SetActive(false);
			_specialTodayCard.gameObject.SetActive(false);
			_specialDoneCard.gameObject.SetActive(false);

			UILabel day_label = _specialLockedCard.transform.Find("Day/Label").GetComponent<UILabel>();
			UISprite reward_sprite = _specialLockedCard.transform.Find("Reward/Sprite").GetComponent<UISprite>();
			UILabel label_quantity = _specialLockedCard.Find("Reward/Label_Quantity").GetComponent<UILabel>();
			UILabel label_quantity_shadow = label_quantity.transform.Find("Label_QuantityShadow").GetComponent<UILabel>();
			
			// The label is one-based: day 0 displays "1".
			day_label.text = (day + 1).ToString();
			// Picks the coin icon when the day's reward is gold and the cash icon otherwise. The
			// quantity label and its shadow copy get the same amount.
			reward_sprite.spriteName = Constants._isDailyQuestRewardGold[day] ? "icon_goods_coin_2xlarge" : "icon_goods_cash_large";
			// Resizes the sprite to the native size of the newly set image, because the two icons
			// differ in size.
			reward_sprite.MakePixelPerfect();
			label_quantity.text = Constants._dailyQuestReward[day].ToString();
			label_quantity_shadow.text = Constants._dailyQuestReward[day].ToString();
			
			// The last special day replaces the currency icon with a bike image at 1.5 times scale
			// and blanks both quantity labels.
			if (_day == 29)
			{	
				reward_sprite.spriteName = "img_bike_locked_7";
				reward_sprite.MakePixelPerfect();
				reward_sprite.transform.localScale = Vector3.one * 1.5f;
				
				label_quantity.text = string.Empty;
				label_quantity_shadow.text = string.Empty;
			}
		}
		else
		{
			// Every day other than 9, 19 and 29 uses the Normal layout. That layout has no special
			// reward case.
			_normalCard.gameObject.SetActive(true);
			_specialCard.gameObject.SetActive(false);

			_normalLockedCard.gameObject.SetActive(true);
			_normalUnlockedCard.gameObject.SetActive(false);
			_normalTodayCard.gameObject.SetActive(false);
			_normalDoneCard.gameObject.SetActive(false);

			UILabel day_label = _normalLockedCard.transform.Find("Day/Label").GetComponent<UILabel>();
			UILabel dailyQuestLabel = _normalLockedCard.transform.Find("Label_DailyQuest").GetComponent<UILabel>();
			UISprite reward_sprite = _normalLockedCard.transform.Find("Reward/Sprite").GetComponent<UISprite>();
			UILabel label_quantity = _normalLockedCard.Find("Reward/Label_Quantity").GetComponent<UILabel>();
			UILabel label_quantity_shadow = label_quantity.transform.Find("Label_QuantityShadow").GetComponent<UILabel>();
			
			day_label.text = (day + 1).ToString ();
			// Places the "daily quest" caption just right of the printed day number. For example,
			// a label at x 10 printing 30 pixels wide puts the caption at x 44, with y fixed at
			// 160.
			dailyQuestLabel.transform.localPosition = new Vector3(day_label.transform.localPosition.x + day_label.printedSize.x + 4f, 160f, 0f);
			reward_sprite.spriteName = Constants._isDailyQuestRewardGold[day] ? "icon_goods_coin_2xlarge" : "icon_goods_cash_large";
			reward_sprite.MakePixelPerfect();
			label_quantity.text = Constants._dailyQuestReward[day].ToString();
			label_quantity_shadow.text = Constants._dailyQuestReward[day].ToString();
		}
	}

	/// <summary>
	/// Shows the unlocked state, which waits for its start time. It adds the localized quest text
	/// to what the locked state shows.
	/// </summary>
	public void SetUnlockedCard(int day)
	{
		_day = day;

		if (_day == 9 || _day == 19 || _day == 29)
		{
			_normalCard.gameObject.SetActive(false);
			_specialCard.gameObject.SetActive(true);

			_specialLockedCard.gameObject.SetActive(false);
			_specialUnlockedCard.gameObject.SetActive(true);
			_specialTodayCard.gameObject.SetActive(false);
			_specialDoneCard.gameObject.SetActive(false);

			UILabel day_label = _specialUnlockedCard.transform.Find("Day/Label").GetComponent<UILabel>();
			UILabel script_label = _specialUnlockedCard.transform.Find("Script/Label").GetComponent<UILabel>();
			UISprite reward_sprite = _specialUnlockedCard.transform.Find("Reward/Sprite").GetComponent<UISprite>();
			UILabel label_quantity = _specialUnlockedCard.Find("Reward/Label_Quantity").GetComponent<UILabel>();
			UILabel label_quantity_shadow = label_quantity.transform.Find("Label_QuantityShadow").GetComponent<UILabel>();
			// This label is only looked up here; Update writes the countdown text into it through
			// SetActiveTime while this state is active.
			UILabel remainTimeLabel = _specialUnlockedCard.Find("Remain/Label_Time").GetComponent<UILabel>();
			
			day_label.text = (day + 1).ToString ();
			// Builds the localization key from the one-based day padded to two digits. For
			// example, day 4 gives "DAILY_QUEST_05".
			LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_QUEST_" + string.Format("{0:00}", (day + 1)), ref script_label);
			reward_sprite.spriteName = Constants._isDailyQuestRewardGold[day] ? "icon_goods_coin_2xlarge" : "icon_goods_cash_large";
			reward_sprite.MakePixelPerfect();
			label_quantity.text = Constants._dailyQuestReward[day].ToString();
			label_quantity_shadow.text = Constants._dailyQuestReward[day].ToString();
			
			if (_day == 29)
			{	
				reward_sprite.spriteName = "img_bike_locked_7";
				reward_sprite.MakePixelPerfect();
				reward_sprite.transform.localScale = Vector3.one * 1.5f;
				
				label_quantity.text = string.Empty;
				label_quantity_shadow.text = string.Empty;
			}
		}
		else
		{
			_normalCard.gameObject.SetActive(true);
			_specialCard.gameObject.SetActive(false);

			_normalLockedCard.gameObject.SetActive(false);
			_normalUnlockedCard.gameObject.SetActive(true);
			_normalTodayCard.gameObject.SetActive(false);
			_normalDoneCard.gameObject.SetActive(false);

			UILabel day_label = _normalUnlockedCard.transform.Find("Day/Label").GetComponent<UILabel>();
			UILabel dailyQuestLabel = _normalUnlockedCard.transform.Find("Label_DailyQuest").GetComponent<UILabel>();
			UILabel script_label = _normalUnlockedCard.transform.Find("Script/Label").GetComponent<UILabel>();
			UISprite reward_sprite = _normalUnlockedCard.transform.Find("Reward/Sprite").GetComponent<UISprite>();
			UILabel label_quantity = _normalUnlockedCard.Find("Reward/Label_Quantity").GetComponent<UILabel>();
			UILabel label_quantity_shadow = label_quantity.transform.Find("Label_QuantityShadow").GetComponent<UILabel>();
			UILabel remainTimeLabel = _normalUnlockedCard.Find("Remain/Label_Time").GetComponent<UILabel>();
			
			day_label.text = (day + 1).ToString ();
			dailyQuestLabel.transform.localPosition = new Vector3(day_label.transform.localPosition.x + day_label.printedSize.x + 4f, 160f, 0f);
			LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_QUEST_" + string.Format("{0:00}", (day + 1)), ref script_label);
			reward_sprite.spriteName = Constants._isDailyQuestRewardGold[day] ? "icon_goods_coin_2xlarge" : "icon_goods_cash_large";
			reward_sprite.MakePixelPerfect();
			label_quantity.text = Constants._dailyQuestReward[day].ToString();
			label_quantity_shadow.text = Constants._dailyQuestReward[day].ToString();
		}
	}

	/// <summary>
	/// Shows the today state with the quest text and reward. SetActiveTime also calls it when the
	/// countdown expires and the quest manager reports the quest as active.
	/// </summary>
	public void SetTodayCard(int day)
	{
		_day = day;

		if (_day == 9 || _day == 19 || _day == 29)
		{
			_normalCard.gameObject.SetActive(false);
			_specialCard.gameObject.SetActive(true);

			_specialLockedCard.gameObject.SetActive(false);
			_specialUnlockedCard.gameObject.SetActive(false);
			_specialTodayCard.gameObject.SetActive(true);
			_specialDoneCard.gameObject.SetActive(false);

			UILabel day_label = _specialTodayCard.transform.Find("Day/Label").GetComponent<UILabel>();
			UILabel script_label = _specialTodayCard.transform.Find("Script/Label").GetComponent<UILabel>();
			UISprite reward_sprite = _specialTodayCard.transform.Find("Reward/Sprite").GetComponent<UISprite>();
			UILabel label_quantity = _specialTodayCard.Find("Reward/Label_Quantity").GetComponent<UILabel>();
			UILabel label_quantity_shadow = label_quantity.transform.Find("Label_QuantityShadow").GetComponent<UILabel>();
			
			day_label.text = (day + 1).ToString ();
			LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_QUEST_" + string.Format("{0:00}", (day + 1)), ref script_label);
			reward_sprite.spriteName = Constants._isDailyQuestRewardGold[day] ? "icon_goods_coin_2xlarge" : "icon_goods_cash_large";
			reward_sprite.MakePixelPerfect();
			label_quantity.text = Constants._dailyQuestReward[day].ToString();
			label_quantity_shadow.text = Constants._dailyQuestReward[day].ToString();
			
			if (_day == 29)
			{	
				reward_sprite.spriteName = "img_bike_locked_7";
				reward_sprite.MakePixelPerfect();
				reward_sprite.transform.localScale = Vector3.one * 1.5f;
				
				label_quantity.text = string.Empty;
				label_quantity_shadow.text = string.Empty;
			}
		}
		else
		{
			_normalCard.gameObject.SetActive(true);
			_specialCard.gameObject.SetActive(false);

			_normalLockedCard.gameObject.SetActive(false);
			_normalUnlockedCard.gameObject.SetActive(false);
			_normalTodayCard.gameObject.SetActive(true);
			_normalDoneCard.gameObject.SetActive(false);

			UILabel day_label = _normalTodayCard.transform.Find("Day/Label").GetComponent<UILabel>();
			UILabel dailyQuestLabel = _normalTodayCard.transform.Find("Label_DailyQuest").GetComponent<UILabel>();
			UILabel script_label = _normalTodayCard.transform.Find("Script/Label").GetComponent<UILabel>();
			UISprite reward_sprite = _normalTodayCard.transform.Find("Reward/Sprite").GetComponent<UISprite>();
			UILabel label_quantity = _normalTodayCard.Find("Reward/Label_Quantity").GetComponent<UILabel>();
			UILabel label_quantity_shadow = label_quantity.transform.Find("Label_QuantityShadow").GetComponent<UILabel>();
			
			day_label.text = (day + 1).ToString ();
			dailyQuestLabel.transform.localPosition = new Vector3(day_label.transform.localPosition.x + day_label.printedSize.x + 4f, 160f, 0f);
			LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_QUEST_" + string.Format("{0:00}", (day + 1)), ref script_label);
			reward_sprite.spriteName = Constants._isDailyQuestRewardGold[day] ? "icon_goods_coin_2xlarge" : "icon_goods_cash_large";
			reward_sprite.MakePixelPerfect();
			label_quantity.text = Constants._dailyQuestReward[day].ToString();
			label_quantity_shadow.text = Constants._dailyQuestReward[day].ToString();
		}
	}

	/// <summary>
	/// Shows the done state. It fills the same fields as the today state, under the "4_Done"
	/// children.
	/// </summary>
	public void SetDoneCard(int day)
	{
		_day = day;

		if (_day == 9 || _day == 19 || _day == 29)
		{
			_normalCard.gameObject.SetActive(false);
			_specialCard.gameObject.SetActive(true);

			_specialLockedCard.gameObject.SetActive(false);
			_specialUnlockedCard.gameObject.SetActive(false);
			_specialTodayCard.gameObject.SetActive(false);
			_specialDoneCard.gameObject.SetActive(true);

			UILabel day_label = _specialDoneCard.transform.Find("Day/Label").GetComponent<UILabel>();
			UILabel script_label = _specialDoneCard.transform.Find("Script/Label").GetComponent<UILabel>();
			UISprite reward_sprite = _specialDoneCard.transform.Find("Reward/Sprite").GetComponent<UISprite>();
			UILabel label_quantity = _specialDoneCard.Find("Reward/Label_Quantity").GetComponent<UILabel>();
			UILabel label_quantity_shadow = label_quantity.transform.Find("Label_QuantityShadow").GetComponent<UILabel>();
			
			day_label.text = (day + 1).ToString ();
			LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_QUEST_" + string.Format("{0:00}", (day + 1)), ref script_label);
			reward_sprite.spriteName = Constants._isDailyQuestRewardGold[day] ? "icon_goods_coin_2xlarge" : "icon_goods_cash_large";
			reward_sprite.MakePixelPerfect();
			label_quantity.text = Constants._dailyQuestReward[day].ToString();
			label_quantity_shadow.text = Constants._dailyQuestReward[day].ToString();
			
			if (_day == 29)
			{	
				reward_sprite.spriteName = "img_bike_locked_7";
				reward_sprite.MakePixelPerfect();
				reward_sprite.transform.localScale = Vector3.one * 1.5f;
				
				label_quantity.text = string.Empty;
				label_quantity_shadow.text = string.Empty;
			}
		}
		else
		{
			_normalCard.gameObject.SetActive(true);
			_specialCard.gameObject.SetActive(false);

			_normalLockedCard.gameObject.SetActive(false);
			_normalUnlockedCard.gameObject.SetActive(false);
			_normalTodayCard.gameObject.SetActive(false);
			_normalDoneCard.gameObject.SetActive(true);

			UILabel day_label = _normalDoneCard.transform.Find("Day/Label").GetComponent<UILabel>();
			UILabel dailyQuestLabel = _normalDoneCard.transform.Find("Label_DailyQuest").GetComponent<UILabel>();
			UILabel script_label = _normalDoneCard.transform.Find("Script/Label").GetComponent<UILabel>();
			UISprite reward_sprite = _normalDoneCard.transform.Find("Reward/Sprite").GetComponent<UISprite>();
			UILabel label_quantity = _normalDoneCard.Find("Reward/Label_Quantity").GetComponent<UILabel>();
			UILabel label_quantity_shadow = label_quantity.transform.Find("Label_QuantityShadow").GetComponent<UILabel>();
			
			day_label.text = (day + 1).ToString ();
			dailyQuestLabel.transform.localPosition = new Vector3(day_label.transform.localPosition.x + day_label.printedSize.x + 4f, 160f, 0f);
			LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_QUEST_" + string.Format("{0:00}", (day + 1)), ref script_label);
			reward_sprite.spriteName = Constants._isDailyQuestRewardGold[day] ? "icon_goods_coin_2xlarge" : "icon_goods_cash_large";
			reward_sprite.MakePixelPerfect();
			label_quantity.text = Constants._dailyQuestReward[day].ToString();
			label_quantity_shadow.text = Constants._dailyQuestReward[day].ToString();
		}
	}

	#region Clear Layout

	/// <summary>
	/// Prepares the today state for the clear animation. It shows the effect group, hides the
	/// Button child and readies the check mark at zero scale. Call it before SetClearCardEffect so
	/// that _day and the check sprite match the card being cleared.
	/// </summary>
	public void SetClearActionCard(int day)
	{
		// Activates the effect group first. Its sprites and particle are what SetClearCardEffect
		// animates afterwards.
		_cardEffectObj.SetActive(true);

		_day = day;

		if (_day == 9 || _day == 19 || _day == 29)
		{
			_normalCard.gameObject.SetActive(false);
			_specialCard.gameObject.SetActive(true);

			_specialLockedCard.gameObject.SetActive(false);
			_specialUnlockedCard.gameObject.SetActive(false);
			_specialTodayCard.gameObject.SetActive(true);
			_specialDoneCard.gameObject.SetActive(false);

			UILabel day_label = _specialTodayCard.transform.Find("Day/Label").GetComponent<UILabel>();
			UILabel script_label = _specialTodayCard.transform.Find("Script/Label").GetComponent<UILabel>();
			UISprite reward_sprite = _specialTodayCard.transform.Find("Reward/Sprite").GetComponent<UISprite>();
			UILabel label_quantity = _specialTodayCard.Find("Reward/Label_Quantity").GetComponent<UILabel>();
			UILabel label_quantity_shadow = label_quantity.transform.Find("Label_QuantityShadow").GetComponent<UILabel>();
			// The action button is hidden so that the cleared card can no longer be pressed during
			// the animation.
			GameObject button_object = _specialTodayCard.Find("Button").gameObject;
			button_object.SetActive(false);

			// The check mark is enabled but scaled to zero. Step 2 of SetClearCardEffect grows it
			// to full size.
			UISprite check_sprite = _specialTodayCard.Find("CheckSprite").GetComponent<UISprite>();
			check_sprite.enabled = true;
			check_sprite.transform.localScale = Vector3.zero;
			
			day_label.text = (day +1).ToString ();
			LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_QUEST_" + string.Format("{0:00}", (day + 1)), ref script_label);
			reward_sprite.spriteName = Constants._isDailyQuestRewardGold[day] ? "icon_goods_coin_2xlarge" : "icon_goods_cash_large";
			reward_sprite.MakePixelPerfect();
			label_quantity.text = Constants._dailyQuestReward[day].ToString();
			label_quantity_shadow.text = Constants._dailyQuestReward[day].ToString();
			
			if (_day == 29)
			{	
				reward_sprite.spriteName = "img_bike_locked_7";
				reward_sprite.MakePixelPerfect();
				reward_sprite.transform.localScale = Vector3.one * 1.5f;
				
				label_quantity.text = string.Empty;
				label_quantity_shadow.text = string.Empty;
			}
		}
		else
		{
			_normalCard.gameObject.SetActive(true);
			_specialCard.gameObject.SetActive(false);

			_normalLockedCard.gameObject.SetActive(false);
			_normalUnlockedCard.gameObject.SetActive(false);
			_normalTodayCard.gameObject.SetActive(true);
			_normalDoneCard.gameObject.SetActive(false);

			UILabel day_label = _normalTodayCard.transform.Find("Day/Label").GetComponent<UILabel>();
			UILabel dailyQuestLabel = _normalTodayCard.transform.Find("Label_DailyQuest").GetComponent<UILabel>();
			UILabel script_label = _normalTodayCard.transform.Find("Script/Label").GetComponent<UILabel>();
			UISprite reward_sprite = _normalTodayCard.transform.Find("Reward/Sprite").GetComponent<UISprite>();
			UILabel label_quantity = _normalTodayCard.Find("Reward/Label_Quantity").GetComponent<UILabel>();
			UILabel label_quantity_shadow = label_quantity.transform.Find("Label_QuantityShadow").GetComponent<UILabel>();
			GameObject button_object = _normalTodayCard.Find("Button").gameObject;
			button_object.SetActive(false);
			
			UISprite check_sprite = _normalTodayCard.Find("CheckSprite").GetComponent<UISprite>();
			check_sprite.enabled = true;
			check_sprite.transform.localScale = Vector3.zero;
			
			day_label.text = (day +1).ToString ();
			// Same caption placement as the other Normal states, except that this layout uses y
			// 173 instead of 160.
			dailyQuestLabel.transform.localPosition = new Vector3(day_label.transform.localPosition.x + day_label.printedSize.x + 4f, 173f, 0f);
			LocalizationManager.GetSharedInstance().SetLabelLocalization("DAILY_QUEST_" + string.Format("{0:00}", (day + 1)), ref script_label);
			reward_sprite.spriteName = Constants._isDailyQuestRewardGold[day] ? "icon_goods_coin_2xlarge" : "icon_goods_cash_large";
			reward_sprite.MakePixelPerfect();
			label_quantity.text = Constants._dailyQuestReward[day].ToString();
			label_quantity_shadow.text = Constants._dailyQuestReward[day].ToString();
		}
	}
	
	/// <summary>
	/// Fades the outline, halo and halo ring in to full alpha over 0.3 seconds. This matches step 0
	/// of SetClearCardEffect without the particle burst.
	/// </summary>
	public void SetSpecialCardEffect()
	{
		TweenAlpha.Begin(_cardOutlineSprite.gameObject, 0.3f, 1f);
		TweenAlpha.Begin(_haloSprite.gameObject, 0.3f, 1f);
		TweenAlpha.Begin(_haloCircleSprite.gameObject, 0.3f, 1f);
	}
	
	/// <summary>
	/// Runs one step of the clear animation, chosen by the level number from 0 to 4; any other
	/// value does nothing. The steps build up, in order, the particles and glow, the volume-light
	/// flash, the check mark pop, a bright flash, and a final fade-out.
	/// </summary>
	public void SetClearCardEffect(int level)
	{
		switch (level)
		{
			// Step 0 plays the particle burst and fades the outline and both halo sprites in over
			// 0.3 seconds. Once the halos are visible, Update starts rotating and pulsing them.
			case 0:
				_cardParticle.Play();
				
				TweenAlpha.Begin(_cardOutlineSprite.gameObject, 0.3f, 1f);
				TweenAlpha.Begin(_haloSprite.gameObject, 0.3f, 1f);
				TweenAlpha.Begin(_haloCircleSprite.gameObject, 0.3f, 1f);
				break;
			// Step 1 plays the six-frame volume-light flipbook in a coroutine.
			case 1:
				_volumeLightSprite.enabled = true;
				StartCoroutine(VolumeLightEffect());
				break;
			// Step 2 pops the check mark from zero to full scale with an overshooting ease. It
			// uses _day to pick between the Event and Normal today state.
			case 2:
				if (_day == 9 || _day == 19 || _day == 29)
				{
					UISprite checkSprite = _specialTodayCard.Find("CheckSprite").GetComponent<UISprite>();
					TweenManager.GetSharedInstance().ScaleEase(checkSprite.gameObject, TweenManager.EaseType.EaseOutBack, Vector3.one, 0.3f, false, null);
				}
				else
				{
					UISprite checkSprite = _normalTodayCard.Find("CheckSprite").GetComponent<UISprite>();
					TweenManager.GetSharedInstance().ScaleEase(checkSprite.gameObject, TweenManager.EaseType.EaseOutBack, Vector3.one, 0.3f, false, null);
				}
				break;
			// Step 3 flashes both card light sprites to full alpha in 0.1 seconds.
			case 3:
				TweenAlpha.Begin(_cardLightEffectSprite0.gameObject, 0.1f, 1f);
				TweenAlpha.Begin(_cardLightEffectSprite1.gameObject, 0.1f, 1f);
				break;
			// Step 4 fades every glow sprite to zero over 0.5 seconds and deactivates the particle
			// object.
			case 4:
				TweenAlpha.Begin(_cardLightEffectSprite0.gameObject, 0.5f, 0f);
				TweenAlpha.Begin(_cardLightEffectSprite1.gameObject, 0.5f, 0f);
				
				TweenAlpha.Begin(_cardOutlineSprite.gameObject, 0.5f, 0f);
				TweenAlpha.Begin(_haloSprite.gameObject, 0.5f, 0f);
				TweenAlpha.Begin(_haloCircleSprite.gameObject, 0.5f, 0f);
				
				_cardParticle.gameObject.SetActive(false);
				break;
		}
	}
	
	/// <summary>
	/// Steps the volume-light sprite through frames fx_cardvolumelight_0 to _5, with count running
	/// 0 to 5 inclusive. Each frame waits 0.03 seconds, for about 0.18 seconds in total, and the
	/// sprite is hidden afterwards.
	/// </summary>
	private IEnumerator VolumeLightEffect()
	{
		_volumeLightSprite.enabled = true;
		
		int count = 0;
		
		while (count <= 5)
		{
			_volumeLightSprite.spriteName = "fx_cardvolumelight_" + count;
			yield return new WaitForSeconds(0.03f);
			
			count++;
		}
		
		_volumeLightSprite.enabled = false;
	}
	#endregion

	/// <summary>
	/// Writes the time left until the card becomes active, or handles expiry. The stored activation
	/// time is compared in seconds counted from DateTime's tick origin in local time, so it must
	/// use that same scale.
	/// </summary>
	private void SetActiveTime(UILabel remainTimeLabel, int day)
	{
		double value = 0;
		double absoluteTime = 0;

		// If the stored string does not parse, value stays 0. The remaining time is then negative,
		// and the expiry branch runs.
		double.TryParse(GameDataManager.GetDailyQuestActiveTime(), out value);
		// Converts the current local time to total seconds since DateTime's origin, the scale in
		// which the stored value is compared.
		TimeSpan nowSpan = TimeSpan.FromTicks(DateTime.Now.Ticks);
		absoluteTime = nowSpan.TotalSeconds;
		double remainTime = value - absoluteTime;

		if (remainTime < 0) // 카드 만기가 되면 다음 날짜로 업데이트해 준다.
		{
			// Asks the quest manager to re-evaluate. If it then reports the quest as active, the
			// card switches to today, which hides the unlocked state and stops the countdown in
			// Update. Otherwise nothing changes and the check repeats at the next refresh.
			DailyQuestManager.GetSharedInstance().CheckIsActive();

			if (DailyQuestManager.GetSharedInstance().GetIsDailyQuestActive())
			{
				SetTodayCard(day);
			}
		}
		else
		{
			// The cast binds before the division, so the whole seconds are split. For example,
			// 3725.4 seconds gives 1 hour, (3725 − 3600) / 60 = 2 minutes, and 3725 % 60 = 5
			// seconds.
			int hours = (int)remainTime / (60 * 60);
			int minutes = ((int)remainTime - (hours * 3600)) / 60;
			int seconds = (int)remainTime % 60;

			// Formats the time as HH:MM:SS with two-digit padding, so the example shows
			// "01:02:05". Hours above 99 simply print more digits.
			remainTimeLabel.text = string.Format("{0:D2}", hours) + ":" + string.Format("{0:D2}", minutes) + ":" + string.Format("{0:D2}", seconds);
		}
	}

	/// <summary>
	/// Refreshes the countdown on whichever unlocked state is visible, and keeps the halo effects
	/// animating every frame.
	/// </summary>
	void Update()
	{
		if (_normalUnlockedCard.gameObject.activeInHierarchy)
		{
			// Both layouts share one refresh timer. Because only one root is active at a time,
			// only one of the two blocks counts it down.
			_refreshTime -= Time.deltaTime;
			
			if (_refreshTime < 0)
			{
				UILabel remainTimeLabel = _normalUnlockedCard.Find("Remain/Label_Time").GetComponent<UILabel>();
				SetActiveTime(remainTimeLabel, _day);
				
				// The next refresh comes 0.2 seconds later, so the label updates about five times
				// per second rather than every frame.
				_refreshTime = 0.2f;
			}
		}
		
		if (_specialUnlockedCard.gameObject.activeInHierarchy)
		{
			_refreshTime -= Time.deltaTime;
			
			if (_refreshTime < 0)
			{
				UILabel remainTimeLabel = _specialUnlockedCard.Find("Remain/Label_Time").GetComponent<UILabel>();
				SetActiveTime(remainTimeLabel, _day);
				
				_refreshTime = 0.2f;
			}
		}
		
		// The ring turns at 15 degrees per second about z whenever it is at all visible.
		if (_haloCircleSprite.alpha > 0)
		{
			_haloCircleSprite.transform.Rotate(0f, 0f, 15 * Time.deltaTime);
		}
		
		if (_haloSprite.alpha > 0)
		{
			// Pulses the halo alpha between 0.4 and 1.0 with a sine advancing 3 radians per
			// second, which gives a period of about 2.1 seconds. Because this overwrites the alpha
			// each frame, the halo stays visible once it has started.
			_haloSprite.alpha = 0.7f + Mathf.Sin(_effectTime) * 0.3f;
			_effectTime += Time.deltaTime * 3f;
		}
	}
}
