/*
 * Runs a chain of daily quests, one per day. The current quest is a position in the DailyQuestType
 * order, saved through GameDataManager. CheckIsActive compares the saved unlock time with the
 * clock. After a run, ClearQuestInResult tests every quest condition and passes each match to
 * ClearDailyQuest, which acts only when the quest is active and the match is today's quest. A
 * clear pays the reward, advances and saves the position, locks quests until the next local
 * midnight, and sets a flag the UI reads and resets through GetIsClear and SetIsClear.
 */
using System;
using UnityEngine;

public class DailyQuestManager : MonoBehaviour
{
	private static DailyQuestManager _sharedInstance;

	/// <summary>
	/// Index into DailyQuestType of the quest offered now: 0 to 29 are playable, and 30 follows the
	/// last clear. It is loaded in Awake and saved on every clear.
	/// </summary>
	private int _todayQuestPos;

	private bool _isActive;
	private bool _isClear;

	public enum DailyQuestType
	{
		Daily_01_Race_Wheat                 = 0,
		Daily_02_Collect_100Gold            = 1,
		Daily_03_Revive_1			        = 2,
		Daily_04_Race_Jungle                = 3,
		Daily_05_Collection_Wheat           = 4,
		Daily_06_Purchase_PotionS			= 5,
		Daily_07_Collect_1000Gold			= 6,
		Daily_08_Wheat_to_Railway           = 7,
		Daily_09_Collection_Jungle			= 8,
		Daily_10_Race_10th_Reward			= 9,
		Daily_11_Purchase_RebirthWing		= 10,
		Daily_12_Collect_2000Gold			= 11,
		Daily_13_Race_Volcano				= 12,
		Daily_14_Collection_Railway	        = 13,
		Daily_15_Revive_2					= 14,
		Daily_16_Jungle_to_Volcano 	        = 15,
		Daily_17_Race_Snow					= 16,
		Daily_18_Collect_3000Gold			= 17,
		Daily_19_Collection_Volcano			= 18,
		Daily_20_Race_20th_Reward			= 19,
		Daily_21_Race_Halloween				= 20,
		Daily_22_Revive_3					= 21,
		Daily_23_Collect_5000Gold			= 22,
        Daily_24_Collection_Snow            = 23,
		Daily_25_Railway_to_Snow			= 24,
		Daily_26_Race_Challenge		        = 25,
		Daily_27_Pass_35000m				= 26,
		Daily_28_Collection_Halloween		= 27,
		Daily_29_Wheat_to_Challenge  		= 28,
		Daily_30_Race_30th_Reward			= 29,

		Master_DailyQuest                  = 30,
	}

    /// <summary>
    /// Lazily creates the manager on its own GameObject and keeps it across scene loads, so quest
    /// state survives them.
    /// </summary>
    public static DailyQuestManager GetSharedInstance()
    {
        if (_sharedInstance == null)
        {
			GameObject obj = new GameObject("DailyQuestManager");
			_sharedInstance = obj.AddComponent<DailyQuestManager>();
			DontDestroyOnLoad(obj);
		}
        return _sharedInstance;
    }

    void Awake()
    {
		_todayQuestPos = GameDataManager.GetDailyQuestToday();
	}

	/// <summary>
	/// The saved string holds a DateTime's ticks expressed as seconds, turned back into ticks here.
	/// After a clear it holds the next local midnight, so the quest becomes active from that moment
	/// on. A missing or unparsable value leaves 0, which is DateTime.MinValue, so the quest counts
	/// as active.
	/// </summary>
	public void CheckIsActive()
	{
		double binaryTime = 0;
		double.TryParse(GameDataManager.GetDailyQuestActiveTime(), out binaryTime);
		TimeSpan timeSpan = TimeSpan.FromSeconds(binaryTime);
		DateTime time = new DateTime(timeSpan.Ticks);
		DateTime currTime = DateTime.Now;

		if (DateTime.Compare(currTime, time) >= 0)
		{
			_isActive = true;
		}
		else
		{
			_isActive = false;
		}
	}

	public bool GetIsDailyQuestActive()
	{
		return _isActive;
	}

	/// <summary>
	/// Marks the quest active without checking the saved unlock time.
	/// </summary>
	public void SetIsDailyQuestActive()
	{
		_isActive = true;
	}

	/// <summary>
	/// Several quests may match in one pass, but ClearDailyQuest ignores all but today's. After a
	/// normal clear _isActive is false, so the remaining calls in this pass do nothing.
	/// </summary>
	public void ClearQuestInResult(int currThemeIndex, float runDistance, int earnedGold)
	{
		// The 10th, 20th and 30th quests only require reaching a result, so they are passed
		// unconditionally.
		ClearDailyQuest(DailyQuestType.Daily_10_Race_10th_Reward);
		ClearDailyQuest(DailyQuestType.Daily_20_Race_20th_Reward);
		ClearDailyQuest(DailyQuestType.Daily_30_Race_30th_Reward);

		// themeIndex is the stage the run started on and currThemeIndex the one reached. For
		// example, starting at 0 and reaching 2 satisfies Race_Jungle (0 <= 1, 2 >= 1) and
		// Wheat_to_Railway (0 <= 0, 2 >= 2).
		int themeIndex = CharacterInfoManager.GetSharedInstance()._selectedStageIndex;

		if (themeIndex == 0)
		{
			ClearDailyQuest(DailyQuestType.Daily_01_Race_Wheat);
		}
		if (themeIndex <= 1 && currThemeIndex >= 1) // 전제 조건이 있을 땐 조건 부합 시점을 확인
		{
			ClearDailyQuest(DailyQuestType.Daily_04_Race_Jungle);
		}
		if (themeIndex <= 3 && currThemeIndex >= 3)
		{
			ClearDailyQuest(DailyQuestType.Daily_13_Race_Volcano);
		}
		if (themeIndex <= 4 && currThemeIndex >= 4)
		{
			ClearDailyQuest(DailyQuestType.Daily_17_Race_Snow);
		}
		if (themeIndex <= 5 && currThemeIndex >= 5)
		{
			ClearDailyQuest(DailyQuestType.Daily_21_Race_Halloween);
		}
		if (themeIndex <= 6 && currThemeIndex >= 6)
		{
			ClearDailyQuest(DailyQuestType.Daily_26_Race_Challenge);
		}
		if (themeIndex <= 0 && currThemeIndex >= 2)
		{
			ClearDailyQuest(DailyQuestType.Daily_08_Wheat_to_Railway);
		}
		if (themeIndex <= 0 && currThemeIndex >= 6)
		{
			ClearDailyQuest(DailyQuestType.Daily_29_Wheat_to_Challenge);
		}
		if (themeIndex <= 1 && currThemeIndex >= 3)
		{
			ClearDailyQuest(DailyQuestType.Daily_16_Jungle_to_Volcano);
		}
		if (themeIndex <= 2 && currThemeIndex >= 4)
		{
			ClearDailyQuest(DailyQuestType.Daily_25_Railway_to_Snow);
		}

		// Gold thresholds are inclusive: earning 2500 meets the 100, 1000 and 2000 quests.
		if (earnedGold >= 100)
		{
			ClearDailyQuest(DailyQuestType.Daily_02_Collect_100Gold);
		}
		if (earnedGold >= 1000)
		{
			ClearDailyQuest(DailyQuestType.Daily_07_Collect_1000Gold);
		}
		if (earnedGold >= 2000)
		{
			ClearDailyQuest(DailyQuestType.Daily_12_Collect_2000Gold);
		}
		if (earnedGold >= 3000)
		{
			ClearDailyQuest(DailyQuestType.Daily_18_Collect_3000Gold);
		}
		if (earnedGold >= 5000)
		{
			ClearDailyQuest(DailyQuestType.Daily_23_Collect_5000Gold);
		}

		// Revive thresholds are inclusive too: a count of 2 meets both the 1 and 2 quests.
		if (CharacterInfoManager.GetSharedInstance()._reviveCount >= 1)
		{
			ClearDailyQuest(DailyQuestType.Daily_03_Revive_1);
		}
		if (CharacterInfoManager.GetSharedInstance()._reviveCount >= 2)
		{
			ClearDailyQuest(DailyQuestType.Daily_15_Revive_2);
		}
		if (CharacterInfoManager.GetSharedInstance()._reviveCount >= 3)
		{
			ClearDailyQuest(DailyQuestType.Daily_22_Revive_3);
		}

		// Flags 0 to 5 map to the Wheat, Jungle, Railway, Volcano, Snow and Halloween collection
		// quests.
		if (CharacterInfoManager.GetSharedInstance()._isCollectionComplete[0])
		{
			ClearDailyQuest(DailyQuestType.Daily_05_Collection_Wheat);
		}
		if (CharacterInfoManager.GetSharedInstance()._isCollectionComplete[1])
		{
			ClearDailyQuest(DailyQuestType.Daily_09_Collection_Jungle);
		}
		if (CharacterInfoManager.GetSharedInstance()._isCollectionComplete[2])
		{
			ClearDailyQuest(DailyQuestType.Daily_14_Collection_Railway);
		}
		if (CharacterInfoManager.GetSharedInstance()._isCollectionComplete[3])
		{
			ClearDailyQuest(DailyQuestType.Daily_19_Collection_Volcano);
		}
		if (CharacterInfoManager.GetSharedInstance()._isCollectionComplete[4])
		{
			ClearDailyQuest(DailyQuestType.Daily_24_Collection_Snow);
		}
		if (CharacterInfoManager.GetSharedInstance()._isCollectionComplete[5])
		{
			ClearDailyQuest(DailyQuestType.Daily_28_Collection_Halloween);
		}

		if (runDistance >= 35000.0f)
		{
			ClearDailyQuest(DailyQuestType.Daily_27_Pass_35000m);
		}
 	}

	/// <summary>
	/// Does nothing unless the quest is active and type equals today's quest. This also makes
	/// repeated calls harmless once the position has moved on.
	/// </summary>
	public void ClearDailyQuest(DailyQuestType type)
	{
		if (_isActive)
		{
			DailyQuestType currType = (DailyQuestType)_todayQuestPos;
			if (currType == type)
			{
				// Sends a completion analytics event named after the quest.
				PlugInManager.GetInstance().FlurryLogEventSend("DailyQuest", currType.ToString(), "Complete");
				if (currType != DailyQuestType.Daily_30_Race_30th_Reward)
				{
					Debug.Log("Today Count : " + _todayQuestPos);

					// The first quest's clear time is saved as the start point. The 10th, 20th and
					// 30th clears report whole days elapsed since it.
					if (_todayQuestPos == 0)
					{
						TimeSpan timeSpan = TimeSpan.FromTicks(DateTime.Now.Ticks);
						double binaryTime = timeSpan.TotalSeconds;
						GameDataManager.SetFirstDailyQuestClearTime(binaryTime.ToString());
					}
					else if (_todayQuestPos == 9) // 10번째 퀘스트
					{
						double binaryTime = 0;
						double.TryParse(GameDataManager.GetFirstDailyQuestClearTime(), out binaryTime);
						TimeSpan timeSpan = TimeSpan.FromSeconds(binaryTime);
						DateTime firstQuestDate = new DateTime(timeSpan.Ticks);
						DateTime currTime = DateTime.Now;
						// For example, a first clear 12 days and some hours earlier reports "12".
						TimeSpan forCompleteQuestTime = currTime - firstQuestDate;
						PlugInManager.GetInstance().FlurryLogEventSend("DailyQuestFinish", forCompleteQuestTime.Days.ToString(), "Quest10");
					}
					else if (_todayQuestPos == 19) // 20번째 퀘스트
					{
						double binaryTime = 0;
						double.TryParse(GameDataManager.GetFirstDailyQuestClearTime(), out binaryTime);
						TimeSpan timeSpan = TimeSpan.FromSeconds(binaryTime);
						DateTime firstQuestDate = new DateTime(timeSpan.Ticks);
						DateTime currTime = DateTime.Now;
						TimeSpan forCompleteQuestTime = currTime - firstQuestDate;
						PlugInManager.GetInstance().FlurryLogEventSend("DailyQuestFinish", forCompleteQuestTime.Days.ToString(), "Quest20");
					}

					// Both tables are indexed by quest position: the flag picks gold or cash, and
					// the same slot gives the amount.
					if (Constants._isDailyQuestRewardGold[_todayQuestPos])
					{
						GameDataManager.SetGold(GameDataManager.GetGold() + Constants._dailyQuestReward[_todayQuestPos]);
					}
					else
					{
						GameDataManager.SetCash(GameDataManager.GetCash() + Constants._dailyQuestReward[_todayQuestPos]);
					}

					// Deactivating here stops later conditions in the same pass from clearing the
					// newly advanced quest.
					_isActive = false;
					_isClear = true;
					_todayQuestPos++;
					GameDataManager.SetDailyQuestToday(_todayQuestPos);

					// DateTime.Today.AddDays(1) is the next local midnight, stored in the same
					// seconds format CheckIsActive parses.
					TimeSpan activeTimeSpan = TimeSpan.FromTicks(DateTime.Today.AddDays(1).Ticks);
					GameDataManager.SetDailyQuestActiveTime(activeTimeSpan.TotalSeconds.ToString());
				}
				else // 30번째 퀘스트
				{
					// The last quest only reports elapsed days and advances to Master_DailyQuest.
					// This branch pays no reward and leaves _isActive and the saved unlock time
					// unchanged.
					double binaryTime = 0;
					double.TryParse(GameDataManager.GetFirstDailyQuestClearTime(), out binaryTime);
					TimeSpan timeSpan = TimeSpan.FromSeconds(binaryTime);
					DateTime firstQuestDate = new DateTime(timeSpan.Ticks);
					DateTime currTime = DateTime.Now;
					TimeSpan forCompleteQuestTime = currTime - firstQuestDate;
					PlugInManager.GetInstance().FlurryLogEventSend("DailyQuestFinish", forCompleteQuestTime.Days.ToString(), "Quest30");

					_todayQuestPos++;
					GameDataManager.SetDailyQuestToday(_todayQuestPos);

					_isClear = true;
				}
			}
		}
 	}

	public bool GetIsClear()
	{
		return _isClear;
	}

	/// <summary>
	/// Lets the caller reset the clear flag after showing it.
	/// </summary>
	public void SetIsClear(bool isClear)
	{
		_isClear = isClear;
	}

	public int GetTodayQuestPos()
	{
		return _todayQuestPos;
	}
}
