/*
 * Loads the login reward table from a text resource into a static array, one LoginReward per line,
 * and looks rewards up by week and day. Initialize must run before GetReward, since it fills
 * rewardArray, SAVE_PATH and the cycle length; GetGiftId maps the four reward item ids to small
 * integer codes.
 */
using UnityEngine;
using System;

public class LoginReward
{
	public const bool enableLoginReward = true;
	public const bool useLocalSave = false;

	public const string GOLD = "reward_gold";
	public const string MANA = "reward_mana";
	public const string HERO_QUOISE = "reward_heroquoise";
	public const string CRYSTAL = "reward_crystal";

	public static TimeSpan REWARD_CYCLE_DURATION ;

	private int weekIndex;
	private int dayIndex;
	private string itemId;
	private int rewardAmount;
	private string rewardSprite;

	private static LoginReward[] rewardArray;
	public static int NUMBER_OF_WEEKS;

	public static string SAVE_PATH = string.Empty;

	public LoginReward (string textData)
	{
		string[] seperator = { "," };
		// Each line needs at least five comma-separated fields in the order week, day, item id,
		// amount, sprite; a missing field or a non-numeric week, day or amount throws.
		string[] split = textData.Split (seperator, System.StringSplitOptions.None);

		weekIndex = int.Parse (split [0]);
		dayIndex = int.Parse (split [1]);
		itemId = split [2];
		rewardAmount = int.Parse (split [3]);
		rewardSprite = split [4];
	}

	public int WeekIndex {
		get { return weekIndex; }
	}

	public int DayIndex {
		get { return dayIndex; }
	}

	public string ItemId {
		get { return itemId; }
	}

	public int RewardAmount {
		get { return rewardAmount; }
	}

	public string RewardSprite {
		get { return rewardSprite; }
	}

	public static void Initialize ()
	{
		SAVE_PATH = Application.persistentDataPath + "/loginreward.txt";

		REWARD_CYCLE_DURATION = new System.TimeSpan (24, 0 ,0);
		
		string[] seperator = { "\r\n" };
		TextAsset rewardData = (TextAsset)GlobalVariable.ResourceLoad("data/LoginRewardData");
		// Lines are split on CRLF only, and every resulting piece, including an empty one after a
		// final CRLF, is parsed as a reward row.
		string[] split = rewardData.text.Split (seperator, System.StringSplitOptions.None);

		rewardArray = new LoginReward[split.Length];
		for (int i = 0; i < split.Length; i++) {
			rewardArray [i] = new LoginReward (split [i]);
		}
		// Integer division drops a partial week: 30 rows give 4 weeks.
		NUMBER_OF_WEEKS = rewardArray.Length / 7;
	}

	public static LoginReward GetReward (int weekIndex, int dayIndex)
	{
		// Linear search that returns the first row matching both indexes; with no match it logs an
		// error and returns null.
		for (int i = 0; i < rewardArray.Length; i++) {
			if (rewardArray [i].weekIndex == weekIndex && rewardArray [i].dayIndex == dayIndex) {
				return rewardArray [i];
			}
		}
		Debug.LogError ("Reward not found : week = " + weekIndex + " day = " + dayIndex);
		return null;
	}
	
	public static int GetGiftId (string itemId)
	{
		if (itemId == GOLD) {
			return 2;
		} else if (itemId == MANA) {
			return 1;
		} else if (itemId == HERO_QUOISE) {
			return 3;
		} else if (itemId == CRYSTAL) {
			return 4;
		}
		return 0;
	}

}
