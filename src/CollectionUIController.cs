/*
 * Drives the in-game collection panel for the current stage theme. SetCollectionSlot empties the
 * five slots, fills two to five of them with item models chosen by theme, and lays out the
 * background, slots and reward icon to fit. PlayGetCollectionAction then spawns a copy of a slot's
 * model at the pickup's screen position and pops it upward. CollectionItemTweenStart and
 * CollectionItemTweenCoroutine fly that copy into its slot, light the slot and, when the set is
 * complete, pay the reward and reset the panel. Several fly-ins can run at once, each tracked by
 * its own FlightState entry keyed by the flying object. The scalar fields act only as working
 * copies for the fly-in being stepped.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class CollectionUIController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so GetSharedInstance returns null until this component has awoken.
    /// </summary>
    private static CollectionUIController _sharedInstance;
    
    private UISprite _bgSprite;
    private UISprite[] _slotSprite;

    private UISprite _rewardSprite;
    private UILabel _rewardLabel;

    /// <summary>
    /// Item type per slot, using the same indices as _slotSprite; unused slots hold None.
    /// PlayGetCollectionAction searches it to find which slot a pickup belongs to.
    /// </summary>
    private CollectionItemController.CollectionItemType[] _collectionItemType = new CollectionItemController.CollectionItemType[5];
    /// <summary>
    /// Slot of the latest pickup; each fly-in keeps its own slot in _flightState and loads it here
    /// at every step.
    /// </summary>
    private int _getSlotIndex = 0;

    /// <summary>
    /// Working copy for the fly-in being stepped; loaded from its entry in _flightState at each
    /// step of CollectionItemTweenCoroutine.
    /// </summary>
    private float _tweenTime = 0;
    private Vector3 _startPos;
    private Vector3 _endPos;

    /// <summary>
    /// Per-fly-in record: slotIndex is set when the copy spawns, and the world-space start and end
    /// positions and the elapsed flight time are filled in by CollectionItemTweenStart.
    /// </summary>
    private class FlightState
    {
        public Vector3 startPos;
        public Vector3 endPos;
        public float tweenTime;
        public int slotIndex;
    }
    /// <summary>
    /// Keyed by the flying clone; an entry is added in PlayGetCollectionAction and removed when its
    /// flight ends. The Dictionary indexer throws if a coroutine looks up a clone with no entry.
    /// </summary>
    private Dictionary<GameObject, FlightState> _flightState = new Dictionary<GameObject, FlightState>();
    
    public static CollectionUIController GetSharedInstance()
    {
        return _sharedInstance;
    }
    
    /// <summary>
    /// Caches the panel's sprites by child name. Each Find must succeed, so the hierarchy needs
    /// CollectionBackgroundSprite with SlotSprite0 to SlotSprite4, RewardSprite and
    /// RewardAmoutLabel under it.
    /// </summary>
    void Awake()
    {
        _sharedInstance = GetComponent<CollectionUIController>();
        
        _bgSprite = transform.Find( "CollectionBackgroundSprite" ).GetComponent< UISprite >();
        _slotSprite = new UISprite[5];
        for( int i = 0; i < _slotSprite.Length; i++ )
        {
            _slotSprite[i] = _bgSprite.transform.Find( "SlotSprite" + i ).GetComponent< UISprite >();
        }
        
        _rewardSprite = _bgSprite.transform.Find( "RewardSprite" ).GetComponent<UISprite>();
        _rewardLabel = _bgSprite.transform.Find( "RewardAmoutLabel" ).GetComponent<UILabel>();
    }

    /// <summary>
    /// Rebuilds the panel for a theme and must run after Awake and before any pickup, since
    /// PlayGetCollectionAction clones the models it creates.
    /// </summary>
    public void SetCollectionSlot( BackgroundManager.BackgroundTheme theme )
    {
        // Clears all five slots first, so themes with fewer items leave no stale type or model
        // behind in the higher slots.
        for( int i = 0; i < 5; i++ )
        {
            _collectionItemType[i] = CollectionItemController.CollectionItemType.None;
            
            Transform tmpTSlot = _slotSprite[i].transform.Find( "CollectionItemObject" );
            if( tmpTSlot != null )
            {
                Destroy( tmpTSlot.gameObject );
            }
        }

        // Stays 0 for a theme with no case, which disables every slot and shrinks the background
        // to its 90-unit base.
        int slotCount = 0;
        switch( theme )
        {
            case BackgroundManager.BackgroundTheme.WheatField:
                slotCount = 2;
                CreateCollectionObject( _slotSprite[0].transform, theme, CollectionItemController.CollectionItemType.Cow );
                _collectionItemType[0] = CollectionItemController.CollectionItemType.Cow;
                CreateCollectionObject( _slotSprite[1].transform, theme, CollectionItemController.CollectionItemType.Hippo );
                _collectionItemType[1] = CollectionItemController.CollectionItemType.Hippo;
                break;
            case BackgroundManager.BackgroundTheme.JungleForest:
                slotCount = 2;
                CreateCollectionObject( _slotSprite[0].transform, theme, CollectionItemController.CollectionItemType.Banana );
                _collectionItemType[0] = CollectionItemController.CollectionItemType.Banana;
                CreateCollectionObject( _slotSprite[1].transform, theme, CollectionItemController.CollectionItemType.Mask );
                _collectionItemType[1] = CollectionItemController.CollectionItemType.Mask;
                break;
            case BackgroundManager.BackgroundTheme.ExpressRailway:
                slotCount = 3;
                CreateCollectionObject( _slotSprite[0].transform, theme, CollectionItemController.CollectionItemType.Crab );
                _collectionItemType[0] = CollectionItemController.CollectionItemType.Crab;
                CreateCollectionObject( _slotSprite[1].transform, theme, CollectionItemController.CollectionItemType.Hat );
                _collectionItemType[1] = CollectionItemController.CollectionItemType.Hat;
                CreateCollectionObject( _slotSprite[2].transform, theme, CollectionItemController.CollectionItemType.Pincers );
                _collectionItemType[2] = CollectionItemController.CollectionItemType.Pincers;
                break;
            case BackgroundManager.BackgroundTheme.VolcanoTunnel:
                slotCount = 3;
                CreateCollectionObject( _slotSprite[0].transform, theme, CollectionItemController.CollectionItemType.Crystal );
                _collectionItemType[0] = CollectionItemController.CollectionItemType.Crystal;
                CreateCollectionObject( _slotSprite[1].transform, theme, CollectionItemController.CollectionItemType.Dragon );
                _collectionItemType[1] = CollectionItemController.CollectionItemType.Dragon;
                CreateCollectionObject( _slotSprite[2].transform, theme, CollectionItemController.CollectionItemType.TNT );
                _collectionItemType[2] = CollectionItemController.CollectionItemType.TNT;
                break;
            case BackgroundManager.BackgroundTheme.SnowStorm:
                slotCount = 4;
                CreateCollectionObject( _slotSprite[0].transform, theme, CollectionItemController.CollectionItemType.Rudolf );
                _collectionItemType[0] = CollectionItemController.CollectionItemType.Rudolf;
                CreateCollectionObject( _slotSprite[1].transform, theme, CollectionItemController.CollectionItemType.Santa_Hat );
                _collectionItemType[1] = CollectionItemController.CollectionItemType.Santa_Hat;
                CreateCollectionObject( _slotSprite[2].transform, theme, CollectionItemController.CollectionItemType.Santa_Stocking );
                _collectionItemType[2] = CollectionItemController.CollectionItemType.Santa_Stocking;
                CreateCollectionObject( _slotSprite[3].transform, theme, CollectionItemController.CollectionItemType.Snowman );
                _collectionItemType[3] = CollectionItemController.CollectionItemType.Snowman;
                break;
            case BackgroundManager.BackgroundTheme.HalloweenFestival:
                slotCount = 4;
                CreateCollectionObject( _slotSprite[0].transform, theme, CollectionItemController.CollectionItemType.Candy );
                _collectionItemType[0] = CollectionItemController.CollectionItemType.Candy;
                CreateCollectionObject( _slotSprite[1].transform, theme, CollectionItemController.CollectionItemType.Scream );
                _collectionItemType[1] = CollectionItemController.CollectionItemType.Scream;
                CreateCollectionObject( _slotSprite[2].transform, theme, CollectionItemController.CollectionItemType.Turkey );
                _collectionItemType[2] = CollectionItemController.CollectionItemType.Turkey;
                CreateCollectionObject( _slotSprite[3].transform, theme, CollectionItemController.CollectionItemType.Witch_Hat );
                _collectionItemType[3] = CollectionItemController.CollectionItemType.Witch_Hat;
                break;
            case BackgroundManager.BackgroundTheme.ChallengeRoad:
                slotCount = 5;
                CreateCollectionObject( _slotSprite[0].transform, theme, CollectionItemController.CollectionItemType.Flashlight );
                _collectionItemType[0] = CollectionItemController.CollectionItemType.Flashlight;
                CreateCollectionObject( _slotSprite[1].transform, theme, CollectionItemController.CollectionItemType.Handcuffs );
                _collectionItemType[1] = CollectionItemController.CollectionItemType.Handcuffs;
                CreateCollectionObject( _slotSprite[2].transform, theme, CollectionItemController.CollectionItemType.Hotdog );
                _collectionItemType[2] = CollectionItemController.CollectionItemType.Hotdog;
                CreateCollectionObject( _slotSprite[3].transform, theme, CollectionItemController.CollectionItemType.Map );
                _collectionItemType[3] = CollectionItemController.CollectionItemType.Map;
                CreateCollectionObject( _slotSprite[4].transform, theme, CollectionItemController.CollectionItemType.Megaphone );
                _collectionItemType[4] = CollectionItemController.CollectionItemType.Megaphone;
                break;
        }
        // Width grows by 82 per slot on a 90 base; for example, 3 slots give 90 + 246 = 336.
        _bgSprite.SetDimensions( 90 + ( slotCount * 82 ), 86 );
        for( int i = 0; i < 5; i++ )
        {
            if( i < slotCount )
            {
                _slotSprite[i].enabled = true;
                // Centres the row on x = 0; with 3 slots the x positions are -123, -41 and 41,
                // spaced 82 apart.
                _slotSprite[i].transform.localPosition = new Vector3( ( slotCount * 82 * -0.5f ) + ( i * 82 ), 0, 0 );
            }
            else
            {
                _slotSprite[i].enabled = false;
            }
        }
        // Places the reward just right of the row; for 3 slots, x = 3 * 82 * 0.5 + 3 = 126. The
        // label sits at the same x, 24 units lower.
        _rewardSprite.transform.localPosition = new Vector3( ( slotCount * 82 * 0.5f ) + 3, 0, 0 );
        _rewardLabel.transform.localPosition = new Vector3( ( slotCount * 82 * 0.5f ) + 3, -24, 0 );
        // The per-theme flag picks the coin icon when true and the cash icon when false; the same
        // flag picks the reward effect and message after completion.
        _rewardSprite.spriteName = Constants._isCollectionRewardType[(int)theme] ? "img_play_icon_coin_xlarge" : "img_play_icon_cash_xlarge";
        _rewardLabel.text = Constants._collectionReward[(int)theme].ToString();
    }
    /// <summary>
    /// Instantiates one item model under a slot. The model starts frozen at frame 0 and tinted
    /// black, and is only animated and lit if the item is already collected.
    /// </summary>
    private void CreateCollectionObject( Transform parentTransform, BackgroundManager.BackgroundTheme theme,
                                         CollectionItemController.CollectionItemType collectionType )
    {
        int themeLevel = (int)theme + 1;
        // Loads from a folder numbered from one, so theme index 0 loads
        // Prefab/Coll_UI/Stage1/Coll_Stage1_<type>.
        var tmpObject = (GameObject)Instantiate( Resources.Load( "Prefab/Coll_UI/Stage" + themeLevel + "/Coll_Stage" + themeLevel + "_" + collectionType.ToString() ) );

        tmpObject.transform.parent = parentTransform;
        tmpObject.transform.localPosition = new Vector3( 0, 0, -30 );
        tmpObject.transform.localScale = new Vector3( 35, 35, 35 );
        // Other methods locate the model by this exact child name, so it must not change.
        tmpObject.name = "CollectionItemObject";

        string aniName = "Coll_Anim_" + collectionType.ToString();
        tmpObject.animation.Play( aniName );
        // Playing the clip and then setting time 0 and speed 0 holds the model on its first frame.
        tmpObject.animation[aniName].time = 0;
        tmpObject.animation[aniName].speed = 0;

        tmpObject.renderer.material.color = Color.black;

        parentTransform.Find( "CollectingCircleSprite" ).GetComponent< UISprite >().enabled = false;
        // Already-collected items animate, show in white and get their collecting circle; the
        // circle was hidden just above for every other item.
        if( CharacterInfoManager.GetSharedInstance().GetIsCollecting( theme, collectionType ) == true )
        {
            tmpObject.animation[aniName].speed = 1;
            tmpObject.renderer.material.color = Color.white;
            parentTransform.Find( "CollectingCircleSprite" ).GetComponent< UISprite >().enabled = true;
        }
    }

    /// <summary>
    /// Starts a pickup fly-in. getPos is a world position, and isCollectingComplete says whether
    /// this pickup finishes the theme's set; it is recorded here and passed on to the coroutines.
    /// </summary>
    public void PlayGetCollectionAction( Vector3 getPos, CollectionItemController.CollectionItemType type, bool isCollectingComplete )
    {
        Vector3 worldPos = Camera.main.WorldToScreenPoint( getPos );

        // Picks the first slot whose type matches the pickup.
        for( int i = 0; i < _collectionItemType.Length; i++ )
        {
            if( _collectionItemType[i] == type )
            {
                _getSlotIndex = i;
                break;
            }
        }
        // Clones the slot's model, so the copy shares its prefab and animation. The clone is the
        // key for this flight's FlightState.
        GameObject tmpCollectionObject = ( GameObject )Instantiate( _slotSprite[_getSlotIndex].transform.Find( "CollectionItemObject" ).gameObject );
        _flightState[tmpCollectionObject] = new FlightState { slotIndex = _getSlotIndex };
        tmpCollectionObject.transform.parent = transform;
        tmpCollectionObject.renderer.material.color = Color.white;
        tmpCollectionObject.animation.Play( "Coll_Anim_" + _collectionItemType[_getSlotIndex].ToString() );
        
        var tmpEffect = ( GameObject )Instantiate( Resources.Load( "Prefab/Effect/CollectionGetEffect" ) );
        tmpEffect.transform.parent = tmpCollectionObject.transform;
        tmpEffect.transform.localPosition = Vector3.zero;
        tmpEffect.name = "CollEffect";

        // WorldToScreenPoint measures pixels from the bottom-left corner. Subtracting half the
        // screen size gives an offset from the centre, which is used as the local position under
        // this panel.
        worldPos = new Vector3( worldPos.x - Screen.width * 0.5f, worldPos.y - Screen.height * 0.5f, -30 );
        tmpCollectionObject.transform.localPosition = worldPos;

        // Scales the copy from 0 to 80 over 0.5 s while it rises 300 units over 0.8 s. The 0.8 s
        // wait in CollectionItemTweenStart matches this rise.
        TweenManager.GetSharedInstance().ScaleEase( tmpCollectionObject.gameObject, TweenManager.EaseType.EaseOutBack, Vector3.zero, Vector3.one * 80, 0.5f );
        TweenManager.GetSharedInstance().PositionEase( tmpCollectionObject.gameObject, TweenManager.EaseType.EaseOutQuad, 
                                                       new Vector3( worldPos.x, worldPos.y + 300, -30 ), 0.8f, true );

        AudioManager.GetSharedInstance().PlayAudioSource( "Collection Get" );
        PlugInManager.GetInstance().FlurryLogEventSend( "Collection", type.ToString(), "CollectionItemGet" );

        // Marks the current theme's collection as complete in CharacterInfoManager as soon as the
        // pickup happens, before the fly-in finishes.
        if( isCollectingComplete == true )
        {
            CharacterInfoManager.GetSharedInstance()._isCollectionComplete[(int)BackgroundManager.GetSharedInstance().GetBackgroundTheme()] = true;
            PlugInManager.GetInstance().FlurryLogEventSend( "Collection", Constants._stageName[(int)BackgroundManager.GetSharedInstance().GetBackgroundTheme()], "CollectionComplete" );
        }

        StartCoroutine( CollectionItemTweenStart( tmpCollectionObject, isCollectingComplete ) );
    }
    
    /// <summary>
    /// Waits 0.8 s of scaled time for the rise to finish, then records the flight's endpoints and
    /// hands over to the frame-stepped flight.
    /// </summary>
    IEnumerator CollectionItemTweenStart( GameObject collItem, bool isComplete )
    {
        float duration = 0;
        while (duration < 0.8f)
        {
            duration += Time.deltaTime;
            yield return null;
        }

        // Stops both tweens so they no longer move or scale the object while
        // CollectionItemTweenCoroutine writes its transform each frame.
        TweenManager.GetSharedInstance().PositionEaseStop( collItem );
        TweenManager.GetSharedInstance().ScaleEaseStop( collItem );

        FlightState state = _flightState[collItem];
        // Uses world positions for both ends, because the flight writes transform.position rather
        // than localPosition.
        state.startPos = collItem.transform.position;
        state.endPos = _slotSprite[state.slotIndex].transform.position;

        state.tweenTime = 0;

        StartCoroutine( CollectionItemTweenCoroutine(collItem, isComplete) );
    }

    /// <summary>
    /// Advances one fly-in by one frame, then starts a fresh copy of itself for the next frame.
    /// Whole-flight progress is kept in the FlightState, so each copy reloads it into the working
    /// fields here.
    /// </summary>
    IEnumerator CollectionItemTweenCoroutine( GameObject collItem, bool isComplete )
    {
        FlightState state = _flightState[collItem];
        _startPos = state.startPos;
        _endPos = state.endPos;
        _tweenTime = state.tweenTime;
        _getSlotIndex = state.slotIndex;
        // While the game is paused, the coroutine re-checks every 0.1 s without advancing
        // tweenTime, so the flight resumes where it stopped.
        if( Time.timeScale < 0.01f )
        {
            yield return new WaitForSeconds( 0.1f );

            StartCoroutine( CollectionItemTweenCoroutine( collItem, isComplete ) );
        }
        else if( _tweenTime < 0.25f )
        {
            // First leg, 0 to 0.25 s: x overshoots 0.6 units right of the start while the scale
            // grows from 80 to 130. At tweenTime 0.125, x and scale are halfway along their eases.
            float posX = TweenManager.easeInOutQuad( _startPos.x, _startPos.x + 0.6f, _tweenTime * 4 );
            // Y uses tweenTime * 2 in both legs, so it makes one ease from start to end over the
            // whole 0.5 s. At 0.125 s its progress is 0.25, and at 0.375 s it is 0.75.
            float posY = TweenManager.easeInOutQuad( _startPos.y, _endPos.y, _tweenTime * 2 );
            float scale = TweenManager.easeInOutQuad( 80, 130, _tweenTime * 4 );
            collItem.transform.position = new Vector3( posX, posY, _startPos.z );
            collItem.transform.localScale = Vector3.one * scale;

            // The step is added to the stored state rather than the working copy, so the next
            // frame's reload sees it. The flight ends on the first frame that starts with
            // tweenTime at or past 0.5 s.
            state.tweenTime += Time.deltaTime;
            yield return null;
            StartCoroutine( CollectionItemTweenCoroutine( collItem, isComplete ) );
        }
        else if( _tweenTime < 0.5f )
        {
            // Second leg, 0.25 to 0.5 s: x eases from the overshoot point to the slot while the
            // scale shrinks from 130 to 30. Both use the time since 0.25 s multiplied by 4.
            float posX = TweenManager.easeInOutQuad( _startPos.x + 0.6f, _endPos.x, ( _tweenTime - 0.25f ) * 4 );
            float posY = TweenManager.easeInOutQuad( _startPos.y, _endPos.y, _tweenTime * 2 );
            float scale = TweenManager.easeInOutQuad( 130, 30, ( _tweenTime - 0.25f ) * 4 );
            collItem.transform.position = new Vector3( posX, posY, _startPos.z );
            collItem.transform.localScale = Vector3.one * scale;

            state.tweenTime += Time.deltaTime;
            yield return null;
            StartCoroutine( CollectionItemTweenCoroutine( collItem, isComplete ) );
        }
        else
        {
            // Unity applies Destroy at the end of the frame, so the clone's CollEffect child can
            // still be found and moved to the slot a few lines below.
            Destroy( collItem );
            _flightState.Remove( collItem );
            Transform collItemTransform = _slotSprite[_getSlotIndex].transform.Find( "CollectionItemObject" );
            string aniName = "Coll_Anim_" + _collectionItemType[_getSlotIndex].ToString();
            collItemTransform.animation[aniName].speed = 1;
            collItemTransform.renderer.material.color = Color.white;

            // The pickup effect is moved onto the slot and its particles are stopped, so it fades
            // in place. It is destroyed 3 s later.
            Transform effect = collItem.transform.Find( "CollEffect" );
            effect.transform.parent = _slotSprite[_getSlotIndex].transform;
            effect.particleSystem.Stop();

            var getEffect = ( GameObject )Instantiate( Resources.Load( "Prefab/Effect/CollectionSlotEffect" ) );
            getEffect.transform.parent = _slotSprite[_getSlotIndex].transform;
            getEffect.transform.localPosition = Vector3.zero;
            getEffect.transform.localScale = Vector3.one;

            // Lights the slot the same way CreateCollectionObject does for an item collected
            // earlier.
            _slotSprite[_getSlotIndex].transform.Find( "CollectingCircleSprite" ).GetComponent< UISprite >().enabled = true;
            AudioManager.GetSharedInstance().PlayAudioSource( "Collection Slot" );

            // When the set is complete, every visible slot gets a burst effect and a scale pulse,
            // and the theme's reward is paid from the reward icon's position.
            if( isComplete == true )
            {
                for( int i = 0; i < _slotSprite.Length; i++ )
                {
                    if( _slotSprite[i].enabled == true )
                    {
                        // Each burst is destroyed after 5 s, independently of the rest of this
                        // coroutine.
                        var slotCompleteEffect = ( GameObject )Instantiate( Resources.Load( "Prefab/Effect/Fx_Coll_Slot" ) );
                        slotCompleteEffect.transform.parent = _slotSprite[i].transform;
                        slotCompleteEffect.transform.localScale = Vector3.one;
                        slotCompleteEffect.transform.localPosition = Vector3.zero;

                        Destroy( slotCompleteEffect, 5 );

                        Transform collectionItemTransform = _slotSprite[i].transform.Find( "CollectionItemObject" );
                        if( collectionItemTransform != null )
                        {
                            // Pulses the slot model up to 70, then down to 52. It is reset to 35
                            // later, once the panel is hidden.
                            TweenManager.GetSharedInstance().ScaleEase( collectionItemTransform.gameObject, TweenManager.EaseType.EaseOutQuad, new Vector3( 70, 70, 70 ), 0.3f );
                            TweenManager.GetSharedInstance().ScaleEaseDelay( collectionItemTransform.gameObject, TweenManager.EaseType.EaseOutQuad, new Vector3( 52, 52, 52 ), 0.3f, 0.35f );
                        }
                    }
                }
                int themeIndex = (int)BackgroundManager.GetSharedInstance().GetBackgroundTheme();
                if( Constants._isCollectionRewardType[themeIndex] == true )
                {
                    // Coin rewards are split by integer division, so a reward of 500 gives 50, and
                    // 505 also gives 50.
                    int value = Constants._collectionReward[themeIndex] / 10;
                    EffectManager.GetSharedInstance().PlayGetCoinsEffect( _rewardSprite.transform.position, 10, value, true );
                    _rewardSprite.enabled = false;
                    _rewardLabel.enabled = false;
                }
                else
                {
                    // Cash rewards pass the full amount to the bucks effect.
                    int count = Constants._collectionReward[themeIndex];
                    EffectManager.GetSharedInstance().PlayGetBucksEffect( _rewardSprite.transform.position, count );
                    _rewardSprite.enabled = false;
                    _rewardLabel.enabled = false;
                }
                AudioManager.GetSharedInstance().PlayAudioSource( "Collection Done" );

                // Waits 1 s after the payout effects before showing the reward message.
                yield return new WaitForSeconds( 1f );

                // Builds the message from localized strings followed by " +" and the reward
                // amount. The same flag as the icon chooses the gold or cash wording.
                string str = LocalizationManager.GetSharedInstance().GetScript( "GET_COLLECTION", false ) + " ";
                str += Constants._isCollectionRewardType[themeIndex] ? LocalizationManager.GetSharedInstance().GetScript( "GET_GOLD", false ) : LocalizationManager.GetSharedInstance().GetScript( "GET_CASH", false );
                str += " +" + Constants._collectionReward[themeIndex];
                GameUIController.GetSharedInstance().SetInteractionUI( str, true );
            }
            
            // Both timed destroys run on every completed flight, whether or not the set is
            // complete.
            Destroy( getEffect, 1f );
            Destroy( effect.gameObject, 3f );
            
            // Keeps the panel on screen for 2 s after the slot lights, then hides it.
            yield return new WaitForSeconds( 2 );
            
            GameUIController.GetSharedInstance().SetOnOffCollectionUI( false );
            
            yield return new WaitForSeconds( 0.5f );

            // Runs 0.5 s after hiding, so the reset is not seen. It restores the reward icon and
            // label and returns every slot to a black, frozen, uncircled model at scale 35, ready
            // for the next round of the set.
            if( isComplete == true )
            {
                _rewardSprite.enabled = true;
                _rewardLabel.enabled = true;
                
                for( int i = 0; i < _slotSprite.Length; i++ )
                {
                    Transform collectionItemTransform = _slotSprite[i].transform.Find( "CollectionItemObject" );
                    if( collectionItemTransform != null )
                    {
                        aniName = "Coll_Anim_" + _collectionItemType[i].ToString();
                        collectionItemTransform.renderer.material.color = Color.black;
                        // Turns the renderer back on for each slot model while resetting it.
                        collectionItemTransform.renderer.enabled = true;
                        collectionItemTransform.localScale = new Vector3( 35, 35, 35 );
                        collectionItemTransform.animation[aniName].time = 0;
                        collectionItemTransform.animation[aniName].speed = 0;
                        
                        _slotSprite[i].transform.Find( "CollectingCircleSprite" ).GetComponent< UISprite >().enabled = false;
                    }
                }
            }
        }
    }
}
