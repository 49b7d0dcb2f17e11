/*
 * Holds per-character animation entries, each a name, an AnimationType, an event frame and an end
 * frame, and answers lookups by name or by type. The dictionary constructor turns each entry of
 * "animationList" into a CharaAnimeData stored in animationArray, and every getter does a linear
 * search over that array, returning the first match. Initialize takes a flat string row instead
 * and writes into three fixed arrays indexed by the int from _SetAnimType. The getters never read
 * those three arrays.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// キャラクターのアニメーション情報をまとめたデータクラス
/// </summary>
public struct CharaAnimeData {
    public AnimationType animationType;
    public string animationName;
    public int eventFrame;
    public int endFrame;

    /// <summary>
    /// Each field is read by its own key through the Utility parse helpers, so the key spellings
    /// must match the data.
    /// </summary>
    public CharaAnimeData(System.Collections.IDictionary dataDict) {
        animationType = Utility.ParseEnum<AnimationType>(dataDict, "animationType");
        animationName = Utility.ParseString(dataDict, "animationName");
        eventFrame = Utility.ParseInt(dataDict, "eventFrame");
        endFrame = Utility.ParseInt(dataDict, "endFrame");
    }
}
public class CharaAnimeInfo
{
    CharacterType m_eType;
    private int[] m_iEvtFrame;
    private int[] m_iEndFrame;
	private string[] m_strAnimeName;
    CharaAnimeData[] animationArray;

    public CharaAnimeInfo() {

    }

    public CharaAnimeInfo(System.Collections.IDictionary dataDict) {
        m_eType = Utility.ParseEnum<CharacterType>(dataDict, "characterType");
        // Each list element must be an IDictionary, since it is cast before being passed to
        // CharaAnimeData.
        var animationList = Utility.GetValue<System.Collections.IList>(dataDict, "animationList");
        int count = animationList.Count;
        animationArray = new CharaAnimeData[count];
        for (int i = 0; i < count; i++) {
            animationArray[i] = new CharaAnimeData((System.Collections.IDictionary)animationList[i]);
        }
    }

	/// <summary>
	/// Layout: itemData[0] is the character name, then six triples (name, event frame, end frame)
	/// starting at indices 1, 4, 7, 10, 13 and 16, so at least 19 entries are needed. Slots are
	/// chosen by animation type, not by position, so two names of the same type share one slot. For
	/// example, "chr_atk_melee_00" at 1 and "chr_atk_boss_00" at 4 both resolve to ATTACK, and the
	/// second triple overwrites the first.
	/// </summary>
	public void Initialize(string[] itemData)
	{
        m_iEndFrame = new int[7];
        m_iEvtFrame = new int[7];
		m_strAnimeName = new string[7];

		m_eType = _SetCharaType(itemData[0]);
		
		m_strAnimeName[_SetAnimType (itemData[1])] = itemData[1];
		m_iEvtFrame[_SetAnimType (itemData[1])] = int.Parse(itemData[2]);
		m_iEndFrame[_SetAnimType (itemData[1])] = int.Parse(itemData[3]);
		
		m_strAnimeName[_SetAnimType (itemData[4])] = itemData[4];
		m_iEvtFrame[_SetAnimType (itemData[4])] = int.Parse(itemData[5]);
		m_iEndFrame[_SetAnimType (itemData[4])] = int.Parse(itemData[6]);
		
		m_strAnimeName[_SetAnimType (itemData[7])] = itemData[7];
		m_iEvtFrame[_SetAnimType (itemData[7])] = int.Parse(itemData[8]);
		m_iEndFrame[_SetAnimType (itemData[7])] = int.Parse(itemData[9]);
		
		m_strAnimeName[_SetAnimType (itemData[10])] = itemData[10];
		m_iEvtFrame[_SetAnimType (itemData[10])] = int.Parse(itemData[11]);
		m_iEndFrame[_SetAnimType (itemData[10])] = int.Parse(itemData[12]);
		
		m_strAnimeName[_SetAnimType (itemData[13])] = itemData[13];
		m_iEvtFrame[_SetAnimType (itemData[13])] = int.Parse(itemData[14]);
		m_iEndFrame[_SetAnimType (itemData[13])] = int.Parse(itemData[15]);

		m_strAnimeName[_SetAnimType (itemData[16])] = itemData[16];
		m_iEvtFrame[_SetAnimType (itemData[16])] = int.Parse(itemData[17]);
		m_iEndFrame[_SetAnimType (itemData[16])] = int.Parse(itemData[18]);
		
	}

	private CharacterType _SetCharaType(string data)
	{

		CharacterType _type  = CharacterType.CHR_NONE;
		
		// Casts each of 0 to 47 to CharacterType and compares its ToString with the input, so only
		// exact, case-sensitive enum names match. A name with no match falls through to CHR_NONE.
		for(int i =0; i < 48; ++i){
			
			_type = (CharacterType)i;
			
			if(_type.ToString() == data)
				return _type;
		}
		
		return CharacterType.CHR_NONE;
	}
	
	/// <summary>
	/// Maps a fixed set of animation names to their AnimationType and returns it as an int for use
	/// as an array index. Several names collapse to one type, such as the four wait names to WAIT.
	/// Any name not listed stays AnimationType.NONE.
	/// </summary>
	public int _SetAnimType(string data)
	{
		AnimationType _type = AnimationType.NONE;

        if (data == "chr_dmg_00") {
			_type = AnimationType.DAMAGE;
        } else if (data == "chr_atk_magic_00") {
			_type = AnimationType.ATTACK;
        } else if (data == "chr_atk_melee_00") {
			_type = AnimationType.ATTACK;
        } else if (data == "chr_atk_melee_02") {
			_type = AnimationType.ATTACK;
        } else if (data == "chr_atk_melee_03") {
			_type = AnimationType.ATTACK;
        } else if (data == "chr_atk_boss_00") {
			_type = AnimationType.ATTACK;
        } else if (data == "chr_atk_boss_01") {
			_type = AnimationType.ATTACK;
        } else if (data == "chr_atk_boss_02") {
			_type = AnimationType.ATTACK;
        } else if (data == "chr_atk_boss_03") {
			_type = AnimationType.ATTACK;
        } else if (data == "chr_atk_boss_04") {
			_type = AnimationType.ATTACK;
        } else if (data == "chr_wait_01") {
			_type = AnimationType.WAIT;
        } else if (data == "chr_wait_04") {
			_type = AnimationType.WAIT;
        } else if (data == "chr_wait_00") {
			_type = AnimationType.WAIT;
        } else if (data == "chr_wait_06") {
			_type = AnimationType.WAIT;
        } else if (data == "chr_move_01") {
			_type = AnimationType.WALK;
        } else if (data == "chr_stun_00") {
			_type = AnimationType.STUN;
        } else if (data == "chr_stun_01") {
			_type = AnimationType.STUN_RECOVER;
		}
		
		return (int)_type;
	}
	
	
	
	public CharacterType GetCharaType()
	{
		return m_eType;
	}
	
	// アニメーション名よりイベントが発動するフレーム数を返す
	// 存在しないアニメーション名を指定された場合、-1を返す
	public int GetAnimeEvtFrame(string name)
	{
        // Names are compared with ==, so the match is exact and case-sensitive. animationArray is
        // set only by the dictionary constructor.
        for (int i = 0, iCnt = animationArray.Length; i < iCnt; i++) {
            if (animationArray[i].animationName == name) {
                return animationArray[i].eventFrame;
            }
        }
		return -1;
	}
	
	// アニメーション名よりそのアニメーションが何フレーム目で終了するかを返す
	// 存在しないアニメーション名を指定された場合、-1を返す
	public int GetAnimeEndFrame(string name)
	{
        for (int i = 0, iCnt = animationArray.Length; i < iCnt; i++) {
            if (animationArray[i].animationName == name) {
                return animationArray[i].endFrame;
            }
        }
		return -1;
	}

    /// <summary>
    /// If several entries share a type, the one earliest in the list wins, because the loop returns
    /// on the first match.
    /// </summary>
    public string GetAnimeName(AnimationType eAnimeType) {
        for (int i = 0, iCnt = animationArray.Length; i < iCnt; i++) {
            if (animationArray[i].animationType == eAnimeType) {
                return animationArray[i].animationName;
            }
        }
        //存在しなければ、空の値を渡す

        return string.Empty;
    }
}
