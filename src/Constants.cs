/*
 * Holds the game's fixed tuning and content tables as static fields of one class, reached through
 * the class name. Many tables are parallel arrays: entries at the same index across a group of
 * arrays describe one item, so resizing a group means changing each of its arrays together,
 * keeping length and order. Map lighting tables have seven entries, matching _stageCount and
 * _stageName, and bike tables have six, matching _bikeCount. readonly only stops an array
 * reference from being replaced, so elements can still be written at run time.
 */
using UnityEngine;

public class Constants
{
    
    #region IAP Product ID
    /// <summary>
    /// Each pack or cash item has three store IDs, one per store suffix in the field names; the iOS
    /// and Google Play strings differ in letter case, so each is stored whole rather than derived
    /// from another.
    /// </summary>
    public static readonly string _starterPackProductId_iOS = "com.briverio.RushStar.IAP.STARTER";
    public static readonly string _starterPackProductId_GooglePlay = "com.briverio.rushstar.iap.starter";
    public static readonly string _starterPackProductId_Naver = "1000014676";

    public static readonly string _masterPackProductId_iOS = "com.briverio.RushStar.IAP.MASTER";
    public static readonly string _masterPackProductId_GooglePlay = "com.briverio.rushstar.iap.master";
    public static readonly string _masterPackProductId_Naver = "1000014677";

    public static readonly string _cash_S_ProductId_iOS = "com.briverio.RushStar.IAP.CASH_S";
    public static readonly string _cash_S_ProductId_GooglePlay = "com.briverio.rushstar.iap.cash_s";
    public static readonly string _cash_S_ProductId_Naver = "1000014678";

    public static readonly string _cash_L_ProductId_iOS = "com.briverio.RushStar.IAP.CASH_L";
    public static readonly string _cash_L_ProductId_GooglePlay = "com.briverio.rushstar.iap.cash_l";
    public static readonly string _cash_L_ProductId_Naver = "1000014679";
    #endregion IAP Product ID

    #region GooglePlayServices
    /// <summary>
    /// The first entry is empty and six IDs follow at indices 1 to 6, giving seven entries in all.
    /// </summary>
    public static readonly string[] _achievementId = new string[]
        {
            "",
            "CgkImJTOzfgdEAIQAg", "CgkImJTOzfgdEAIQAw",
            "CgkImJTOzfgdEAIQBA", "CgkImJTOzfgdEAIQBQ", 
            "CgkImJTOzfgdEAIQBg", "CgkImJTOzfgdEAIQBw"
        };
    #endregion GooglePlayServices

	#region Map

	/// <summary>
	/// The camera's starting local offset from its parent is 7 units up and 10 units back along
	/// negative z.
	/// </summary>
	public static readonly Vector3 _startCameraLocalPosition = new Vector3 (0, 7,  -10);
    /// <summary>
    /// Euler angles are in degrees; the start view pitches 10 degrees about x and the fever view 5,
    /// with no yaw or roll.
    /// </summary>
    public static readonly Quaternion _startCameraRotation = Quaternion.Euler(10, 0, 0);
    public static readonly Quaternion _feverCameraRotation = Quaternion.Euler(5, 0, 0);

    /// <summary>
    /// Channels are written as 0–255 values and divided by 255f into Unity's 0–1 float range, so
    /// 242/255f is about 0.949; alpha is 1 in every entry.
    /// </summary>
    public static readonly Color[] _fogColor = new Color[]
        {
            new Color(242/255f , 231/255f , 224/255f , 1f),
            new Color(53/255f  , 88/255f  , 54/255f  , 1f),
            new Color(242/255f , 231/255f , 224/255f , 1f),
            new Color(96/255f  , 24/255f  , 8/255f   , 1f),
            new Color(225/255f , 225/255f , 225/255f , 1f),
            new Color(114/255f , 119/255f , 206/255f , 1f),
            new Color(14/255f , 16/255f , 21/255f , 1f)
        };

    /// <summary>
    /// One density per fog colour; the largest, 0.06 at index 4, is six times the 0.01 used at
    /// indices 0, 2 and 5.
    /// </summary>
    public static readonly float[] _fogDensity = new float[]
        {
            0.01f , 0.025f , 0.01f , 0.015f , 0.06f , 0.01f , 0.02f
        };

    /// <summary>
    /// Six of the seven rotations are identical, and only index 5 uses (50, 20, 0).
    /// </summary>
    public static readonly Quaternion[] _directionalLightRot = new Quaternion[]
        {
            Quaternion.Euler(44 , 6.2f , 0) ,
            Quaternion.Euler(44 , 6.2f , 0) ,
            Quaternion.Euler(44 , 6.2f , 0) ,
            Quaternion.Euler(44 , 6.2f , 0) ,
            Quaternion.Euler(44 , 6.2f , 0) ,
            Quaternion.Euler(50 , 20 , 0) ,
            Quaternion.Euler(44 , 6.2f , 0)
        };

    /// <summary>
    /// Indices 3 and 6 are false, and at those same indices the intensity below is 0 and the light
    /// colour is black, so these three arrays agree on which entries have no directional light.
    /// </summary>
    public static readonly bool[] _isDirectionLightEnabled = new bool[]
        {
            true , true , true , false , true , true , false
        };

    public static readonly float[] _directionalLightIntensity = new float[]
        {
            0.5f , 0.1f , 0.5f , 0 , 0.1f , 0.8f , 0
        };

    /// <summary>
    /// Indices 3 and 4 have zero shadow strength, while index 6 has 0.5 even though its directional
    /// light is disabled above.
    /// </summary>
    public static readonly float[] _shadowStrength = new float[]
        {
            0.6f , 0.5f , 0.6f , 0f , 0f , 0.6f , 0.5f
        };

    public static readonly Color[] _directionalLightColor = new Color[]
        {
            new Color(255/255f , 248/255f , 212/255f , 1f),
            new Color(255/255f , 248/255f , 212/255f , 1f),
            new Color(255/255f , 248/255f , 212/255f , 1f),
            new Color(0/255f   , 0/255f   , 0/255f   , 1f),
            new Color(255/255f , 248/255f , 212/255f , 1f),
            new Color(255/255f , 212/255f , 219/255f , 1f),
            new Color(0/255f   , 0/255f   , 0/255f   , 1f)
        };

    /// <summary>
    /// Same 0–255 to 0–1 conversion as the fog table, one ambient colour per entry.
    /// </summary>
    public static readonly Color[] _ambientLightColor = new Color[]
        {
            new Color(51/255f  , 51/255f  , 51/255f  , 1f),
            new Color(124/255f , 130/255f , 137/255f , 1f),
            new Color(51/255f  , 51/255f  , 51/255f  , 1f),
            new Color(244/255f , 231/255f , 229/255f , 1f),
            new Color(231/255f , 231/255f , 231/255f , 1f),
            new Color(51/255f  , 51/255f  , 51/255f  , 1f),
            new Color(99/255f  , 104/255f , 124/255f , 1f)
        };
	#endregion Map

    #region Shop
    public static readonly int[] _iapGoldAmount = new int[]
        {
            2000, 50000
        };

    public static readonly int[] _iapCashAmount = new int[]
        {
            20, 400
        };

    /// <summary>
    /// Written as products so the thousands stand out: 5 * 1000 is 5000 gold here, and the master
    /// pack's 50 * 1000 is 50000.
    /// </summary>
    public static readonly int _starterPackGoldAmount = 5 * 1000;
    public static readonly int _starterPackCashAmount = 20;

    public static readonly int _masterPackGoldAmount = 50 * 1000;
    public static readonly int _masterPackCashAmount = 200;
    #endregion Shop

    #region SignAndCoupon
    /// <summary>
    /// Eight codes; a coupon's rewards and its start and end values sit at the same index in the
    /// seven arrays that follow, so all eight arrays must stay the same length and order.
    /// </summary>
    public static readonly string[] _couponCode = new string[]
        {
            "MXE2LA1DVKWE83KD", "RASFVSC2S5F6V92V", "JH2XVB8SLJ4A2UIA",
            "MCMXC9XADD3UJQW6", "NYJF39DAU7HDAV4R", "RUSHSTARXMAS2015",
            "BGU83PRTEHKK47QW", "TM2MBWER79FG4LOV"
        };

    /// <summary>
    /// Every gold entry is 0, while all but the last coupon have a non-zero cash entry.
    /// </summary>
    public static readonly int[] _couponGoldReward = new int[]
        {
			0, 0, 0, 0, 0, 0, 0, 0
        };

    public static readonly int[] _couponCashReward = new int[]
        {
            10, 10, 10, 10, 10, 100, 10, 0
        };

    /// <summary>
    /// Dates are split by field: entry i starts at (_couponStartYear[i], _couponStartMonth[i],
    /// _couponStartDay[i]) and ends at the matching values from the three End arrays.
    /// </summary>
    public static readonly int[] _couponStartYear = new int[]
        {
            2015, 2015, 2015, 2015, 2015, 2015, 2016, 2015
        };
    public static readonly int[] _couponEndYear = new int[]
        {
            2015, 2015, 2015, 2015, 2015, 2015, 2016, 2015
        };
    public static readonly int[] _couponStartMonth = new int[]
        {
            8, 9, 10, 11, 12, 12, 1, 2
		};
    public static readonly int[] _couponEndMonth = new int[]
        {
            8, 9, 10, 11, 12, 12, 1, 9
        };
    public static readonly int[] _couponStartDay = new int[]
        {
            1, 1, 1, 1, 1, 24, 1, 1
        };
    public static readonly int[] _couponEndDay = new int[]
        {
            31, 30, 31, 30, 31, 25, 31, 30
        };

    #endregion SignAndCoupon

    #region Player
    public static readonly string _aniNameRun = "run_front";
    public static readonly string _aniNameLeftRun = "run_left";
    public static readonly string _aniNameRightRun = "run_right";

    /// <summary>
    /// Ten entries but only eight distinct clips, because the last two repeat trick_0 and trick_1.
    /// </summary>
    public static readonly string[] _aniNameTrickJumping = new string[]
        {"trick_0" , "trick_1" , "trick_2" ,
            "trick_3" , "trick_4" , "trick_5" ,
            "trick_6" , "trick_7" , "trick_0" , "trick_1"
        };

    public static readonly string _aniNameBurn = "run_burn";
    public static readonly string _aniNameSpin = "run_rotate";
    public static readonly string _aniNameDamage = "run_damage";

    public static readonly string _aniNameLeftStagger = "run_left_stagger";
    public static readonly string _aniNameRightStagger = "run_right_stagger";

    public static readonly string _aniNameLookRight = "run_right_look";
    public static readonly string _aniNameLookLeft = "run_left_look";

    public static readonly string[] _aniNameCheer = new string[]
        {
            "run_cheer" , "run_cheer_2" , "run_cheer_3"
        };

    public static readonly string _aniNameWheelie = "run_idle";
    public static readonly string[] _aniNameGhostRidicule = new string[]
        {"run_Dummyman_emotion_1" , "run_Dummyman_emotion_2" ,
            "run_Dummyman_emotion_3" , "run_Dummyman_emotion_4" };
    
    /// <summary>
    /// Each player table has seven entries whose values rise with index, except the last, which
    /// repeats the first: 100 HP, boost 3, velocity 31.12 and handle 23.
    /// </summary>
    public static readonly int[] _playerMaxHp = new int[]
        {
            100 , 150 , 200 , 250 , 300 , 400 , 100
        };

    public static readonly float[] _playerBoostDuration = new float[]
        {
            3 , 3.5f , 4 , 5 , 6 , 7 , 3
        };

    public static readonly float[] _playerMaxVelocity = new float[]
        {
            31.12f , 32.223f , 33.334f , 34.723f , 36.112f , 37.5f , 31.12f
        };

    /// <summary>
    /// Fever velocity 60 is well above the highest max velocity of 37.5; the test value 360 is six
    /// times it, and the truck and sky fever values are both 50.
    /// </summary>
    public static readonly float _playerFeverVelocity = 60;
    public static readonly float _playerTestFeverVelocity = 360;
    public static readonly float _playerFeverTruckVelocity = 50;
    public static readonly float _playerSkyFeverVelocity = 50;

    public static readonly float[] _playerHandle = new float[]
        {
            23 , 24.5f , 27 , 30 , 33 , 36 , 23
        };
    #endregion Player

    #region Stage
    /// <summary>
    /// Must equal the seven entries of _stageName and of each map lighting table.
    /// </summary>
    public static readonly int _stageCount = 7;

    public static readonly string[] _stageName = new string[]
        {
            "WHEAT FIELD" , "JUNGLE FOREST" , "EXPRESS RAILWAY" ,
            "VOLCANO TUNNEL" , "SNOW STORM" , "HALLOWEEN FESTIVAL" ,
            "CHALLENGE ROAD"
        };
    #endregion Stage

    #region Bike
    /// <summary>
    /// Must equal the six entries of every table in this region and of _bikeColorCount.
    /// </summary>
    public static readonly int _bikeCount = 6;

    public static readonly string[] _bikeName = new string[]
        {
            "MAGNUM 1980" , "GREEN MONSTER" , "RED SPIRIT 7" ,
            "BLACK STORM" , "LIGHT MAGIC" , "HOVER STAR 9"
        };

    /// <summary>
    /// 10 * 1000 through 1000 * 1000 give 10000 to 1000000, well inside int range; index 0 also has
    /// an unlock price and buy price of 0.
    /// </summary>
    public static readonly int[] _bikeRequiredMasterDistance = new int[]
        {
            10 * 1000, 40 * 1000 , 100 * 1000 ,
            300 * 1000, 500 * 1000 , 1000 * 1000    
        };

    public static readonly int[] _bikeUnlockPrice = new int[]
        {	
            0 , 6 , 30 , 160 , 400 , 800
        };

    public static readonly int[] _bikeBuyPrice = new int[]
        {
            0 , 1500 , 7000 , 40 * 1000 , 120 * 1000 , 200 * 1000
        };
    #endregion Bike

    #region Quest

    #region Daily Mission

    /// <summary>
    /// Eleven missions matched by index across _missionText, _missionClearCount, _isGoldReward and
    /// _reward; for example index 0 is JUMP with count 10 and a gold reward of 500, while index 3
    /// is BAG OF GOLD with count 10 and a non-gold reward of 5.
    /// </summary>
    public static readonly string[] _missionText = new string[]
        {
            "JUMP" , "JUMP" , "BAG OF GOLD" , "BAG OF GOLD" , "CURSED" , "CURSED" ,
            "BOOST" , "BOOST" , "GOLD" , "GOLD" , "REVIVE"
        };

    public static readonly int[] _missionClearCount = new int[]
        {
            10 , 20 , 5 , 10 , 2 , 5 , 4 , 8 , 1000 , 5000 , 5
        };

    public static readonly bool[] _isGoldReward = new bool[]
        {
            true , true , true , false , true , true , true , false , false , false , false
        };

    public static readonly int[] _reward = new int[]
        {
            500 , 2000 , 500 , 5 , 500 , 2000 , 1000 , 5 , 1 , 5 , 62
        };

    #endregion Daily Mission

    #region Daily Collection

    /// <summary>
    /// Three arrays of seven matched by index: index 0 needs a count of 2 with flag true and amount
    /// 1000, while index 6 needs 5 with flag false and amount 10.
    /// </summary>
    public static readonly int[] _collectionCount = new int[]
        {
            2 , 2 , 3 , 3 , 4 , 4 , 5
        };

    public static readonly bool[] _isCollectionRewardType = new bool[]
        {
            true , true , false , false , false , false , false
        };

    public static readonly int[] _collectionReward = new int[]
        {
            1000 , 1000 , 2 , 2 , 5 , 5 , 10
        };

    #endregion Daily Collection

    #region Daily Reward

    /// <summary>
    /// Five entries matched by index with the amounts below; true entries carry 1000, 5000 and
    /// 10000, and false entries carry 5 and 10.
    /// </summary>
    public static readonly bool[] _dailyRewardType = new bool[]
        {
            true, false, true, true, false
        };

    public static readonly int[] _dailyRewardAmout = new int[]
        {
            1000, 5, 5000, 10000 , 10
        };

    #endregion Daily Reward

    #region Daily Remaster Reward

    /// <summary>
    /// Six entries matched by index with _reMasterReward and _reMasterDistance; 10*1000 = 10000
    /// pairs with 200 and flag true, and 100*1000 = 100000 pairs with 5 and flag false.
    /// </summary>
    public static readonly bool[] _reMasterRewardType = new bool[]
        {
            true , true , true , true , false , false
        };

    public static readonly int[] _reMasterReward = new int[]
        {
            200 , 500 , 1000 , 2000 , 2 , 5
        };

    public static readonly int[] _reMasterDistance = new int[]
        {
            10*1000 , 20*1000 , 30*1000 , 50*1000 , 70*1000 , 100*1000
        };

    #endregion Daily Remaster Reward

    #endregion Quest

    #region Score Market
    /// <summary>
    /// Four gadgets matched by index; where this flag is true the price is 3000 or 6000, otherwise
    /// 15 or 20, and _gadgetBundleCount is 3 for all four.
    /// </summary>
    public static readonly bool[] _isGadgetPriceTypeCoin = new bool[]
        {
            true , false , true , false
        };

    public static readonly int[] _gadgetPrice = new int[]
        {
            3000 , 15 , 6000 , 20
        };

    public static readonly int[] _gadgetBundleCount = new int[]
        {
            3 , 3 , 3 , 3
        };

    /// <summary>
    /// The large potion's 200 is four times the small potion's 50.
    /// </summary>
    public static readonly int _smallPotionRegenAmount = 50;
    public static readonly int _largePotionRegenAmount = 200;
    #endregion Score Market

    #region Revive
    /// <summary>
    /// Five costs, each double the one before, from 2 to 32.
    /// </summary>
    public static readonly int[] _reviveCost = new int[]
        {
            2 , 4 , 8 , 16 , 32
        };
	#endregion Revive

    #region Weekly Quest
    /// <summary>
    /// Thirty entries in each of these three arrays, matched by flat index; the line breaks group
    /// them differently in each array, so count positions, not rows: index 6 is progress 1000,
    /// reward 500, gold flag true.
    /// </summary>
    public static readonly int[] _dailyQuestRequiredProgress = new int[]
        {
            1,
            100 , 1 , 1 , 1, 1 ,
            1000 , 1 , 1 , 1, 1 ,
            2000 , 1 , 1 , 2 , 1 ,
            1 , 3000 , 1 , 1, 1 , 3 ,
            5000 , 1 , 1, 1 , 1 ,
            1 , 1 , 1
        };

    public static readonly int[] _dailyQuestReward = new int[]
        {
            300,
            2 , 500 , 300 , 5 , 300 , 500 ,
            700 , 5 , 100 , 500 , 800 ,
            1000 , 10 , 1000 , 10 , 1200 ,
            1500 , 10 , 200 , 2000 , 3000 , 3500 , 
            20 , 4000 , 2000 , 5000 , 20 ,
            20 , 1
        };

    public static readonly bool[] _isDailyQuestRewardGold = new bool[]
        {
            true,
            false , true , true , false , true , true ,
            true , false , false , true , true ,
            true , false , true , false , true ,
            true , false , false , true , true , true ,
            false , true , true , true , false ,
            false , false
        };

    #endregion Weekly Quest

    #region Bike Customize

    /// <summary>
    /// One entry per bike, six in all; only index 4 has 2.
    /// </summary>
    public static readonly int[] _bikeColorCount = new int[]
        {
            1 , 1 , 1 , 1 , 2 , 1
        };

    #endregion Bike Customize
}
