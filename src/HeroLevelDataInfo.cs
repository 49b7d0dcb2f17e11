/*
 * Describes a controllable hero: its character type, base and maximum rank, unlock cost, skill
 * type, and a per-level list of HeroLevelDataItem with EXP, active time and rental money. The
 * dictionary constructor reads all of these from keys. Initialize reads a flat string row and
 * leaves the unlock cost type and amount at their defaults. Each item multiplies its active time
 * by 30 when stored, and GetActiveTimeToString divides by 30 again to build a
 * minutes-and-remainder text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using LitJson;

/// <summary>
/// 
/// ヒーロー情報(ユーザーが操作できるキャラクター)のレベル情報
/// 
/// ※レベル上限もこのデータにて指定する
/// </summary>
public class HeroLevelDataInfo
{
	private CharacterType m_eCharacterType;
	private int m_iBaseRank;
	private int m_iMaxRank;
	private AssetCostKind m_eUnlockCostType;
	private int m_iUnlockCost;
	private SkillType m_eSkillType;
	private List<HeroLevelDataItem> m_pItemList;
	
	public HeroLevelDataInfo ()
	{		
	}

	public HeroLevelDataInfo (IDictionary dataDict)
	{
		m_eCharacterType = Utility.ParseEnum<CharacterType> (dataDict, "characterType");
		m_iBaseRank = Utility.ParseInt (dataDict, "baseRank");
		m_iMaxRank = Utility.ParseInt (dataDict, "maxRank");
		m_eUnlockCostType = Utility.ParseEnum<AssetCostKind> (dataDict, "unlockCostType");
		m_iUnlockCost = Utility.ParseInt (dataDict, "unlockCost");
		m_eSkillType = Utility.ParseEnum<SkillType> (dataDict, "skillType");

		var dictionaryList = Utility.GetValue<IList> (dataDict, "levelList");
		m_pItemList = new List<HeroLevelDataItem> ();
		for (int i = 0; i < dictionaryList.Count; i++) {
			m_pItemList.Add (new HeroLevelDataItem ((IDictionary)dictionaryList [i]));
		}
	}
	
	public void Initialize (string[] data)
	{
		m_eCharacterType = _SetCharaType (data [0]);
		m_iBaseRank = int.Parse (data [1]);
		m_iMaxRank = int.Parse(data[2]);
		m_eSkillType = _SetSkillType(data[3]);

		int num;
		int chara_level = int.Parse (data [4]);
		m_pItemList = new List<HeroLevelDataItem> ();
		// data[4] is both the highest level index and the base of the per-level offsets, and the
		// loop is inclusive. Each level reads three values after _index: +1 EXP, +2 active time,
		// +3 rental money. For example, level 0 reads indices 5, 6 and 7, and level 1 reads 8, 9
		// and 10.
		for (num = 0; num <= chara_level; ++num) {
			int _index = 4 + num * 3;
			int _iEXP = int.Parse (data [_index + 1]); 
			int _iRentalMoney = int.Parse (data [_index + 3]);
			int _iActiveTime = int.Parse (data [_index + 2]);
			
			HeroLevelDataItem _info = new HeroLevelDataItem ();
			_info.Initialize (_iEXP, _iActiveTime, _iRentalMoney);
			m_pItemList.Add (_info);
		}		
	}
	
	private CharacterType _SetCharaType (string data)
	{
		CharacterType _type = CharacterType.CHR_NONE;

		// Tries casts of 0 to 47 and needs an exact ToString match, otherwise it returns CHR_NONE.
		for (int i = 0; i < 48; ++i) {
			_type = (CharacterType)i;
			
			if (_type.ToString () == data)
				return _type;
		}
		
		return CharacterType.CHR_NONE;
	}
	private SkillType _SetSkillType (string data)
	{
		SkillType _type = SkillType.None;
		
		// Same approach over casts of 0 to 11, falling back to SkillType.None.
		for (int i = 0; i < 12; ++i) {
			_type = (SkillType)i;
			
			if (_type.ToString () == data)
				return _type;
		}
		
		return SkillType.None;
	}

	// データ数を返す
	public int GetHeroNum ()
	{
		if (m_pItemList == null)
			return 0;
		
		return m_pItemList.Count;
	}
	
	// インデックスを指定して、それに応じたデータを返す
	// 要素数を超えた数値を入れた場合、帰ってくるのはdefaultのHeroLevelDataItem
	public HeroLevelDataItem GetHeroLevelItem (int iIndex)
	{
		HeroLevelDataItem _item = new HeroLevelDataItem ();
		
		// Only the upper bound is checked, so a negative index throws from the List indexer.
		if (iIndex >= m_pItemList.Count)
			return _item;
		
		_item = m_pItemList [iIndex];
		return _item;
	}
	
	public CharacterType GetCharacterType ()
	{
		return m_eCharacterType;
	}
	
	public SkillType GetSkillType ()
	{
		return m_eSkillType;
	}

	public int GetBaseRank ()
	{
		return m_iBaseRank;
	}
	
	public int GetMaxRank ()
	{
		return m_iMaxRank;
	}

	public AssetCostKind GetUnlockCostType ()
	{
		return m_eUnlockCostType;
	}

	public int GetUnlockCost ()
	{
		return m_iUnlockCost;
	}
}

/// <summary>
/// Per-level hero values. The active time is always stored multiplied by 30, whichever constructor
/// path sets it.
/// </summary>
public class HeroLevelDataItem
{
	private int m_iEXP;
	private int m_iActiveTime;
	private int m_iRentalMoney;

	public HeroLevelDataItem ()
	{
	}

	public HeroLevelDataItem (IDictionary dataDict)
	{
		m_iEXP = Utility.ParseInt (dataDict, "exp");
		m_iActiveTime = Utility.ParseInt (dataDict, "activeTime") * 30;
		m_iRentalMoney = Utility.ParseInt (dataDict, "rentalMoney");
	}

	public void Initialize (int iEXP, int iActiveTime, int iRentalMoney)
	{
		int iRate = 30;
		m_iEXP = iEXP;
		m_iActiveTime = iActiveTime * iRate;
		m_iRentalMoney = iRentalMoney;
	}
	
	public int GetEXP ()
	{
		return m_iEXP;
	}
	
	public int GetActiveTime ()
	{
		return m_iActiveTime;
	}
	
	public int GetRentalMoney ()
	{
		return m_iRentalMoney;
	}

	/// <summary>
	/// Reverses the ×30 scaling and splits the result into whole minutes and a remainder. For
	/// example, a stored 2850 gives 95, so minute 1 and remainder 35, and the text is
	/// IFO_TIME_STRING_02("1") followed by IFO_TIME_STRING_03("35"). Below 60, only the
	/// IFO_TIME_STRING_03 part is returned.
	/// </summary>
	public string GetActiveTimeToString ()
	{
		int iRate = 30;
		int time = m_iActiveTime / iRate;
		int minute = time / 60;
		MessageManager manager = MessageManager.Instance;
		string _strData = "";

		if (minute <= 0)
			_strData = manager.GetText (Msg.IFO_TIME_STRING_03, time.ToString ());
		else {
			time -= minute * 60;
			_strData = manager.GetText (Msg.IFO_TIME_STRING_02, minute.ToString ()) + manager.GetText (Msg.IFO_TIME_STRING_03, time.ToString ());
		}
		
		return _strData;
	}
}
