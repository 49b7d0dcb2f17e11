/*
 * Tracks one hero unit's character type, level, rental flag, current count and a maximum count,
 * and converts it to and from JSON with LitJson. Setting or adding a count also raises the maximum
 * to match, while subtracting lowers only the current count.
 */
using UnityEngine;
using LitJson;

// unitInfo :
// Hero Character の情報を管理する一時クラス

public class UnitInfo {

  // 基本 Charcter 種類
  public CharacterType m_eCharaType;
  // ユニットの数
  public int m_iNum;
  // ヒーローの Level
  public int m_iLevel;
  // 間借り
  public bool m_bRental;
  private int m_iIndex;
  private int m_iMaxNum;

  public UnitInfo () {
  }

  public string ToJsonString () {
    // JsonMapper writes public members, so the private index and maximum count do not appear in
    // the output.
    string rtnVal = JsonMapper.ToJson (this);
    return rtnVal;
  }

  /// <summary>
  /// Ignores the current instance and returns a new one built from the JSON.
  /// </summary>
  public UnitInfo FromString (string data) {
    return JsonMapper.ToObject<UnitInfo> (data);
  }

  public void Initialize (int index) {
    m_iIndex = index;
  }

  public void Initialize (CharacterType eCharaType, int iNum, int iLevel = 0, bool bRental = false) {
    m_eCharaType = eCharaType;
    m_iNum = iNum;
    m_iMaxNum = iNum;
    m_iLevel = iLevel;
    m_bRental = bRental;
  }

  public void SetMaxCapacity () {
    m_iMaxNum = m_iNum;
  }

  public CharacterType GetCharacterType () {
    return m_eCharaType;
  }

  public int GetCapacityNum () {
    return m_iNum;
  }

  public int GetMaxCapacityNum () {
    return m_iMaxNum;
  }

  public void SetCapacityNum (int iVal) {
    m_iNum = iVal;
    m_iMaxNum = m_iNum;
  }

  public void AddCapacityNum (int iVal) {
    m_iNum += iVal;
    m_iMaxNum = m_iNum;
  }

  /// <summary>
  /// Clamps at 0 and leaves the maximum unchanged. For example, 5 of 5 minus 7 gives 0 of 5, and
  /// then AddCapacityNum(2) gives 2 of 2.
  /// </summary>
  public void SubCapacityNum (int iVal) {
    m_iNum -= iVal;

    if (m_iNum < 0) {
      m_iNum = 0;
    }
  }


  public void SetIndex (int iVal) {
    m_iIndex = iVal;
  }

  public int GetIndex () {
    return m_iIndex;
  }

  public int GetLevel () {
    return m_iLevel;
  }
  public bool IsRental () {
    return m_bRental;
  }
}
