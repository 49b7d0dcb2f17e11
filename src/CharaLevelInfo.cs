/*
 * Builds a character's per-level cost and stat table as a list of CharaLevelItem, indexed by
 * level. The dictionary constructor fills it from "characterLevelList", one item per list entry.
 * Initialize instead reads a flat string row of 11 fields per level and converts cost labels and
 * durations with private helpers. GetItem and GetItemNum read the list, and GetItem returns an
 * all-default item for an index past the end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// キャラクターのレベルデータ
/// </summary>
public class CharaLevelInfo
{
	public CharacterType m_eType;
	public List<CharaLevelItem> m_itemList;

	public CharaLevelInfo (IDictionary dataDict)
	{
		m_eType = Utility.ParseEnum<CharacterType> (dataDict, "characterType");
		m_itemList = new List<CharaLevelItem> ();
		var dictionaryList = Utility.GetValue<IList> (dataDict, "characterLevelList");
		// One CharaLevelItem is added per list entry, in list order, so a level's list position is
		// its index.
		for (int i = 0; i < dictionaryList.Count; i++) {
			var dictionary = (IDictionary)dictionaryList [i];
			m_itemList.Add (new CharaLevelItem (
				Utility.ParseEnum<AssetCostKind> (dictionary, "costType"),
				Utility.ParseInt (dictionary, "costAmount"),
				Utility.ParseInt (dictionary, "crystalAmount"),
				Utility.ParseTimeSpan (dictionary, "createTime"),
		Utility.ParseEnum<AssetCostKind> (dictionary, "labCostType"),
				Utility.ParseInt (dictionary, "labCostAmount"),
				Utility.ParseTimeSpan (dictionary, "labCreateTime"),
				Utility.ParseInt (dictionary, "hp"),
				Utility.ParseInt (dictionary, "attack"),
				Utility.ParseFloat (dictionary, "attackInterval"),
				Utility.ParseInt (dictionary, "effectType")
			));
		}
	}
	
	/// <summary>
	/// data[0] is the character name and data[1] is the highest level index. The loop is inclusive
	/// and so builds data[1]+1 items. Level n starts at 2+n*11. For example, data[1]="2" gives
	/// three items, read from indices 2–12, 13–23 and 24–34. The create time uses TimeSpan.Parse,
	/// while the lab create time uses _SetTimeSpan, so the two columns need different formats.
	/// </summary>
	public void Initialize (string[] data)
	{
		m_eType = _SetCharaType (data [0]);
		int num;
		int chara_level = int.Parse (data [1]);
		m_itemList = new List<CharaLevelItem> ();
		for (num = 0; num <= chara_level; ++num) {
			CharaLevelItem _info;
			int _index = 2 + num * 11;
			AssetCostKind _costKind = _SetCostKind (data [_index]);
			int _costNum = int.Parse (data [_index + 1]);
			int _crystalNum = int.Parse (data [_index + 2]);
			TimeSpan _createTime = TimeSpan.Parse (data [_index + 3]);
			AssetCostKind _laboCostKind = _SetCostKind (data [_index + 4]);
			int _laboCostNum = int.Parse (data [_index + 5]);
			TimeSpan _laboCreateTime = _SetTimeSpan (data [_index + 6]);
			int _hp = int.Parse (data [_index + 7]);
			int _attack = int.Parse (data [_index + 8]);
			float _InterVal = float.Parse (data [_index + 9]);
			int _iEffectType = int.Parse (data [_index + 10]);
			_info = new CharaLevelItem (
			    _costKind, 
			    _costNum,
			    _crystalNum, 
			    _createTime,
			    _laboCostKind, 
			    _laboCostNum,
			    _laboCreateTime, 
			    _hp, 
			    _attack, 
			    _InterVal,
			    _iEffectType);
			m_itemList.Add (_info);
		}
	}

	private CharacterType _SetCharaType (string data)
	{
		try {
			// Enum.Parse also accepts numeric strings, so "3" becomes (CharacterType)3. Any parse
			// failure, including null or an unknown name, is caught and becomes CHR_NONE.
			return (CharacterType)Enum.Parse (typeof(CharacterType), data);
		} catch {
			return CharacterType.CHR_NONE;
		}
	}

	public CharacterType GetCharaType ()
	{
		return m_eType;
	}
	
	public int GetItemNum ()
	{
		if (m_itemList == null)
			return 0;
		return m_itemList.Count;
	}
	
	// 要素数を超えた数値を入れた場合、帰ってくるのはdefaultのCharaLevelItem
	public CharaLevelItem GetItem (int index)
	{
		CharaLevelItem _info;
		_info = new CharaLevelItem ();
		// Only the upper bound is checked, so a negative index reaches the List indexer and throws
		// ArgumentOutOfRangeException.
		if (index >= m_itemList.Count)
			return _info;
		_info = m_itemList [index];
		return _info;
	}

	private AssetCostKind _SetCostKind (string data)
	{
		// Exact match against four display labels, in the order Gold, Mana, Resource, Crystal. Any
		// other text, including an empty string, becomes None.
		if (data == "ゴールド")
			return AssetCostKind.Gold;
		else if (data == "マナ")
			return AssetCostKind.Mana;
		else if (data == "ブレイブコイズ")
			return AssetCostKind.Resource;
		else if (data == "ガーネストン")
			return AssetCostKind.Crystal;
		else
			return AssetCostKind.None;
	}
	
	private TimeSpan _SetTimeSpan (string data)	// TimeSpan.Parseには対応していないフォーマットなので独自に処理
	{
		TimeSpan _span;
		// Splits on the day, hour and minute markers in turn. For example, "1日2時間30分" gives days
		// 1, hours 2 and minutes 30. If a marker is missing, the following [1] index throws, and
		// non-numeric parts make int.Parse throw.
		string[] _split1 = data.Split (new string[]{ "日" }, System.StringSplitOptions.None);
		string[] _split2 = _split1 [1].Split (new string[]{ "時間" }, System.StringSplitOptions.None);
		string[] _split3 = _split2 [1].Split (new string[]{ "分" }, System.StringSplitOptions.None);
		
		_span = new TimeSpan (int.Parse (_split1 [0]), int.Parse (_split2 [0]), int.Parse (_split3 [0]), 0);
        return _span;
	}
	
}

/// <summary>
/// Plain value type for one level row. A default instance, as GetItem returns past the end, has
/// zero numbers, TimeSpan.Zero durations and default enum values.
/// </summary>
public struct CharaLevelItem
{
	
	public AssetCostKind m_eCostKind;
	public int m_iCostNum;
	public int m_iCrystalNum;
	public TimeSpan m_tCreateTime;

	public AssetCostKind m_eLaboCostKind;
	public int m_iLaboCostNum;
	public TimeSpan m_tLaboCreateTime;
	public int m_iHP;
	public int m_iAttackPoint;
	public float m_fAttackInterval;
	public int m_iEffType;
	
	public int m_iEXP;

	public CharaLevelItem (AssetCostKind eCostKind, int iCostNum, int iCrystalNum, TimeSpan tCreateTime,
                           AssetCostKind eLaboCostKind, int iLaboCostNum,TimeSpan tLaboCreateTime, 
                           int iHP, int iAttackPoint, float fAttackInterval, int iEffType)
	{
		m_eCostKind = eCostKind;
		m_iCostNum = iCostNum;
		m_iCrystalNum = iCrystalNum;
		m_tCreateTime = tCreateTime;

		m_eLaboCostKind = eLaboCostKind;
		m_iLaboCostNum = iLaboCostNum;
		m_tLaboCreateTime = tLaboCreateTime;
		m_iHP = iHP;
		m_iAttackPoint = iAttackPoint;
		m_fAttackInterval = fAttackInterval;
		m_iEffType = iEffType;
		// The constructor takes no EXP argument, so every item built here starts with EXP 0.
		m_iEXP = 0;
	}

	public AssetCostKind GetCostKind(){ return m_eCostKind;}
	public int GetCostNum() { return m_iCostNum; }
	public int GetCrystalNum() { return m_iCrystalNum; }
	public TimeSpan GetCreateTime() { return m_tCreateTime; }
	public AssetCostKind GetLaboCostKind(){ return m_eLaboCostKind; }
	public int GetLaboCostNum() { return m_iLaboCostNum; }
    public TimeSpan GetLaboCreateTime(){ return m_tLaboCreateTime; }

	public int GetHP() { return m_iHP; }
	public int GetAttackPoint() { return m_iAttackPoint; }
	public float GetAttackInterval() { return m_fAttackInterval; }
	public int GetEffectType() {return m_iEffType;}
}
