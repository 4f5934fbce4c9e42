/*
 * Runs a four-slot item shop panel in which each slot buys a bundle of one gadget for gold or
 * cash. Awake caches the child widgets and wires the clicks, and Start fills the price labels and
 * hides the panel. SetOnOffItemShop shows or parks the panel; while the lobby tutorial is
 * unfinished it dims slots 1–3, locks the close button and registers back-button handlers. A buy
 * click checks the balance, adds the bundle, charges the price, then runs
 * CompleteActionDeactivate. That coroutine locks the buttons, plays the completion popup, advances
 * the tutorial or unlocks the buttons, and may start a daily quest result. _isItemDimmed is shared
 * by all of these so each slot is darkened and restored once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GadgetShopUIController : MonoBehaviour {
    /// <summary>
    /// Assigned in Awake, so it stays null until an instance has woken. If several instances wake,
    /// the last one assigned is returned.
    /// </summary>
    private static    GadgetShopUIController    _sharedInstance = null;
    
    private    UIButton    _closeButton = null;
    /// <summary>
    /// These arrays run in parallel, indexed by slot 0–3. The same index is used in the child names
    /// Item0–Item3 and BuyButton0–3, and in the Constants price, type and bundle arrays.
    /// </summary>
    private    GameObject[]    _gadgetAnchor = null;
    private    UIButton[]    _gadgetBuyButton = null;
    private    UILabel[]    _gadgetPriceLabel = null;

    private    GameObject    _completeActionObj = null;
    private    UISprite    _purchasedGadgetSprite = null;
    /// <summary>
    /// Holds the stock of the slot just bought, read before the bundle is added. The completion
    /// popup shows this value and then adds 3 to it for display.
    /// </summary>
    private    int    _gadgetCount = 0;
    
    private    GameObject    _gadgetBuyGuideEffect = null;
    private    GameObject    _gadgetUICloseEffect = null;
    private    UIButton    _skipButton = null;
    /// <summary>
    /// Marks the slots whose widget colours are currently multiplied by 0.2. Dimming skips slots
    /// already marked and restoring only touches marked slots, so a colour is never darkened twice
    /// or brightened without first being darkened.
    /// </summary>
    private    bool[]    _isItemDimmed = null;
    
    public static    GadgetShopUIController    GetSharedInstance() {
        return    _sharedInstance;
    }
    
    void    Awake() {
        _sharedInstance = GetComponent<GadgetShopUIController>();
        
        _closeButton = transform.Find("Button_Close").GetComponent<UIButton>();
        _gadgetAnchor = new    GameObject[4];
        _gadgetBuyButton = new    UIButton[4];
        _gadgetPriceLabel = new    UILabel[4];
        _isItemDimmed = new    bool[4];
        for (int i = 0; i < 4; i++) {
            // Transform.Find returns null for a missing path, so the hierarchy must contain
            // ITEM/Item0..3, each with a BuyButtonN that has a Label_Price child. Otherwise these
            // lines throw.
            _gadgetAnchor[i] = transform.Find("ITEM/Item" + i).gameObject;
            _gadgetBuyButton[i] = _gadgetAnchor[i].transform.Find("BuyButton" + i).GetComponent<UIButton>();
            _gadgetPriceLabel[i] = _gadgetBuyButton[i].transform.Find("Label_Price").GetComponent<UILabel>();
            // All four buttons share one handler, which recovers the slot index from the last
            // character of the button's name.
            UIEventListener.Get(_gadgetBuyButton[i].gameObject).onClick += ProcessGadgetButton;
        }
        UIEventListener.Get(_closeButton.gameObject).onClick += ProcessCloseButton;

        _completeActionObj = transform.Find("Purchas_Complete").gameObject;
        _purchasedGadgetSprite = _completeActionObj.transform.Find("Sprite_Item").GetComponent<UISprite>();

        _gadgetBuyGuideEffect = transform.Find("GadgetBuyGuideEffect").gameObject;
        _gadgetUICloseEffect = transform.Find("GadgetUICloseGuideEffect").gameObject;
        _skipButton = transform.Find("Button_Skip").GetComponent<UIButton>();
        LandScapeUIUtility.Set_IMAX_UIAlignment(_skipButton.gameObject, LandScapeUIUtility.AlignmentType.Alignment_Bottom);        
        UIEventListener.Get(_skipButton.gameObject).onClick += ProcessSkipButton;
    }
    
	void    Start() {
        for (int i = 0; i < 4; i++) {
            _gadgetPriceLabel[i].text = Util.NumberToRestNumber(Constants._gadgetPrice[i]);
        }
        // The panel hides itself once the prices are written, so it only appears after
        // SetOnOffItemShop(true).
        gameObject.SetActive(false);
	}
    
    /// <summary>
    /// Ends the forced tutorial step. The *5 reverses the 0.2 dimming applied elsewhere, on the
    /// slots that are dimmed, so each returns to its original colour.
    /// </summary>
    private    void    BackButtonSkipEvent(object obj) {
        ShopUIController.GetSharedInstance().SetLobbyTutorialClear();
        _closeButton.isEnabled = true;
        _gadgetBuyGuideEffect.SetActive(false);
        GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(true);
        for (int i = 0; i < 4; i++) {
            UIWidget[] widget = transform.Find("ITEM/Item" + i).GetComponentsInChildren<UIWidget>();
            if (_isItemDimmed[i]) {
                foreach (UIWidget w in widget) {
                    w.color = new Color(w.color.r * 5, w.color.g * 5, w.color.b * 5, w.color.a);
                }
            }
            _isItemDimmed[i] = false;
            _gadgetBuyButton[i].isEnabled = true;
        } 
        _gadgetUICloseEffect.gameObject.SetActive(false);
        _skipButton.gameObject.SetActive(false);
    }
    
    private    void    ProcessSkipButton(GameObject uiObject) {
        BackButtonSkipEvent(null);
        // The skip button runs the same teardown as the back-button path, then unregisters that
        // handler so a later back press does not run it again.
        BackButtonEventManager.GetSharedInstance().RemoveEventHandler(BackButtonSkipEvent);
    }
    
    private    void    ProcessGadgetButton(GameObject uiObject) {
        AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
        
        // This relies on a single trailing digit. For example, "BuyButton2" gives 2. A name ending
        // in a non-digit makes int.Parse throw.
        int gadgetIndex = int.Parse(uiObject.name.Substring(uiObject.name.Length - 1));
        switch (gadgetIndex) {
        case 0:        PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "PotionS", "ItemShop");        break;
        case 1:        PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "PotionL", "ItemShop");        break;
        case 2:        PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "RebirthWing", "ItemShop");    break;
        case 3:        PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "GoldBoost", "ItemShop");        break;                    
        }
        // A false entry in Constants._isGadgetPriceTypeCoin means the slot is priced in cash and
        // is checked against GetCash. A true entry means gold. Apart from that, the two branches
        // follow the same purchase steps.
        if (!Constants._isGadgetPriceTypeCoin[gadgetIndex]) {
            if (Constants._gadgetPrice[gadgetIndex] <= GameDataManager.GetCash()) {
                // The count is read before the bundle is added, so _gadgetCount holds the
                // pre-purchase stock that the popup displays first.
                _gadgetCount = GameDataManager.GetGadgetCount(gadgetIndex);
                GameDataManager.SetGadgetCount(gadgetIndex, _gadgetCount + Constants._gadgetBundleCount[gadgetIndex]);
                AudioManager.GetSharedInstance().PlayAudioSource("Get BagOfGold");
                ShopUIController.GetSharedInstance().AddCash(-Constants._gadgetPrice[gadgetIndex]);
                ShopUIController.GetSharedInstance().SetGadgetSlotUI();
                
                // The coroutine is started by name, so StopCoroutine(string) can find and end a
                // running sequence before a new one begins.
                StopCoroutine("CompleteActionDeactivate");
                StartCoroutine("CompleteActionDeactivate", gadgetIndex);
            } else {
                // If the player confirms the popup, SetOnInAppCashUI opens the in-app store on the
                // cash tab.
                PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("NO_CASH", "NO_CASH_INFO", SetOnInAppCashUI, null, null, null, false);
            }
        } else {
            if (Constants._gadgetPrice[gadgetIndex] <= GameDataManager.GetGold()) {
                _gadgetCount = GameDataManager.GetGadgetCount(gadgetIndex);
                GameDataManager.SetGadgetCount(gadgetIndex, _gadgetCount + Constants._gadgetBundleCount[gadgetIndex]);
                AudioManager.GetSharedInstance().PlayAudioSource("Get BagOfGold");
                ShopUIController.GetSharedInstance().AddGold(-Constants._gadgetPrice[gadgetIndex]);
                ShopUIController.GetSharedInstance().SetGadgetSlotUI();
                
                StopCoroutine("CompleteActionDeactivate");
                StartCoroutine("CompleteActionDeactivate", gadgetIndex);

                // Only the gold branch advances the tutorial. A gold purchase made while the
                // tutorial is unfinished records it as clear in GameDataManager and hides the buy
                // guide.
                if (!ShopUIController.GetSharedInstance().GetIsLobbyTutorialClear()) {
                    GameDataManager.SetIsLobbyTutorialClear(true);
                    _gadgetBuyGuideEffect.gameObject.SetActive(false);
                    PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "ItemTutorial2_TapPrice", "ItemTutorial");
                }
            } else {
                PopupWindowController.GetSharedInstance().SetOnSystemPopupWithLocalizationId("NO_GOLD", "NO_GOLD_INFO", SetOnInAppGoldUI, null, null, null, false);
            }
        }
    }
    
    /// <summary>
    /// The sequence takes about 2.4 s, made of waits of 0.2, 0.6, 0.2 and 1.4 s. A further 0.5 s
    /// follows when a daily quest is cleared. All buy and close buttons stay disabled until near
    /// the end.
    /// </summary>
    private    IEnumerator    CompleteActionDeactivate(object obj) {
        for (int i = 0; i < 4; i++) {
            _gadgetBuyButton[i].isEnabled = false;
            _closeButton.isEnabled = false;
        }

        int    index = (int)obj;
        // These balances are captured at the start and passed to StartClearAction as the baseline
        // for the quest result animation.
        int    startGold = GameDataManager.GetGold();
        int    startCash = GameDataManager.GetCash();
        
        // Only slot 0 and slot 2 advance a daily quest.
        if (index == 0) {
            DailyQuestManager.GetSharedInstance().ClearDailyQuest(DailyQuestManager.DailyQuestType.Daily_06_Purchase_PotionS);    
        } else if (index == 2) {
            DailyQuestManager.GetSharedInstance().ClearDailyQuest(DailyQuestManager.DailyQuestType.Daily_11_Purchase_RebirthWing);    
        }
        
        // The effect is parented under the bought slot's anchor, 20 units below its centre, and
        // destroyed after 2 s.
        GameObject    effectObj = (GameObject)Instantiate(Resources.Load("Prefab/Effect/Fx_Buy_Complete"));
        effectObj.transform.parent = _gadgetAnchor[index].transform;
        effectObj.transform.localPosition = new Vector3(0, -20, 0);
        effectObj.transform.localScale = Vector3.one;
        Destroy(effectObj, 2.0f);
        
        yield return new WaitForSeconds(0.2f);
        
        // Sprite names are 1-based, so slot 0 uses "img_instant_item_shop_1".
        _purchasedGadgetSprite.spriteName = "img_instant_item_shop_" + (index + 1);
        _purchasedGadgetSprite.MakePixelPerfect();
        _purchasedGadgetSprite.transform.localScale = new Vector3(0.53f, 0.53f, 1.0f);
        _completeActionObj.SetActive(true);
        _completeActionObj.animation.Stop();
        _completeActionObj.animation.Play("fx_Purchase_Complete");
        
        UILabel    quantityLabel = _completeActionObj.transform.Find("Label_Quantity").GetComponent<UILabel>();
        quantityLabel.text = _gadgetCount.ToString();
        
        yield return new WaitForSeconds(0.6f);
        
        // The quantity label pulses. It grows to 2× over 0.15 s, and after the 0.2 s wait that
        // growth is stopped and the label eases back to 1×, while the count is raised.
        TweenManager.GetSharedInstance().ScaleEase(quantityLabel.gameObject, TweenManager.EaseType.EaseOutQuad, new Vector3(2.0f, 2.0f, 2.0f), 0.15f, false, null);
        
        yield return new WaitForSeconds(0.2f);
        
        TweenManager.GetSharedInstance().ScaleEaseStop(quantityLabel.gameObject);
        TweenManager.GetSharedInstance().ScaleEase(quantityLabel.gameObject, TweenManager.EaseType.EaseInQuad, Vector3.one, 0.15f, false, null);
        
        // For example, with 4 in stock the popup first shows 4 and then 7.
        _gadgetCount += 3;
        quantityLabel.text = _gadgetCount.ToString();
        
        yield return new WaitForSeconds(1.4f);
        
        _completeActionObj.SetActive(false);
        
        // While the tutorial is unfinished, slot 0 is darkened as well (slots 1–3 were darkened on
        // open), so every slot is locked. The guide then moves to the close button. For example, a
        // white widget colour of 1 becomes 0.2, with alpha kept.
        if (!ShopUIController.GetSharedInstance().GetIsLobbyTutorialClear()) {
            _closeButton.isEnabled = true;
            UIWidget[] widget = transform.Find("ITEM/Item0").GetComponentsInChildren<UIWidget>();
            foreach (UIWidget w in widget) {
                w.color = new Color(w.color.r * 0.2f, w.color.g * 0.2f, w.color.b * 0.2f, w.color.a);
            }
            _isItemDimmed[0] = true;
            _gadgetBuyButton[0].isEnabled = false;
            _gadgetBuyGuideEffect.SetActive(false);
            _gadgetUICloseEffect.SetActive(true);
        } else {
            // Once the tutorial is clear, all buy buttons and the close button are unlocked again.
            for (int i = 0; i < 4; i++) {
                _gadgetBuyButton[i].isEnabled = true;
                _closeButton.isEnabled = true;
            }
        }

        // SetIsClear(false) consumes the flag, so the result action plays once per cleared quest.
        // The gold and cash panel is disabled until DailyQuestActionEndEvent turns it back on.
        if (DailyQuestManager.GetSharedInstance().GetIsClear()) {
            yield return new WaitForSeconds(0.5f);
            GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(false);
            DailyQuestUIController.GetSharedInstance().SetResultActionUI(ShopUIController.GetSharedInstance().transform);
            DailyQuestUIController.GetSharedInstance().StartClearAction(startGold, startCash, DailyQuestUIFadeOutEvent, DailyQuestActionEndEvent);
            DailyQuestManager.GetSharedInstance().SetIsClear(false);
        }
    }

    private    void    DailyQuestUIFadeOutEvent(object obj) {
        ShopUIController.GetSharedInstance().SetOnOffActionCamera(true);
        // The shop is moved out of view at x = 5000 while the action camera shows the quest
        // result. DailyQuestActionEndEvent returns it to the origin.
        transform.localPosition = new Vector3(5000, 0, 0);
    }

    private    void    DailyQuestActionEndEvent(object obj) {
        GoldAndCashUIPanelController.GetSharedInstance().SetIsEnabled(true);
        ShopUIController.GetSharedInstance().SetOnOffActionCamera(false);
        transform.localPosition = Vector3.zero;
    }
    
    private    void    SetOnInAppCashUI(object obj) {
        PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Money", "ItemShopPurchaseTry", "MoneyShopOpen");
        InAppPopupUIController.GetSharedInstance().SetOnUI(InAppPopupUIController.PurchaseRoute.ItemShopPurchaseTry, InAppPopupUIController.IAP_TabState.CashTab, null);
    }
    
    private    void    SetOnInAppGoldUI(object obj) {
        PlugInManager.GetInstance().FlurryLogEventSend("Purchase_Money", "ItemShopPurchaseTry", "MoneyShopOpen");
        InAppPopupUIController.GetSharedInstance().SetOnUI(InAppPopupUIController.PurchaseRoute.ItemShopPurchaseTry, InAppPopupUIController.IAP_TabState.GoldTab, null);
    }
    
    private    void    BackButtonCloseEvent(object obj) {
        AudioManager.GetSharedInstance().PlayAudioSource("ButtonSound");
        // Closing during the unfinished tutorial hands control back to the lobby tutorial.
        SetOnOffItemShop(false);
        if (!ShopUIController.GetSharedInstance().GetIsLobbyTutorialClear()) {
            PlugInManager.GetInstance().FlurryLogEventSend("Tutorial", "ItemTutorial3_PopupClose", "ItemTutorial");
            LobbyTutorialUIController.GetSharedInstance().SetOnOff(true);
        }
    }
    
    private    void    ProcessCloseButton(GameObject uiObject) {
        BackButtonCloseEvent(null);
        // The close button runs the same path as the back button, then unregisters that handler so
        // it only fires once per opening.
        BackButtonEventManager.GetSharedInstance().RemoveEventHandler(BackButtonCloseEvent);
    }
    
    public    void    SetOnOffItemShop(bool isOn) {
        // A hidden panel is parked at x = 4000 as well as deactivated. An open panel sits at the
        // origin.
        transform.localPosition = new Vector3(isOn ? 0 : 4000, 0, 0);
        gameObject.SetActive(isOn);
        if (isOn) {
            PlugInManager.GetInstance().FlurryLogEventSend("Lobby", "ItemShop", "Lobby_UI");
            if (!ShopUIController.GetSharedInstance().GetIsLobbyTutorialClear()) {
                // In tutorial mode the background is darkened to 0.2, the close button is locked
                // and the skip button is shown. Slots 1–3 are dimmed once and disabled, which
                // leaves slot 0 as the only purchase.
                transform.Find("Sprite_bg").GetComponent<UISprite>().color = new Color(0.2f, 0.2f, 0.2f, 1.0f);
                _closeButton.isEnabled = false;
                _gadgetBuyGuideEffect.SetActive(true);
                _skipButton.gameObject.SetActive(true);
                _gadgetUICloseEffect.gameObject.SetActive(false);
                for (int i = 1; i < 4; i++) {
                    UIWidget[] widget = transform.Find("ITEM/Item" + i).GetComponentsInChildren<UIWidget>();
                    if (!_isItemDimmed[i]) {
                        foreach (UIWidget w in widget) {
                            w.color = new Color(w.color.r * 0.2f, w.color.g * 0.2f, w.color.b * 0.2f, w.color.a);
                        }
                    }
                    _isItemDimmed[i] = true;
                    _gadgetBuyButton[i].isEnabled = false;
                }   
                // Both handlers are registered, so a back press can close or skip. Each button
                // press removes only its own handler.
                BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonCloseEvent);
                BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonSkipEvent);
            } else {
                transform.Find("Sprite_bg").GetComponent<UISprite>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                _closeButton.isEnabled = true;
                _gadgetBuyGuideEffect.SetActive(false);
                _skipButton.gameObject.SetActive(false);
                _gadgetUICloseEffect.gameObject.SetActive(false);
                // The *5 pass undoes the tutorial's dimming on the slots that are still dimmed.
                for (int i = 0; i < 4; i++) {
                    UIWidget[] widget = transform.Find("ITEM/Item" + i).GetComponentsInChildren<UIWidget>();
                    if (_isItemDimmed[i]) {
                        foreach (UIWidget w in widget) {
                            w.color = new Color(w.color.r * 5.0f, w.color.g * 5.0f, w.color.b * 5.0f, w.color.a);
                        }
                    }
                    _isItemDimmed[i] = false;
                    _gadgetBuyButton[i].isEnabled = true;
                }   
                // Outside the tutorial, only the close handler is registered on each opening.
                BackButtonEventManager.GetSharedInstance().AddEventHandler(BackButtonCloseEvent);
            }
        }
    }
}
