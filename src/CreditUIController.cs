/*
 * Shows the credits panel, auto-scrolls it after a one-second pause up to a height limit, and
 * gives out a one-time gold bonus from a button inside the scroll view. SetOnOffCreditUI opens the
 * panel. It picks the limit from whether the bonus was already taken and from the screen's manual
 * height, and registers CloseUI with the back-button manager. Update then drives the scroll and
 * clamps the spring panel's target to the same limit. ProcessEggButton adds the gold, records the
 * bonus in GameDataManager, and spawns a coin effect plus a rising label that fades out and is
 * destroyed on a timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreditUIController : MonoBehaviour
{
    private static CreditUIController _sharedInstance;
    private UIButton _closeButton;
    private bool _isOn;
    private UIScrollView _scrollView;
    private float _delay;
    /// <summary>
    /// Highest local y the scroll view may reach, both by auto-scroll and by the spring panel.
    /// SetOnOffCreditUI replaces this starting value each time the panel opens.
    /// </summary>
    private float _scrollPosition = 1172f;

    private SpringPanel _springPanel;

    private UIButton _eggButton;
    private UISprite _eggEffectSprite;
    private UISprite _eggAmandaSprite;

    private bool _isBottom;

    private GameObject _autoScrollEndPoint;

    public static CreditUIController GetSharedInstance()
    {
        return _sharedInstance;
    }
    void Awake()
    {
        _sharedInstance = GetComponent<CreditUIController>();
        _closeButton = transform.Find("CloseButtonPanel/Button_Close").GetComponent<UIButton>();
        LandScapeUIUtility.Set_IMAX_UIAlignment(_closeButton.transform.parent.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Top);
        _scrollView = transform.Find("Scroll View").GetComponent<UIScrollView>();
        _scrollView.GetComponent<UIPanel>().SetRect(0, 0, 1136f, LandScapeUIUtility._manualHeight);

        UIEventListener.Get(_closeButton.gameObject).onClick += ProcessCloseButton;

        _springPanel = _scrollView.GetComponent<SpringPanel>();

        _eggButton = transform.Find("Scroll View/BackgroundButton/Egg/CoinButton").GetComponent<UIButton>();
        UIEventListener.Get(_eggButton.gameObject).onClick += ProcessEggButton;

        _eggEffectSprite = transform.Find("Scroll View/BackgroundButton/Egg/Sprite_fx").GetComponent<UISprite>();
        _eggAmandaSprite = transform.Find("Scroll View/BackgroundButton/Egg/Sprite_amanda").GetComponent<UISprite>();

        _autoScrollEndPoint = transform.Find("Scroll View/BackgroundButton/EngCredit/AutoScrollEndPoint").gameObject;
        LandScapeUIUtility.Set_IMAX_UIAlignment(_autoScrollEndPoint, LandScapeUIUtility.AlignmentType.Alignment_Bottom);
    }

    void ProcessEggButton(GameObject uiObject)
    {
        GameDataManager.SetGold(GameDataManager.GetGold() + 1000);
        GameDataManager.SetIsEasterEggGet(true);
        // Disabling the button stops a second claim while the panel stays open. On later openings
        // the saved bonus flag hides the whole egg object instead.
        _eggButton.isEnabled = false;

        TweenAlpha.Begin(_eggEffectSprite.gameObject, 0.5f, 0f);
        TweenAlpha.Begin(_eggAmandaSprite.gameObject, 0.5f, 0f);

        GameObject coinEffect = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Effect/GetCoinsEffect"));
        coinEffect.transform.parent = _scrollView.transform;
        coinEffect.transform.position = _eggButton.transform.position + new Vector3(0.0f, 0.0f, -1.0f);
        coinEffect.transform.localScale = Vector3.one;
        coinEffect.GetComponent<GetCoinSackEffectController>().CreateGoldWithoutTween(20, 50, Vector3.zero, true, false, true);
        AudioManager.GetSharedInstance().PlayAudioSource("Get BagOfGold");

        GameObject goldObj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/Effect/GetCoinLabel"));
        goldObj.transform.parent = _scrollView.transform;
        goldObj.transform.localScale = Vector3.one;
        goldObj.transform.position = _eggButton.transform.position;
        // The label rises 200 units over 2 s and starts fading at 1.5 s for 0.5 s. It is destroyed
        // at 2.3 s, after the fade has ended.
        goldObj.GetComponent<UILabel>().text = "+" + 1000;
        goldObj.GetComponent<UILabel>().color = new Color(0.93333f, 0.831f, 0.008f, 1.0f);
        TweenManager.GetSharedInstance().PositionEase(goldObj, TweenManager.EaseType.EaseOutQuart, goldObj.transform.localPosition + new Vector3(0, 200.0f, 0), 2.0f, true, false, null, null);
        StartCoroutine(GoldLabelEffectFadeOut(goldObj));
        Destroy(goldObj, 2.3f);

        PlugInManager.GetInstance().FlurryLogEventSend("Main", "GetBonus", "Credits");
    }

    IEnumerator GoldLabelEffectFadeOut(GameObject uiObject)
    {
        yield return new WaitForSeconds(1.5f);
        TweenAlpha.Begin(uiObject, 0.5f, 0f);
    }

    void ProcessCloseButton(GameObject uiObject)
    {
        AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
        SetOnOffCreditUI(false);
    }

    public void SetOnOffCreditUI(bool isOn)
    {
        bool isEEGot = GameDataManager.GetIsEasterEggGet();
        if (isOn)
        {
            _isOn = true;
            gameObject.SetActive(true);
            transform.localPosition = Vector3.zero;

            if (isEEGot)
            {
                _eggButton.transform.parent.gameObject.SetActive(false);
                // Once the bonus is taken the egg area is hidden and a fixed limit is used.
                _scrollPosition = 1176f;
            }
            else
            {
                // Without the bonus, the limit shrinks as the manual height grows: at 640 it is
                // 1370, and at 740 it is 1370 - 100 * 0.52 = 1318.
                _scrollPosition = 1370f - (LandScapeUIUtility.GetManualHeight() - 640f) * 0.52f;
            }
            _scrollView.ResetPosition();

            // Resetting _delay makes Update wait one second before auto-scrolling starts.
            _delay = 0f;
            BackButtonEventManager.GetSharedInstance().AddEventHandler(CloseUI);
        }
        else
        {
            CloseUI(null);
            BackButtonEventManager.GetSharedInstance().RemoveEventHandler(CloseUI);
        }
    }

    void CloseUI(object obj)
    {
        transform.localPosition = new Vector3(5000, 0, 0);
        gameObject.SetActive(false);
    }
    // Update is called once per frame
    void Update()
    {
        if (_isOn)
        {
            if (_delay < 1f)
            {
                _delay += Time.deltaTime;
            }
            else
            {
                // 끝까지 내려가지 않았으면 계속 위로 올라다니도록.
                if (!_springPanel.enabled)
                {
                    // Auto-scroll runs only while the spring panel is idle, so it does not fight a
                    // spring started by a drag. It stops once local y reaches _scrollPosition.
                    if (_scrollView.transform.localPosition.y < _scrollPosition)
                    {
                        _scrollView.Scroll(-0.7f * Time.deltaTime);
                    }
                }                
            }
            _eggEffectSprite.transform.Rotate(0, 0, 30f * Time.deltaTime);
        }
        // While the spring is running, its target is pulled down to the limit, so a released drag
        // cannot settle beyond the point where auto-scroll stops.
        if (_springPanel.enabled)
        {
            if (_springPanel.target.y > _scrollPosition)
                _springPanel.target.y = _scrollPosition;
        }
    }
}
