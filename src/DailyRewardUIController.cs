/*
 * Shows the daily login reward. SetOnDailyRewardUI saves today's gold or cash straight away,
 * advances the saved day, then plays a staged animation of the five-day chain. The coin and cash
 * labels are read in Awake, before the grant, and coroutines count them up to the new totals, so
 * the labels lag the saved values until the animation ends. Closing, by the OK button or the back
 * key, calls the optional callback the caller passed.
 */
using UnityEngine;
using System.Collections;

public class DailyRewardUIController : MonoBehaviour {

	private static DailyRewardUIController _sharedInstance;

	private UILabel 			_coinLabel;
	private UILabel 			_bucksLabel;
	private UIButton 			_okButton;

	private UISprite			_dailyProgressBarSprite;

	private float				_progressDuration;

	private int					_currentDay;

	private int 				_coin;
	private int 				_bucks;

	private EventHandler 		_closeUIEventHandler;
	private GameObject			_coinCashUIAnchor;


	/// <summary>
	/// Loads the prefab on the first call. Awake also stores the instance, so a copy already
	/// present is picked up too.
	/// </summary>
	public static DailyRewardUIController GetSharedInstance () {
		if(_sharedInstance == null){
			GameObject obj 		= (GameObject) Instantiate(Resources.Load("Prefab/UI/DailyRewardUIAnchor"));
			_sharedInstance 	= obj.AddComponent<DailyRewardUIController>();
		}
		return _sharedInstance;
	}
	
	void Awake() {
		_sharedInstance 					= this.GetComponent<DailyRewardUIController>();

		_coinCashUIAnchor					= transform.Find("UIAnchor/COIN_CASH").gameObject;
		LandScapeUIUtility.Set_IMAX_UIAlignment(_coinCashUIAnchor, LandScapeUIUtility.AlignmentType.Alignment_Top);
		_coinLabel							= _coinCashUIAnchor.transform.Find("CoinButton/Label").GetComponent<UILabel>();
		_bucksLabel							= _coinCashUIAnchor.transform.Find("BucksButton/Label").GetComponent<UILabel>();

		// These are the balances before today's grant. AddCoin and AddBucks count them up for
		// display only.
		_coin 								= GameDataManager.GetGold();
		_bucks 								= GameDataManager.GetCash();

		_coinLabel.text						= Util.NumberToRestNumber(_coin);
		_bucksLabel.text					= Util.NumberToRestNumber(_bucks);

		_dailyProgressBarSprite				= transform.Find("UIAnchor/DailyProgressBarSprite").GetComponent<UISprite>();
		_okButton							= transform.Find("UIAnchor/Button_OK").GetComponent<UIButton>();
		UIEventListener.Get(_okButton.gameObject).onClick 	+= ProcessOkButton;
	}

	public void SetOnDailyRewardUI(EventHandler closeEvent = null) {
		transform.localPosition 			= Vector3.zero;
		_closeUIEventHandler				= closeEvent;
		
		// The saved day is used as a 1-based index into the reward tables, so it must be 1 to 5. A
		// true entry in _dailyRewardType means gold, and false means cash.
		_currentDay 						= GameDataManager.GetDailyBonusTime();
		if(Constants._dailyRewardType[_currentDay - 1])
			GameDataManager.SetGold(GameDataManager.GetGold() + Constants._dailyRewardAmout[_currentDay - 1]);
		else 
			GameDataManager.SetCash(GameDataManager.GetCash() + Constants._dailyRewardAmout[_currentDay - 1]);

		// Wraps after day 5, so day 5 is followed by day 1.
		GameDataManager.SetDailyBonusTime( (_currentDay+1) > 5? 1 : (_currentDay+1));

		PlugInManager.GetInstance().FlurryLogEventSend("DailyRewards", "Day"+_currentDay, "DailyRewards");

		BackButtonEventManager.GetSharedInstance().AddEventHandler(CloseUI);

		StartCoroutine(OnDailyRewardUI());
	}

	void CloseUI(object obj) {
		AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");

		if(_closeUIEventHandler != null)
			_closeUIEventHandler(null);

		transform.localPosition 		= new Vector3(5000f, 0f, 0f);
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Reveals the panel after 0.5 s, highlights today's entry, starts the reward sequence, and
	/// marks every earlier day as collected.
	/// </summary>
	IEnumerator OnDailyRewardUI() {


		yield return new WaitForSeconds(0.5f);
		transform.Find("Background").localScale 	= Vector3.one;
		transform.Find("UIAnchor").gameObject.SetActive(true);


		Transform dayUIAnchor					= transform.Find("UIAnchor/Day" + _currentDay);
		UILabel dayLabel						= dayUIAnchor.Find("Label_Day").GetComponent<UILabel>();
		LocalizationManager.GetSharedInstance().SetLabelLocalization("TODAY", ref dayLabel);
		dayLabel.fontSize						= 21;
		dayLabel.color							= new Color(1f, 0.7058824f, 0f);

		UILabel rewardAmount					= dayUIAnchor.Find("Label_Reward").GetComponent<UILabel>();
		rewardAmount.color						= new Color(1f, 0.7058824f, 0f);

		UISprite dayCircleSprite				= dayUIAnchor.Find("Chain/Sprite_circle").GetComponent<UISprite>();

		StartCoroutine(DailyRewardActionCoroutine(dayCircleSprite, _currentDay));

		for(int i=0; i<_currentDay-1; i++) {
			dayUIAnchor 							= transform.Find("UIAnchor/Day" + (i+1));
			dayCircleSprite							= dayUIAnchor.Find("Chain/Sprite_circle").GetComponent<UISprite>();
			dayCircleSprite.spriteName				= "img_daily_reward_full";

			// Only the day just before today gets the separate progress bar, laid over its link at
			// zero fill for DailyRewardActionCoroutine to fill. Other earlier links get the full
			// line sprite at once. On day 1 this loop runs zero times.
			if(i == (_currentDay - 2)) {
				UISprite dayProgressSprite			= dayUIAnchor.Find("Chain/Sprite_bar").GetComponent<UISprite>();
				_dailyProgressBarSprite.enabled 	= true;
				_dailyProgressBarSprite.fillAmount 	= 0f;
				_dailyProgressBarSprite.transform.position 	= dayProgressSprite.transform.position;

			}
			else {
				UISprite dayProgressSprite			= dayUIAnchor.Find("Chain/Sprite_bar").GetComponent<UISprite>();
				dayProgressSprite.spriteName		= "img_daily_reward_line_1"; 
			}
		}
	}

	private void ProcessOkButton(GameObject uiObj) {
		// Unregisters the back-key handler before closing, because the OK button closes through
		// the same CloseUI.
		BackButtonEventManager.GetSharedInstance().RemoveEventHandler(CloseUI);
		CloseUI(null);
	}

	/// <summary>
	/// After 1 s, fills the link from yesterday over about 1 s with ease-out and moves the particle
	/// along 120 units of the bar (fill 0.5 puts it at x = 60). Day 1 has no link and skips this.
	/// It then marks today's circle, starts the fly-in effect and the counter, and 2 s later slides
	/// the OK button to y = -216.
	/// </summary>
	IEnumerator DailyRewardActionCoroutine(UISprite circleSprite, int currDay) {
		yield return new WaitForSeconds(1f);

		if(currDay > 1) {
			ParticleSystem progressParticle 		= _dailyProgressBarSprite.transform.Find("Particle").particleSystem;
			progressParticle.gameObject.SetActive(true);
			progressParticle.Play();

			while(_progressDuration < 1f){
				_dailyProgressBarSprite.fillAmount 		= TweenManager.easeOutQuad(0f, 1f, _progressDuration/1f);
				progressParticle.transform.localPosition 	= new Vector3(120f * _dailyProgressBarSprite.fillAmount, 0f, 0f);
				_progressDuration 						+= Time.deltaTime;
				yield return null;
			}
		}
		_dailyProgressBarSprite.transform.Find("Particle").particleSystem.Stop();
		circleSprite.spriteName					= "img_daily_reward_full";

		if(Constants._dailyRewardType[currDay-1]) {
			AudioManager.GetSharedInstance().PlayAudioSource("Get BagOfGold");
			PlayGetCoinRewardEffect(circleSprite.transform.position, currDay);
			StartCoroutine(AddCoinCoroutine());
		}

		else {
			AudioManager.GetSharedInstance().PlayAudioSource("Get Cash");
			PlayGetBucksRewardEffect(circleSprite.transform.position, currDay);
			StartCoroutine(AddCashCoroutine());
		}

		yield return new WaitForSeconds(2f);

		TweenManager.GetSharedInstance().PositionEase(_okButton.gameObject, TweenManager.EaseType.EaseOutBack, new Vector3(0, -216f, 0), 0.5f, true);
	}

	IEnumerator AddCoinCoroutine() {
		yield return new WaitForSeconds(1f);
		// Counts the label up in 50 steps 0.03 s apart, about 1.5 s in all; a 500 gold reward adds
		// 10 per step. Because of integer division, the label ends at the old value plus 50 times
		// the quotient.
		int amount 								= Constants._dailyRewardAmout[_currentDay-1]/50;
		for(int i=0; i<50; i++){
			AddCoin(amount);
			yield return new WaitForSeconds(0.03f);
		}
	}

	IEnumerator AddCashCoroutine() {
		yield return new WaitForSeconds(1f);
		// Cash rises by one per step, so a 3 cash reward takes three steps.
		for(int i=0; i<Constants._dailyRewardAmout[_currentDay-1]; i++){
			AddBucks(1);
			yield return new WaitForSeconds(0.03f);
		}
	}

	private void PlayGetCoinRewardEffect(Vector3 startPos, int currDay) {
		GameObject effectObject 			= (GameObject)Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect"));
		effectObject.transform.parent 		= this.transform;
		// Placed one unit further along negative z than the day circle it starts from.
		effectObject.transform.position 	= startPos + new Vector3(0f, 0f, -1);
		effectObject.transform.localScale 	= Vector3.one;

		// Passes a tenth of the reward (50 for 500) together with the count 10, and aims the
		// effect at the coin label.
		int amount							= Constants._dailyRewardAmout[currDay-1]/10;

		effectObject.GetComponent<GetCoinSackEffectController>().CreateCoin(10, amount, _coinLabel.transform.position + new Vector3(0, -.01f, 0), true, false, true);
	}

	private void PlayGetBucksRewardEffect(Vector3 startPos, int currDay) {
		GameObject effectObject 			= (GameObject)Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect"));
		effectObject.transform.parent 		= this.transform;
		effectObject.transform.position 	= startPos + new Vector3(0f, 0f, -1);
		effectObject.transform.localScale 	= Vector3.one;

		int amount 							= Constants._dailyRewardAmout[currDay-1];

		effectObject.GetComponent<GetCoinSackEffectController>().CreateBucks(amount, 1, _bucksLabel.transform.position + new Vector3(0, -.01f, 0), false, true);
	}

	public void AddCoin(int amount) {
		_coin 				+= amount;
		_coinLabel.text 	= Util.NumberToRestNumber(_coin);
	}

	public void AddBucks(int amount) {
		_bucks 				+= amount;
		_bucksLabel.text 	= Util.NumberToRestNumber(_bucks);
	}
}
