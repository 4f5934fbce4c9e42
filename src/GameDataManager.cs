/*
 * Stores the game's saved progress and settings in Unity's PlayerPrefs through static get and set
 * pairs, so callers never build a key themselves. Each key is the name of a GameDataType member as
 * produced by ToString, with a bike, stage, gadget or color index appended where one value is kept
 * per item. Booleans are saved as the ints 1 and 0, and each getter supplies the value seen before
 * anything has been saved. The class keeps no fields, so reads and writes go straight to
 * PlayerPrefs in any order, and ResetGameData wipes every stored key at once.
 */
using UnityEngine;

public class GameDataManager : MonoBehaviour
{
    /// <summary>
    /// Keys come from member names, not their numeric values, so members can be reordered or added
    /// without touching saved data, but renaming one makes its stored value unreachable and its
    /// getter falls back to the default.
    /// </summary>
    private enum GameDataType
    {
        Gold,
        Cash,
        SelectedBike,
        LastPlayingStage,
        BestScore,
        BikeUnlockState,
        BikeMasterDistance,
        DailyBonusTime,
        DailyRewardRefreshTime,
        IsEasterEggGet,
        BGM_Volume,
        SFX_Volume,
        GadgetCount,
        StageUnlockIndex,
        Collection,
        NewUnlockedBikeIndex,
        NewUnlockedColorIndex,
        IsTutorialClear,
        IsLobbyTutorialClear,
        GamePlayingCount,
        IsStarterPackExpose,
        IsMasterPackExpose,
        StarterPackExposeTime,
        IsStarterPackNoti,
        IsMasterPackNoti,
        IsHoverStarTrial,
        IsMainCouponUse,
        IsPurchaseStarterPack,
        IsPurchaseMasterPack,
        RatingVersion,
        RatingCount,
        IsRestoreTipExpose,
        IsNewAvailableVersionPopup,
        LastPlayVersion,
        IsAdView,
        IsCouponUIActive,
        CurrentVersionPlayingCount,
        IsHacker,
        BikeColorUnlockState,
        DailyQuestToday,
        DailyQuestActiveTime,
        BikeColorSelectedIndex,
        IsDailyQuestFirstAction,
        FirstDailyQuestClearTime,
    }

    /// <summary>
    /// Gold, like the other counters, is a plain int starting at 0; neither GetGold nor SetGold
    /// clamps it or checks for negative values.
    /// </summary>
    public static int GetGold()
    {
        return PlayerPrefs.GetInt(GameDataType.Gold.ToString(), 0);
    }

    public static void SetGold(int gold)
    {
        PlayerPrefs.SetInt(GameDataType.Gold.ToString(), gold);
    }

    public static int GetCash()
    {
        return PlayerPrefs.GetInt(GameDataType.Cash.ToString(), 0);
    }

    public static void SetCash(int cash)
    {
        PlayerPrefs.SetInt(GameDataType.Cash.ToString(), cash);
    }

    /// <summary>
    /// Index 0 is the bike returned when nothing was saved, which matches bike 0 always reading as
    /// owned in GetBikeUnlockState.
    /// </summary>
    public static int GetSelectedBikeIndex()
    {
        return PlayerPrefs.GetInt(GameDataType.SelectedBike.ToString(), 0);
    }

    public static void SetSelectedBikeIndex(int index)
    {
        PlayerPrefs.SetInt(GameDataType.SelectedBike.ToString(), index);
    }

    public static int GetLastPlayingStageIndex()
    {
        return PlayerPrefs.GetInt(GameDataType.LastPlayingStage.ToString(), 0);
    }

    public static void SetLastPlayingStageIndex(int index)
    {
        PlayerPrefs.SetInt(GameDataType.LastPlayingStage.ToString(), index);
    }

    public static int GetBestScore()
    {
        return PlayerPrefs.GetInt(GameDataType.BestScore.ToString(), 0);
    }

    public static void SetBestScore(int bestScore)
    {
        PlayerPrefs.SetInt(GameDataType.BestScore.ToString(), bestScore);
    }

    /// <summary>
    /// Reads one key per bike, e.g. bike 3 uses key BikeUnlockState3, and casts the stored int
    /// straight to the enum without a range check.
    /// </summary>
    public static ShopUIController.BikeUnlockState GetBikeUnlockState(int bikeIndex)
    {
        ShopUIController.BikeUnlockState state = (ShopUIController.BikeUnlockState)PlayerPrefs.GetInt(GameDataType.BikeUnlockState.ToString() + bikeIndex, 0);
        // 첫번째 자전거는 항상 오너이다.
        if (bikeIndex == 0)
        {
            // A stored 0 is what a never-saved bike reads as; for bike 0 both that and Unlock are
            // promoted to Own, while any other stored state, including an int outside the enum, is
            // returned unchanged.
            if (state == 0 || state == ShopUIController.BikeUnlockState.Unlock)
            {
                return ShopUIController.BikeUnlockState.Own;
            }
        }
        return state;
    }

    /// <summary>
    /// Writes only the raw state, so bike 0 saved as Unlock still reads back as Own.
    /// </summary>
    public static void SetBikeUnlockState(int bikeIndex, ShopUIController.BikeUnlockState state)
    {
        PlayerPrefs.SetInt(GameDataType.BikeUnlockState.ToString() + bikeIndex, (int)state);
    }

    /// <summary>
    /// Per-bike key such as BikeMasterDistance2; each bike starts at 0.
    /// </summary>
    public static int GetBikeMasterDistance(int bikeIndex)
    {
        return PlayerPrefs.GetInt(GameDataType.BikeMasterDistance.ToString() + bikeIndex, 0);
    }

    public static void SetBikeMasterDistance(int bikeIndex, int distance)
    {
        PlayerPrefs.SetInt(GameDataType.BikeMasterDistance.ToString() + bikeIndex, distance);
    }

    /// <summary>
    /// Unlike the other counters this defaults to 1 when never saved.
    /// </summary>
    public static int GetDailyBonusTime()
    {
        return PlayerPrefs.GetInt(GameDataType.DailyBonusTime.ToString(), 1);
    }

    public static void SetDailyBonusTime(int time)
    {
        PlayerPrefs.SetInt(GameDataType.DailyBonusTime.ToString(), time);
    }

    /// <summary>
    /// Times are kept as strings and read back as the text "0" when unset; parsing them is left to
    /// the caller.
    /// </summary>
    public static string GetDailyRewardRefreshTime()
    {
        return PlayerPrefs.GetString(GameDataType.DailyRewardRefreshTime.ToString(), "0");
    }

    public static void SetDailyRewardRefreshTime(string time)
    {
        PlayerPrefs.SetString(GameDataType.DailyRewardRefreshTime.ToString(), time);
    }

    /// <summary>
    /// Any nonzero stored int counts as true here, whereas getters further down that compare with 1
    /// treat only 1 as true; the setters only ever write 0 or 1, so both forms agree for values
    /// saved through this class.
    /// </summary>
    public static bool GetIsEasterEggGet()
    {
        return PlayerPrefs.GetInt(GameDataType.IsEasterEggGet.ToString(), 0) == 0 ? false : true;
    }

    public static void SetIsEasterEggGet(bool isGet)
    {
        PlayerPrefs.SetInt(GameDataType.IsEasterEggGet.ToString(), isGet ? 1 : 0);
    }

    /// <summary>
    /// Both volumes start at 0.5 and the stored float is returned without clamping to any range.
    /// </summary>
    public static float GetBGM_Volume()
    {
        return PlayerPrefs.GetFloat(GameDataType.BGM_Volume.ToString(), 0.5f);
    }

    public static void SetBGM_Volume(float volume)
    {
        PlayerPrefs.SetFloat(GameDataType.BGM_Volume.ToString(), volume);
    }

    public static float GetSFX_Volume()
    {
        return PlayerPrefs.GetFloat(GameDataType.SFX_Volume.ToString(), 0.5f);
    }

    public static void SetSFX_Volume(float volume)
    {
        PlayerPrefs.SetFloat(GameDataType.SFX_Volume.ToString(), volume);
    }

    /// <summary>
    /// One count per gadget index, e.g. GadgetCount1, each starting at 0.
    /// </summary>
    public static int GetGadgetCount(int index)
    {
        return PlayerPrefs.GetInt(GameDataType.GadgetCount.ToString() + index, 0);
    }

    public static void SetGadgetCount(int index, int count)
    {
        PlayerPrefs.SetInt(GameDataType.GadgetCount.ToString() + index, count);
    }

    /// <summary>
    /// A single index for stage progress, 0 when nothing was saved.
    /// </summary>
    public static int GetStageUnlockIndex()
    {
        return PlayerPrefs.GetInt(GameDataType.StageUnlockIndex.ToString(), 0);
    }

    public static void SetStageUnlockIndex(int index)
    {
        PlayerPrefs.SetInt(GameDataType.StageUnlockIndex.ToString(), index);
    }

    /// <summary>
    /// The key joins the stage and the collection item type's name, e.g. stage 2 reads a key
    /// starting Collection2_ followed by that member name, so each stage keeps a separate flag per
    /// item type.
    /// </summary>
    public static bool GetIsCollection(int stageIndex, CollectionItemController.CollectionItemType collType)
    {
        return PlayerPrefs.GetInt(GameDataType.Collection.ToString() + stageIndex + "_" + collType.ToString(), 0) == 0 ? false : true;
    }

    public static void SetIsCollection(int stageIndex, CollectionItemController.CollectionItemType collType, bool isOwn)
    {
        PlayerPrefs.SetInt(GameDataType.Collection.ToString() + stageIndex + "_" + collType.ToString(), isOwn ? 1 : 0);
    }

    public static int GetNewUnlockedBikeIndex()
    {
        return PlayerPrefs.GetInt(GameDataType.NewUnlockedBikeIndex.ToString(), 0);
    }

    /// <summary>
    /// Always writes both keys, so omitting bikeColor resets the stored color to 0 even if another
    /// color was saved before; GetNewUnlockedBikeIndex and GetNewUnlockedBikeColor read them back
    /// separately.
    /// </summary>
    public static void SetNewUnlockedBikeIndex(int bikeIndex, int bikeColor = 0)
    {
        PlayerPrefs.SetInt(GameDataType.NewUnlockedBikeIndex.ToString(), bikeIndex);
        PlayerPrefs.SetInt(GameDataType.NewUnlockedColorIndex.ToString(), bikeColor);
    }

    public static int GetNewUnlockedBikeColor()
    {
        return PlayerPrefs.GetInt(GameDataType.NewUnlockedColorIndex.ToString(), 0);
    }

    public static bool GetIsTutorialClear()
    {
        return PlayerPrefs.GetInt(GameDataType.IsTutorialClear.ToString(), 0) == 0 ? false : true;
    }

    public static void SetIsTutorialClear(bool isClear)
    {
        PlayerPrefs.SetInt(GameDataType.IsTutorialClear.ToString(), isClear ? 1 : 0);
    }
    public static void SetIsLobbyTutorialClear(bool isClear)
    {
        PlayerPrefs.SetInt(GameDataType.IsLobbyTutorialClear.ToString(), isClear ? 1 : 0);
    }

    public static bool GetIsLobbyTutorialClear()
    {
        return PlayerPrefs.GetInt(GameDataType.IsLobbyTutorialClear.ToString(), 0) == 0 ? false : true;
    }

    /// <summary>
    /// Total play count; the counter written by SetCurrentVersionPlayCount lives under a different
    /// key and is not changed here.
    /// </summary>
    public static void SetGamePlayingCount(int count)
    {
        PlayerPrefs.SetInt(GameDataType.GamePlayingCount.ToString(), count);
    }

    public static int GetGamePlayingCount()
    {
        return PlayerPrefs.GetInt(GameDataType.GamePlayingCount.ToString(), 0);
    }

    public static void SetIsStarterPackExpose(bool isExpose)
    {
        PlayerPrefs.SetInt(GameDataType.IsStarterPackExpose.ToString(), isExpose ? 1 : 0);
    }

    public static bool GetIsStarterPackExpose()
    {
        return PlayerPrefs.GetInt(GameDataType.IsStarterPackExpose.ToString(), 0) == 0 ? false : true;
    }

    public static void SetIsMasterPackExpose(bool isExpose)
    {
        PlayerPrefs.SetInt(GameDataType.IsMasterPackExpose.ToString(), isExpose ? 1 : 0);
    }

    public static bool GetIsMasterPackExpose()
    {
        return PlayerPrefs.GetInt(GameDataType.IsMasterPackExpose.ToString(), 0) == 0 ? false : true;
    }

    /// <summary>
    /// Stored as a string like the other times; GetStarterPackExposeTime returns "0" until this is
    /// first called.
    /// </summary>
    public static void SetStarterPackExposeTime(string exposeTime)
    {
        PlayerPrefs.SetString(GameDataType.StarterPackExposeTime.ToString(), exposeTime);
    }

    public static string GetStarterPackExposeTime()
    {
        return PlayerPrefs.GetString(GameDataType.StarterPackExposeTime.ToString(), "0");
    }

    public static void SetIsStarterPackNoti(bool isNoti)
    {
        PlayerPrefs.SetInt(GameDataType.IsStarterPackNoti.ToString(), isNoti ? 1 : 0);
    }

    /// <summary>
    /// Defaults to 1, so starter pack notifications read as on until a false is saved.
    /// </summary>
    public static bool GetIsStarterPackNoti()
    {
        return PlayerPrefs.GetInt(GameDataType.IsStarterPackNoti.ToString(), 1) == 0 ? false : true;
    }

    public static void SetIsMasterPackNoti(bool isNoti)
    {
        PlayerPrefs.SetInt(GameDataType.IsMasterPackNoti.ToString(), isNoti ? 1 : 0);
    }

    public static bool GetIsMasterPackNoti()
    {
        // Same default of on as the starter pack flag, but only an exact 1 counts as true.
        return PlayerPrefs.GetInt(GameDataType.IsMasterPackNoti.ToString(), 1) == 1 ? true : false;
    }

    public static void SetIsHoverStarTrial(bool isTrial)
    {
        PlayerPrefs.SetInt(GameDataType.IsHoverStarTrial.ToString(), isTrial ? 1 : 0);
    }

    public static bool GetIsHoverStarTrial()
    {
        return PlayerPrefs.GetInt(GameDataType.IsHoverStarTrial.ToString(), 0) == 1 ? true : false;
    }

    public static void SetIsPurchaseStarterPack(bool isPurchase)
    {
        PlayerPrefs.SetInt(GameDataType.IsPurchaseStarterPack.ToString(), isPurchase ? 1 : 0);
    }

    public static bool GetIsPurchaseStarterPack()
    {
        return PlayerPrefs.GetInt(GameDataType.IsPurchaseStarterPack.ToString(), 0) == 1 ? true : false;
    }

    public static void SetIsPurchaseMasterPack(bool isPurchase)
    {
        PlayerPrefs.SetInt(GameDataType.IsPurchaseMasterPack.ToString(), isPurchase ? 1 : 0);
    }

    public static bool GetIsPurchaseMasterPack()
    {
        return PlayerPrefs.GetInt(GameDataType.IsPurchaseMasterPack.ToString(), 0) == 1 ? true : false;
    }

    public static void SetIsRestoreTipExpose(bool isExpose)
    {
        PlayerPrefs.SetInt(GameDataType.IsRestoreTipExpose.ToString(), isExpose ? 1 : 0);
    }

    public static bool GetIsRestoreTipExpose()
    {
        return PlayerPrefs.GetInt(GameDataType.IsRestoreTipExpose.ToString(), 0) == 1 ? true : false;
    }

    public static void SetIsNewAvailablePopup(bool isPopup)
    {
        PlayerPrefs.SetInt(GameDataType.IsNewAvailableVersionPopup.ToString(), isPopup ? 1 : 0);
    }

    public static bool GetIsNewAvailablePopup()
    {
        return PlayerPrefs.GetInt(GameDataType.IsNewAvailableVersionPopup.ToString(), 0) == 1 ? true : false;
    }

    /// <summary>
    /// Stored as given; nothing here compares it with LastPlayVersion or any other version.
    /// </summary>
    public static void SetRatingVersion(string strVersion)
    {
        PlayerPrefs.SetString(GameDataType.RatingVersion.ToString(), strVersion);
    }

    public static string GetRatingVersion()
    {
        return PlayerPrefs.GetString(GameDataType.RatingVersion.ToString(), string.Empty);
    }

    public static void SetRatingCount(int count)
    {
        PlayerPrefs.SetInt(GameDataType.RatingCount.ToString(), count);
    }

    public static int GetRatingCount()
    {
        return PlayerPrefs.GetInt(GameDataType.RatingCount.ToString(), 0);
    }

    /// <summary>
    /// Deletes every PlayerPrefs key, not just the GameDataType ones, after which each getter here
    /// returns its default, bike 0 reads as Own and both volumes return to 0.5.
    /// </summary>
    public static void ResetGameData()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void SetLastPlayVersion(string version)
    {
        PlayerPrefs.SetString(GameDataType.LastPlayVersion.ToString(), version);
    }

    /// <summary>
    /// Returns "1.0" when no version was ever saved.
    /// </summary>
    public static string GetLastPlayingVersion()
    {
        return PlayerPrefs.GetString(GameDataType.LastPlayVersion.ToString(), "1.0" );
    }

    public static void SetIsAdView(bool isView)
    {
        PlayerPrefs.SetInt(GameDataType.IsAdView.ToString(), isView ? 1 : 0);
    }

    public static bool GetIsAdView()
    {
        return PlayerPrefs.GetInt(GameDataType.IsAdView.ToString(), 0) == 1 ? true : false;
    }

    public static void SetIsCouponUIActive(bool isActive)
    {
        PlayerPrefs.SetInt(GameDataType.IsCouponUIActive.ToString(), isActive ? 1 : 0);
    }

    public static bool GetIsCouponUIActive()
    {
        // Coupon UI counts as active until a false is saved.
        int defaultValue = 1;
        return PlayerPrefs.GetInt(GameDataType.IsCouponUIActive.ToString(), defaultValue) == 1 ? true : false;
    }

    public static void SetCurrentVersionPlayCount(int count)
    {
        PlayerPrefs.SetInt(GameDataType.CurrentVersionPlayingCount.ToString(), count);
    }

    public static int GetCurrentVersionPlayCount()
    {
        return PlayerPrefs.GetInt(GameDataType.CurrentVersionPlayingCount.ToString(), 0);
    }

    public static void SetIsHacker(bool isHacker)
    {
        PlayerPrefs.SetInt(GameDataType.IsHacker.ToString(), isHacker ? 1 : 0);
    }

    public static bool GetIsHacker()
    {
        return PlayerPrefs.GetInt(GameDataType.IsHacker.ToString(), 0) == 1 ? true : false;
    }

    /// <summary>
    /// Keyed by bike and color, e.g. bike 1 color 2 uses BikeColorUnlockState1_2; the underscore
    /// keeps pairs such as 1,12 and 11,2 from sharing a key.
    /// </summary>
    public static void SetBikeColorUnlockState(int bikeIndex, int colorIndex, bool state)
    {
        PlayerPrefs.SetInt(GameDataType.BikeColorUnlockState.ToString() + bikeIndex + "_" + colorIndex, state ? 1 : 0);
    }

    public static bool GetBikeColorUnlockState(int bikeIndex, int colorIndex)
    {
        return PlayerPrefs.GetInt(GameDataType.BikeColorUnlockState.ToString() + bikeIndex + "_" + colorIndex, 0) == 1 ? true : false;
    }

    /// <summary>
    /// Plain int defaulting to 0, kept apart from the string time saved by SetDailyQuestActiveTime.
    /// </summary>
    public static void SetDailyQuestToday(int day)
    {
        PlayerPrefs.SetInt(GameDataType.DailyQuestToday.ToString(), day);
    }

    public static int GetDailyQuestToday()
    {
        return PlayerPrefs.GetInt(GameDataType.DailyQuestToday.ToString(), 0);
    }

    public static void SetDailyQuestActiveTime(string time)
    {
        PlayerPrefs.SetString(GameDataType.DailyQuestActiveTime.ToString(), time);
    }

    public static string GetDailyQuestActiveTime()
    {
        return PlayerPrefs.GetString(GameDataType.DailyQuestActiveTime.ToString(), "0");
    }

    /// <summary>
    /// Per-bike key without a separator, e.g. BikeColorSelectedIndex4; each bike starts on color 0.
    /// </summary>
    public static void SetBikeColorSelectedIndex(int bikeIndex, int colorIndex)
    {
        PlayerPrefs.SetInt(GameDataType.BikeColorSelectedIndex.ToString() + bikeIndex, colorIndex);
    }

    public static int GetBikeColorSelectedIndex(int bikeIndex)
    {
        return PlayerPrefs.GetInt(GameDataType.BikeColorSelectedIndex.ToString() + bikeIndex, 0);
    }

    public static void SetIsDailyQuestFirstAction(bool isFirst)
    {
        PlayerPrefs.SetInt(GameDataType.IsDailyQuestFirstAction.ToString(), isFirst ? 1 : 0);
    }

    /// <summary>
    /// Reads false until true is saved, since only an exact 1 counts.
    /// </summary>
    public static bool GetIsDailyQuestFirstAction()
    {
        return PlayerPrefs.GetInt(GameDataType.IsDailyQuestFirstAction.ToString(), 0) == 1 ? true : false;
    }

    public static void SetFirstDailyQuestClearTime(string clearTime)
    {
        PlayerPrefs.SetString(GameDataType.FirstDailyQuestClearTime.ToString(), clearTime);
    }

    public static string GetFirstDailyQuestClearTime()
    {
        return PlayerPrefs.GetString(GameDataType.FirstDailyQuestClearTime.ToString(), "0");
    }

}
