/*
 * Drives one placed track object according to its object type. Start fetches player references and
 * the background theme from either the gameplay or the main-menu singletons. It then runs one-time
 * setup for the type: animation phase, kinematic bodies, spawned effects, coin arches, random
 * trigger distances and hiding by theme. Last, it adds every material under the object to the
 * matching manager's shared material list. Update runs per-type behaviour each frame: distance
 * checks against the player's z that fire once through the _isTrigger latch, plus magnet pulling
 * and coin-to-star swapping for pickups. Catacomb caskets keep their drop state on the
 * ObjectManager singleton, so their behaviour depends on the order in which caskets trigger.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ObjectController : MonoBehaviour
{
    /// <summary>
    /// Selects every branch in Start and Update; it is public and can also be changed through
    /// SetObjectType or SetNoneInteractionType.
    /// </summary>
    public ObjectManager.ObjectType _objectType;
    /// <summary>
    /// How far ahead of the object, in z units, the player triggers it; set per type in Start,
    /// either fixed or randomised, and left at 0 for types that use constants or have no trigger.
    /// </summary>
    float _triggerDistance;
    /// <summary>
    /// One-shot latch: once true, this object's trigger branch in Update does not run again, so its
    /// effects and forces fire a single time.
    /// </summary>
    bool _isTrigger = false;
    /// <summary>
    /// Read once in Start, from the main-menu background controller or the gameplay
    /// BackgroundManager, and used only there to hide or dress objects per theme.
    /// </summary>
    BackgroundManager.BackgroundTheme _theme;

    /// <summary>
    /// _playerCharacterTransform follows the character model and _playerTransform the player root;
    /// coins and some traps measure distance from the former, most traps from the latter.
    /// </summary>
    Transform _playerCharacterTransform;
    /// <summary>
    /// Stays null in the main menu, so the pickup and casket branches in Update return before
    /// reaching it there.
    /// </summary>
    PlayerController _playerCtrl;
    Transform _playerTransform;

    /// <summary>
    /// True while the coin shows, or is waiting to show, its star model during a boost; cleared
    /// when the boost ends.
    /// </summary>
    bool _isStar = false;
    /// <summary>
    /// Written by the setter and returned by the getter; nothing else in this class reads it.
    /// </summary>
    int _coinSackAmount = 0;

    /// <summary>
    /// Player and theme references are fetched first because several type cases read _theme.
    /// Material registration runs last, so it also picks up the effect children instantiated by the
    /// switch.
    /// </summary>
    void Start()
    {
        // Main menu and gameplay use different singletons for the character and the theme; in the
        // main menu no PlayerController is looked up.
        if (CharacterInfoManager.GetSharedInstance()._isMainMenu)
        {
            _playerTransform = MainMenuCharacterController.GetSharedInstance().transform;
            _playerCharacterTransform = MainMenuCharacterController.GetSharedInstance().GetCharacterTransform();
            _theme = MainMenuUIBackgroundController.GetSharedInstance().GetBackgroundTheme();
        }
        else
        {
            _playerCtrl = PlayerController.GetSharedInstance();
            _playerCharacterTransform = _playerCtrl.GetCharacterTransform();
            _playerTransform = _playerCtrl.transform;
            _theme = BackgroundManager.GetSharedInstance().GetBackgroundTheme();
        }

        switch (GetObjectType())
        {
            // #region 코인 애니메이션 실행
            case ObjectManager.ObjectType.Coin:
                // Coins are staggered by depth: a coin at local z 50 gets a yaw of 200 degrees and
                // starts its CoinAnimation at 0.5 s, so coins at different depths spin out of
                // phase.
                transform.rotation = Quaternion.Euler(0, transform.localPosition.z * 4, 0);
                animation["CoinAnimation"].time = transform.localPosition.z * 0.01f;
                animation.cullingType = AnimationCullingType.BasedOnRenderers;
                // The collider stays off until Update finds the player within 5 z units, so
                // distant coins have no collider.
                collider.enabled = false;
                break;
            // #endregion

            // #region 큰 코인 애니메이션 실행
            case ObjectManager.ObjectType.KingCoin:
                // King coins use twice the phase step but keep their authored rotation and
                // collider; at z 50 the animation starts at 1.0 s.
                animation["CoinAnimation"].time = transform.localPosition.z * 0.02f;
                break;
            // #endregion

            // #region 물 트랩 (정글숲 테마가 아닐 때 비활성화)
            case ObjectManager.ObjectType.WaterHazard:
                // Water hazards exist only in the JungleForest theme; in any other theme the
                // object is deactivated, which also stops its Update.
                if (_theme != BackgroundManager.BackgroundTheme.JungleForest)
                    gameObject.SetActive(false);
                break;
            // #endregion

            // #region 와이어 울타리
            case ObjectManager.ObjectType.WireFence:
                // All three fence variants share this setup and the same Update branch: they stay
                // kinematic, ignoring physics, until the player comes within 80 units.
                rigidbody.isKinematic = true;
                _triggerDistance = 80;
                break;
            // #endregion
            // #region 손상된 와이어 울타리
            case ObjectManager.ObjectType.DamagedWireFence:
                rigidbody.isKinematic = true;
                _triggerDistance = 80;
                break;
            //#endregion
            //#region 절반 손상된 와이어 울타리
            case ObjectManager.ObjectType.HalfDamagedWireFence:
                rigidbody.isKinematic = true;
                _triggerDistance = 80;
                break;
            //#endregion

            // #region 기름 (루미너스 시티, TV 특급열차)
            case ObjectManager.ObjectType.Oil:
                // Oil appears only in the WheatField and ExpressRailway themes.
                if (_theme != BackgroundManager.BackgroundTheme.WheatField && _theme != BackgroundManager.BackgroundTheme.ExpressRailway)
                    gameObject.SetActive(false);
                break;
            //#endregion

            // #region 덫과 같은 점프대 (T1 점프대를 대체)
            case ObjectManager.ObjectType.TrapJumpingBoard:
                // Loads a coin arch over this trap board, passing NoneInteractionObject as the
                // type argument.
                ObjectManager.GetSharedInstance().LoadCoinArchInJumpingBoard(transform, transform.position, ObjectManager.ObjectType.NoneInteractionObject);
                break;
            //#endregion

            //#region 기본 점프대
            case ObjectManager.ObjectType.JumpingBoard:
                // For Tutorial
                if (GameManager.GetSharedInstance()._isTutorial)
                {
                    // In the tutorial the board gets a coin arch with CoinSack as the type
                    // argument, and this takes precedence over the theme check. In ChallengeRoad
                    // the arch is loaded only when the board has no children yet.
                    ObjectManager.GetSharedInstance().LoadCoinArchInJumpingBoard(transform, transform.position, ObjectManager.ObjectType.CoinSack);
                }
                else if (_theme == BackgroundManager.BackgroundTheme.ChallengeRoad && transform.childCount == 0)
                {
                    // ChallengeRoad Theme
                    ObjectManager.GetSharedInstance().LoadCoinArchInJumpingBoard(transform, transform.position, ObjectManager.ObjectType.NoneInteractionObject);
                }
                break;
            // #endregion

            // #region 챌린지 로드 테마 전용 가짜 점프대
            case ObjectManager.ObjectType.ChallengeRoadFakeJumpingBoard:
                // Fake boards get an arch with ChallengeRoadHBeam as the type argument, but only
                // in the ChallengeRoad theme; in other themes they stay plain.
                if (_theme == BackgroundManager.BackgroundTheme.ChallengeRoad)
                    ObjectManager.GetSharedInstance().LoadCoinArchInJumpingBoard(transform, transform.position, ObjectManager.ObjectType.ChallengeRoadHBeam);
                break;
            // #endregion

            // #region 램덤 점프대 (T2의 3개 점프대를 대체)
            case ObjectManager.ObjectType.RandomJumpingBoard:
                // Shuffle without replacement: each of the first three children draws a distinct
                // slot 0, 1 or 2 from this list, and the slot maps to x = -3, 0 or 3.
                List<int> boardList = new List<int>();
                boardList.Add(0);
                boardList.Add(1);
                boardList.Add(2);

                for (int i = 0; i < 3; i++)
                {
                    // Needs at least three children, since GetChild throws for an index past the
                    // child count.
                    GameObject go = transform.GetChild(i).gameObject;
                    // Example: the first pass draws value 1 from [0,1,2], takes slot 1 and leaves
                    // [0,2]; the second pass picks one of those two, and the last pass takes
                    // whatever remains.
                    int value = UnityEngine.Random.Range(0, boardList.Count);
                    int index_ = boardList[value];
                    boardList.RemoveAt(value);

                    // Only x comes from the slot, y is forced to 0 and z is kept, so slot 2 puts
                    // the board at x = 3.
                    go.transform.position = new Vector3(-3 + index_ * 3, 0, go.transform.position.z);
                    ObjectManager.GetSharedInstance().LoadCoinArchInJumpingBoard(go.transform, go.transform.position, ObjectManager.ObjectType.NoneInteractionObject);
                }
                break;
            // #endregion

            // #region 눈마을 전용 상호작용 트랩 - 열기 트랩
            case ObjectManager.ObjectType.SnowVilleManhole:
                // Both effects are named here because Update finds them by these names; renaming
                // either one breaks the manhole trigger branch.
                GameObject idleSteam = (GameObject)Instantiate(Resources.Load("Prefab/Effect/FX_IdleSteam"));
                idleSteam.name = "IdleSteam";
                idleSteam.transform.parent = transform;
                idleSteam.transform.localPosition = new Vector3(0, 0, -0.87f);
                idleSteam.transform.localRotation = Quaternion.Euler(-90, 0, 0);

                idleSteam = (GameObject)Instantiate(Resources.Load("Prefab/Effect/FX_Manhole_Fly"));
                idleSteam.name = "GeyserEffect";
                idleSteam.transform.parent = transform;
                idleSteam.transform.localPosition = new Vector3(0, -0.89f, 0);
                idleSteam.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                // Random trigger distance between 30 and 40 units, so each manhole fires at its
                // own distance.
                _triggerDistance = 30 + UnityEngine.Random.value * 10;
                break;
            // #endregion

            // #region 석두상 불꽃 트랩
            case ObjectManager.ObjectType.StoneHeadFlameThrower:
                
                // Reuses the idleSteam variable declared in the previous case. The name
                // StoneHeadFlame is what Update looks up when the player comes within 70 units.
                idleSteam = (GameObject)Instantiate(Resources.Load("Prefab/Effect/StoneHeadFlame"));
                idleSteam.name = "StoneHeadFlame";
                idleSteam.transform.parent = transform;
                idleSteam.transform.localPosition = new Vector3(1.0f, 0, 0.65f);
                idleSteam.transform.localRotation = Quaternion.Euler(0, 90, 90);
                break;
            // #endregion

            // #region 마그마 지대의 용암분출 트랩
            case ObjectManager.ObjectType.LavaGeyser:
                // Random trigger distance between 60 and 80 units.
                _triggerDistance = 60 + UnityEngine.Random.value * 20;
                break;
            // #endregion

            // #region 밀밭
            case ObjectManager.ObjectType.WheatGroup:
                // Random trigger distance between 20 and 80 units, giving a wide spread of trigger
                // points across wheat groups.
                _triggerDistance = 20 + UnityEngine.Random.value * 60;
                break;
            // #endregion

            // #region 물탱크
            case ObjectManager.ObjectType.WaterTank:
                // Fixed trigger distances: for example, a tank at z 600 fires once the player
                // passes z 500.
                _triggerDistance = 100;
                break;
            // #endregion

            // #region 큰 부러진 나무
            case ObjectManager.ObjectType.BigBrokenTree:
                _triggerDistance = 90f;
                break;
            // #endregion

            // #region 무덤
            case ObjectManager.ObjectType.TombStoneTrap:
                _triggerDistance = 30f;
                break;
            // #endregion

            // #region 로마 카타콤 관
            case ObjectManager.ObjectType.CatacombCasket:
                _triggerDistance = 45f;
                break;
            // #endregion

            //#region 저승사자
            case ObjectManager.ObjectType.GrimReaper:
                // Grim reapers add the material of a sibling named CursePool to the list for the
                // current mode, checked with Contains so each material appears once. This needs a
                // parent that has that child.
                if (CharacterInfoManager.GetSharedInstance()._isMainMenu)
                {
                    Material material = transform.parent.Find("CursePool").renderer.sharedMaterial;
                    if (!MainMenuObjectTileManager.GetSharedInstance().GetSharedMaterialList().Contains(material))
                        MainMenuObjectTileManager.GetSharedInstance().GetSharedMaterialList().Add(material);
                }
                else
                {
                    Material material = transform.parent.Find("CursePool").renderer.sharedMaterial;
                    if (!ObjectManager.GetSharedInstance().GetSharedMaterialList().Contains(material))
                        ObjectManager.GetSharedInstance().GetSharedMaterialList().Add(material);
                }
                break;
            //#endregion
        }

        // Every shared material under this object, spawned effects included, is added once to the
        // list for the current mode. The Contains check keeps out duplicates when many objects
        // share a material.
        if (!CharacterInfoManager.GetSharedInstance()._isMainMenu)
        {
            Renderer[] rendererList = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rendererList)
            {
                foreach (Material m in r.sharedMaterials)
                {
                    if (!ObjectManager.GetSharedInstance().GetSharedMaterialList().Contains(m))
                        ObjectManager.GetSharedInstance().GetSharedMaterialList().Add(m);
                }
            }
        }
        else
        {
            Renderer[] rendererList = gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer r in rendererList)
            {
                foreach (Material m in r.sharedMaterials)
                {
                    if (!MainMenuObjectTileManager.GetSharedInstance().GetSharedMaterialList().Contains(m))
                        MainMenuObjectTileManager.GetSharedInstance().GetSharedMaterialList().Add(m);
                }
            }
        }
    }

    public void SetCoinSackAmount(int amount)
    {
        _coinSackAmount = amount;
    }

    public int GetCoinSackAmount()
    {
        return _coinSackAmount;
    }

    /// <summary>
    /// Start reads the type only once for setup, so a change after Start affects only Update's
    /// per-frame behaviour.
    /// </summary>
    public void SetObjectType(ObjectManager.ObjectType objectType)
    {
        _objectType = objectType;
    }

    /// <summary>
    /// NoneInteractionObject has no case in Start or Update, so once it is set the object gets no
    /// type setup or per-frame behaviour from this class.
    /// </summary>
    public void SetNoneInteractionType()
    {
        _objectType = ObjectManager.ObjectType.NoneInteractionObject;
    }

    public ObjectManager.ObjectType GetObjectType()
    {
        return _objectType;
    }

    /// <summary>
    /// Waits 2.5 seconds, stops the object's animation and hands the child ANB_T2_InteractionSub1
    /// to physics; as a coroutine it does nothing unless started.
    /// </summary>
    IEnumerator WaterTankKinematicOff()
    {
        yield return new WaitForSeconds(2.5f);
        animation.Stop();
        transform.Find("ANB_T2_InteractionSub1").rigidbody.isKinematic = false;
    }

    /// <summary>
    /// Delayed half of the coin-to-star swap. It re-checks _isStar after the wait, so if the boost
    /// ended in the meantime and the coin was restored, the star is not shown.
    /// </summary>
    IEnumerator CoinChangeCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (_isStar)
        {
            transform.Find("Coin").renderer.enabled = false;
            transform.Find("Star").renderer.enabled = true;
            transform.Find("ChangeStarParticle").particleSystem.Play();
        }
    }

    /// <summary>
    /// Per-frame behaviour by type. Most trap branches compare the player's z with the object's z
    /// minus a trigger distance, then set _isTrigger so the action happens only once.
    /// </summary>
    void Update()
    {
        switch (_objectType)
        {
            // #region 코인 또는 큰 코인
            case ObjectManager.ObjectType.Coin:
            case ObjectManager.ObjectType.KingCoin:
                // Pickups do nothing in the main menu, where _playerCtrl was never assigned.
                if (CharacterInfoManager.GetSharedInstance()._isMainMenu) return;

                // The target is half a unit above the character model. Only the z gap serves as
                // distance, while the pull direction is fully three-dimensional.
                Vector3 playerCharacterPosition = _playerCharacterTransform.position + new Vector3(0, 0.5f, 0);
                Vector3 coinPosition = transform.position;
                float coinDistanceZ = Mathf.Abs(coinPosition.z - playerCharacterPosition.z);

                // Turns on the collider that Start turned off, once the player is within 5 z
                // units.
                if (coinDistanceZ < 5 && !collider.enabled)
                    collider.enabled = true;

                // A magnet, the fever state or the fever truck with boost each pull the coin.
                if (_playerCtrl.GetIsMagnet() || 
                    _playerCtrl.GetPlayerState() == PlayerController.PlayerState.Fever ||
                    _playerCtrl.GetIsFeverTruckAndBoost())
                {
                    if (coinDistanceZ < 30)
                    {
                        // The pull step grows as the coin gets closer. At distance 10 with a 0.02
                        // s frame the step is 20 * 0.02 * 3 = 1.2 units. At distance 1 it is 1.74,
                        // which exceeds the gap and snaps the coin.
                        float finalMoveValue = (30 - coinDistanceZ) * Time.deltaTime * 3f;
                        if (finalMoveValue > coinDistanceZ)
                        {
                            // Snapping parents the coin to the player root, one unit up, so it
                            // travels with the player instead of overshooting.
                            transform.parent = PlayerController.GetSharedInstance().transform;
                            transform.localPosition = new Vector3(0, 1, 0);
                        }
                        else
                        {
                            transform.position += (playerCharacterPosition - coinPosition).normalized * finalMoveValue;
                        }
                    }
                }

                // While boosting, each coin becomes a star once. Coins farther than 150 units swap
                // at once; nearer ones swap after distance * 0.005 seconds, for example 0.5 s at
                // 100 units.
                if (_playerCtrl.GetIsBoost())
                {
                    if (!_isStar)
                    {
                        _isStar = true;
                        if (coinDistanceZ > 150f)
                        {
                            transform.Find("Coin").renderer.enabled = false;
                            transform.Find("Star").renderer.enabled = true;
                        }
                        else 
                        {
                            float shortDistance = coinDistanceZ * 0.005f;
                            StartCoroutine(CoinChangeCoroutine(shortDistance));
                        }
                    }
                }
                else
                {
                    // When the boost ends the coin model is restored at once and the latch reset,
                    // which also cancels the effect of any pending delayed swap.
                    if(_isStar)
                    {
                        transform.Find("Coin").renderer.enabled = true;
                        transform.Find("Star").renderer.enabled = false;
                        _isStar = false;
                    }
                }
                break;
            // #endregion

            // #region 콜렉션 아이템 또는 부스터 충전기
            case ObjectManager.ObjectType.CollectionItem:
            case ObjectManager.ObjectType.BoostCharger:
                // Same pull as coins but measured from the player root, without the collider gate
                // or the star swap. Snapping moves the item onto the character without reparenting
                // it.
                if (CharacterInfoManager.GetSharedInstance()._isMainMenu) return;

                if (_playerCtrl.GetIsMagnet() || 
                    _playerCtrl.GetPlayerState() == PlayerController.PlayerState.Fever ||
                    _playerCtrl.GetIsFeverTruckAndBoost())
                {
                    Vector3 playerPosition = _playerTransform.position + new Vector3(0, 0.5f, 0);
                    Vector3 myPosition = transform.position;

                    float distanceZ = Mathf.Abs(myPosition.z - playerPosition.z);
                    if (distanceZ < 30)
                    {
                        float finalMoveValue = (30 - distanceZ) * Time.deltaTime * 3f;
                        if (finalMoveValue > distanceZ)
                            transform.position = PlayerController.GetSharedInstance().GetCharacterTransform().position;
                        else
                            transform.position += (playerPosition - myPosition).normalized * finalMoveValue;
                    }
                }
                break;
            // #endregion

            // #region 코인묶음
            case ObjectManager.ObjectType.GhostCoinSack:
            case ObjectManager.ObjectType.CoinSack:
                if (CharacterInfoManager.GetSharedInstance()._isMainMenu) return;

                // Coin sacks spin 180 degrees per second about their local z whether or not a pull
                // is active.
                transform.Rotate(0, 0, 180f * Time.deltaTime);
                if (_playerCtrl.GetIsMagnet() || 
                    _playerCtrl.GetPlayerState() == PlayerController.PlayerState.Fever ||
                    _playerCtrl.GetIsFeverTruckAndBoost())
                {
                    Vector3 playerPosition = _playerTransform.position + new Vector3(0, 0.5f, 0);
                    Vector3 myPosition = transform.position;

                    float distanceZ = Mathf.Abs(myPosition.z - playerPosition.z);
                    if (distanceZ < 30)
                    {
                        float finalMoveValue = (30 - distanceZ) * Time.deltaTime * 3f;
                        if (finalMoveValue > distanceZ)
                            transform.position = PlayerController.GetSharedInstance().GetCharacterTransform().position;
                        else
                            transform.position += (playerPosition - myPosition).normalized * finalMoveValue;
                    }
                }
                break;
            // #endregion

            // #region 마그마 지대 용암 분출 트랩
            case ObjectManager.ObjectType.LavaGeyser:
                // No latch here: whenever the player is past the threshold and the particle system
                // has stopped, it is played again.
                float playerZPosition = _playerTransform.position.z;
                if ((transform.position.z - _triggerDistance) < playerZPosition && !transform.Find("LavaGeyser").particleSystem.isPlaying)
                {
                    transform.Find("LavaGeyser").GetComponent<ParticleSystem>().Play();
                }
                break;
            // #endregion

            // #region 점프대 덫 리소스
            case ObjectManager.ObjectType.TrapJumpingBoard:
                float playerZPosition_2 = _playerTransform.position.z;
                if (!_isTrigger)
                {
                    // The threshold widens with the bike index: index 2 gives 55 + 10 = 65 units.
                    float addDistance = 55 + (_playerCtrl.GetBikeIndex() * 5);
                    if ((transform.position.z - addDistance) < playerZPosition_2)
                    {
                        _isTrigger = true;
                        // Activates the SwingTree child and releases it to physics.
                        GameObject go = transform.Find("SwingTree").gameObject;
                        go.SetActive(true);
                        go.rigidbody.isKinematic = false;
                    }
                }
                break;
            // #endregion

            // #region 눈마을 열기 트랩
            case ObjectManager.ObjectType.SnowVilleManhole:
                float playerZPosition_3 = _playerTransform.position.z;
                // Plays the geyser effect and the fly animation and stops the idle steam, using
                // the children created in Start.
                if ((transform.position.z - _triggerDistance) < playerZPosition_3 && !_isTrigger)
                {
                    _isTrigger = true;
                    transform.Find("GeyserEffect").GetComponent<ParticleSystem>().Play();
                    animation.Play("fly");
                    transform.Find("IdleSteam").particleSystem.Stop();
                }
                break;
            // #endregion

            // #region 폭발농장의 숨겨진 지면 트랩
            case ObjectManager.ObjectType.HiddenGroundTrap:
                float playerZPosition_4 = _playerTransform.position.z;
                if (!_isTrigger)
                {
                    if ((transform.position.z - 30.0f) < playerZPosition_4)
                    {
                        _isTrigger = true;
                        // Eases the object's rotation back to identity over 0.5 s with a bounce.
                        TweenManager.GetSharedInstance().RotationEase(gameObject, TweenManager.EaseType.EaseOutBounce, Quaternion.identity, 0.5f, false);
                    }
                }
                break;
            // #endregion

            // #region 새토마을 석두상 불꽃 트랩
            case ObjectManager.ObjectType.StoneHeadFlameThrower:
                float playerZPosition_5 = _playerTransform.position.z;
                if (!_isTrigger)
                {
                    // Fixed 70-unit threshold; the audio source is optional and is played only if
                    // present.
                    if ((transform.position.z - 70.0f) < playerZPosition_5)
                    {
                        _isTrigger = true;
                        transform.Find("StoneHeadFlame").particleSystem.Play();
                        if (audio != null)
                            audio.Play();
                    }
                }
                break;
            // #endregion

            // #region 젖소 발동
            case ObjectManager.ObjectType.CowStartPoint:
                float playerZPosition_6 = _playerTransform.position.z;
                if (!_isTrigger)
                {
                    // At 100 units, asks JungleCowManager to load a cow tile at this object's
                    // position.
                    if ((transform.position.z - 100.0f) < playerZPosition_6)
                    {
                        _isTrigger = true;
                        JungleCowManager.GetSharedInstance().LoadCowTile(transform.position);
                    }
                }
                break;
            // #endregion

            // #region 밀밭
            case ObjectManager.ObjectType.WheatGroup:
                float playerZPosition_7 = _playerTransform.position.z;
                if (!_isTrigger)
                {
                    if ((transform.position.z - _triggerDistance) < playerZPosition_7)
                    {
                        _isTrigger = true;
                        rigidbody.isKinematic = false;
                        // Wheat slides toward the centre line: a group at positive x gets an x
                        // velocity of -15, any other group +15.
                        if (transform.position.x > 0)
                        {
                            rigidbody.velocity = new Vector3(-15, 0, 0);
                        }
                        else
                        {
                            rigidbody.velocity = new Vector3(15, 0, 0);
                        }
                    }
                }
                break;
            // #endregion

            // #region 물탱크
            case ObjectManager.ObjectType.WaterTank:
                float playerZPosition_8 = _playerTransform.position.z;
                if (!_isTrigger)
                {
                    if ((transform.position.z - _triggerDistance) < playerZPosition_8)
                    {
                        _isTrigger = true;
                        rigidbody.isKinematic = false;
                        // Applies a force of 100000 toward the centre at the sibling ForceNode's
                        // position rather than the centre of mass, so it also adds torque. This
                        // needs a parent that has a ForceNode child.
                        rigidbody.AddForceAtPosition((transform.position.x > 0) ? (-Vector3.right * 100000.0f) : (Vector3.right * 100000.0f), transform.parent.Find("ForceNode").position);
                    }
                }
                break;
            // #endregion

            // #region 와이어 울타리
            case ObjectManager.ObjectType.WireFence:
            case ObjectManager.ObjectType.HalfDamagedWireFence:
            case ObjectManager.ObjectType.DamagedWireFence:
                float playerZPosition_9 = _playerTransform.position.z;
                if (!_isTrigger)
                {
                    if ((transform.position.z - _triggerDistance) < playerZPosition_9)
                    {
                        _isTrigger = true;
                        rigidbody.isKinematic = false;
                    }
                }
                break;
            // #endregion

            // #region 큰 나무
            case ObjectManager.ObjectType.BigBrokenTree:
                // Measured from the character model. On trigger it plays thunder, turns on gravity
                // and physics, gives a tiny nudge, and starts the sibling Lightning effect and the
                // child Flame effect.
                float playerZPosition_10 = _playerCharacterTransform.position.z;
                if (!_isTrigger)
                {
                    if ((transform.position.z - _triggerDistance) < playerZPosition_10)
                    {
                        BackgroundManager.GetSharedInstance().PlayThunder();

                        _isTrigger = true;
                        rigidbody.useGravity = true;
                        rigidbody.isKinematic = false;
                        rigidbody.AddForce(new Vector3(0.1f,0.1f,0.1f));
                        transform.parent.Find("Lightning").particleSystem.Play();
                        transform.Find("Flame").particleSystem.Play();
                    }
                }
                break;
            // #endregion

            // #region 무덤
            case ObjectManager.ObjectType.TombStoneTrap:
                float playerZPosition_11 = _playerCharacterTransform.position.z;
                if (!_isTrigger)
                {
                    if ((transform.position.z - _triggerDistance) < playerZPosition_11)
                    {
                        // Range with integer bounds excludes 3, so one of TombStone0, TombStone1
                        // or TombStone2 is shown and moved.
                        Transform selectTrap = transform.Find("TombStone" + UnityEngine.Random.Range(0,3));
                        selectTrap.renderer.enabled = true;
                        // Eases the chosen stone toward (0, 0, 0.075) in 0.2 s; the remaining
                        // flags and null arguments are passed through to TweenManager as they are.
                        TweenManager.GetSharedInstance().PositionEase
                        (
                            selectTrap.gameObject,
                            TweenManager.EaseType.Linear,
                            new Vector3(0, 0, 0.075f),
                            0.2f,
                            true,
                            false,
                            null,
                            null
                        );
                        transform.Find("TombStoneDust").particleSystem.Play();
                        _isTrigger = true;
                    }
                }
                break;
            // #endregion

            // #region 로마 카타콤 관
            case ObjectManager.ObjectType.CatacombCasket:
                // Drop state lives on ObjectManager and is shared by every casket, so the order in
                // which caskets trigger drives the pattern.
                if (CharacterInfoManager.GetSharedInstance()._isMainMenu) return;

                float playerZPosition_12 = _playerCharacterTransform.position.z;
                if (!_isTrigger)
                {
                    if ((transform.position.z - _triggerDistance) < playerZPosition_12)
                    {
                        // Line index 0 drops only caskets at negative x, and index 2 only those at
                        // positive x. A casket on the other side is latched without falling. Each
                        // drop lowers the shared count, and at 0 the state returns to index 1 with
                        // count 2.
                        if (ObjectManager.GetSharedInstance()._catacombCasketDropLineIndex == 0)
                        {
                            if (transform.position.x < 0)
                            {
                                rigidbody.isKinematic = false;
                                Transform moveForceNode = transform.Find("ForceNode");
                                rigidbody.AddForceAtPosition(moveForceNode.forward * (30000f + UnityEngine.Random.Range(0, 10000)), moveForceNode.position);
                                // 낙하카운트 감소
                                ObjectManager.GetSharedInstance()._catacombCasketDropCount = ObjectManager.GetSharedInstance()._catacombCasketDropCount - 1;
                                // 낙하가 감소되어 초기값으로 복구된 경우
                                if (ObjectManager.GetSharedInstance()._catacombCasketDropCount <= 0)
                                {
                                    ObjectManager.GetSharedInstance()._catacombCasketDropLineIndex = 1;
                                    ObjectManager.GetSharedInstance()._catacombCasketDropCount = 2;
                                }
                                transform.Find("Dust").particleSystem.Play();
                            }
                        }
                        else if (ObjectManager.GetSharedInstance()._catacombCasketDropLineIndex == 2)
                        {
                            if (transform.position.x > 0)
                            {
                                rigidbody.isKinematic = false;
                                Transform moveForceNode = transform.Find("ForceNode");
                                rigidbody.AddForceAtPosition(moveForceNode.forward * (30000f + UnityEngine.Random.Range(0, 10000)), moveForceNode.position);
                                // 낙하카운트 감소
                                ObjectManager.GetSharedInstance()._catacombCasketDropCount = ObjectManager.GetSharedInstance()._catacombCasketDropCount - 1;
                                // 낙하가 감소되어 초기값으로 복구된 경우
                                if (ObjectManager.GetSharedInstance()._catacombCasketDropCount <= 0)
                                {
                                    ObjectManager.GetSharedInstance()._catacombCasketDropLineIndex = 1;
                                    ObjectManager.GetSharedInstance()._catacombCasketDropCount = 2;
                                }
                                transform.Find("Dust").particleSystem.Play();
                            }
                        }
                        else
                        {
                            // Middle phase: each trigger only lowers the count. After a side phase
                            // resets it to 2, it passes 1, 0 and -1, so the third trigger picks a
                            // side. Sides alternate between 2 and 0 through the left flag, and
                            // each side phase allows 5 drops.
                            ObjectManager.GetSharedInstance()._catacombCasketDropCount -= 1;
                            if (ObjectManager.GetSharedInstance()._catacombCasketDropCount < 0)
                            {
                                // 이전 낙하가 왼쪽 또는 오른쪽 낙하인 경우 중앙에서 방향을 날릭어 결정
                                ObjectManager.GetSharedInstance()._catacombCasketDropLineIndex = (ObjectManager.GetSharedInstance()._isCasketDropLineLeft)? 2 : 0;
                                ObjectManager.GetSharedInstance()._isCasketDropLineLeft = !ObjectManager.GetSharedInstance()._isCasketDropLineLeft;
                                ObjectManager.GetSharedInstance()._catacombCasketDropCount = 5;
                            }
                        }
                        // The latch is set whichever branch ran, so each casket is considered only
                        // once.
                        _isTrigger = true;
                    }
                }
                break;
            // #endregion
        }
    }
}
