using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 魔法管理: the magic table (data/MagicDataList, one MagicTypeInfo a row), the player's magic
/// levels, the list of magics taken into the battle, and the magics being cast.
/// </summary>
public class MagicManager
{
	private static MagicManager		instance;

	private List<MagicTypeInfo>		m_pTypeInfoList = new List<MagicTypeInfo>();
	private MagicLevelInfo[]		m_pMagicLevel;
	private List<MagicInfo>			m_pEmployMagicList = new List<MagicInfo>();
	private List<MagicBaseClass>	m_pExecList = new List<MagicBaseClass>();

	public static MagicManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new MagicManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Reads the magic table; a missing file leaves it empty.
	/// </summary>
	public void Initialize()
	{
		m_pTypeInfoList.Clear();
		TextAsset pData = (TextAsset)Resources.Load("data/MagicDataList");
		if(pData == null)
		{
			return;
		}
		string[] lines = pData.text.Split('\n');
		for(int i = 0; i < lines.Length; i++)
		{
			string strLine = lines[i].Trim();
			if(strLine == string.Empty)
			{
				continue;
			}
			MagicTypeInfo pInfo = new MagicTypeInfo();
			pInfo.Initialize(strLine.Split(','));
			m_pTypeInfoList.Add(pInfo);
		}
	}

	public MagicTypeInfo GetMagicTypeInfo(MagicType eType)
	{
		for(int i = 0; i < m_pTypeInfoList.Count; i++)
		{
			if(m_pTypeInfoList[i].GetMagicType() == eType)
			{
				return m_pTypeInfoList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// The player's magic levels (PlayerSaveData.pMagicLevel).
	/// </summary>
	public void SetMagicLevelInfo(MagicLevelInfo[] pLevel)
	{
		m_pMagicLevel = pLevel;
	}

	private MagicLevelInfo _GetLevelInfo(MagicType eType)
	{
		if(m_pMagicLevel == null)
		{
			return null;
		}
		for(int i = 0; i < m_pMagicLevel.Length; i++)
		{
			if(m_pMagicLevel[i] != null && m_pMagicLevel[i].GetMagicType() == eType)
			{
				return m_pMagicLevel[i];
			}
		}
		return null;
	}

	public int GetMagicLevel(MagicType eType)
	{
		MagicLevelInfo pInfo = _GetLevelInfo(eType);
		return pInfo == null ? 0 : pInfo.GetLevel();
	}

	public void SetMagicLevel(MagicType eType, int iLevel)
	{
		MagicLevelInfo pInfo = _GetLevelInfo(eType);
		if(pInfo != null)
		{
			pInfo.SetLevel(iLevel);
		}
	}

	/// <summary>
	/// Copies the player's magics that have a count into the battle list, so the battle can use
	/// them up without touching the save data.
	/// </summary>
	public void CreateEmployMagicList()
	{
		m_pEmployMagicList.Clear();
		GlobalVariable pGlobal = GlobalVariable.Instance;
		for(int i = 0; i < pGlobal.GetMagicDataNum(); i++)
		{
			MagicInfo pData = pGlobal.GetMagicData(i);
			if(pData.GetCapacityNum() <= 0)
			{
				continue;
			}
			MagicInfo pInfo = new MagicInfo();
			pInfo.Initialize(pData.GetMagicType(), pData.GetCapacityNum());
			m_pEmployMagicList.Add(pInfo);
		}
	}

	public int GetEmployMagicNum()
	{
		return m_pEmployMagicList.Count;
	}

	public MagicInfo GetEmployMagic(int index)
	{
		if(index < 0 || m_pEmployMagicList.Count <= index)
		{
			return null;
		}
		return m_pEmployMagicList[index];
	}

	public MagicInfo GetEmployMagic(MagicType eType)
	{
		for(int i = 0; i < m_pEmployMagicList.Count; i++)
		{
			if(m_pEmployMagicList[i].GetMagicType() == eType)
			{
				return m_pEmployMagicList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Casts a magic at vPos; iLevel below 0 takes the player's level of that magic.
	/// </summary>
	public MagicBaseClass CreateMagic(MagicType eType, Vector3 vPos, int iLevel = -1)
	{
		GameObject pObj = new GameObject("Magic" + eType.ToString());
		MagicBaseClass pMagic;
		switch(eType)
		{
		case MagicType.Rolling:
			pMagic = pObj.AddComponent<RollingClass>();
			break;
		case MagicType.Typhoon:
			pMagic = pObj.AddComponent<TyphoonClass>();
			break;
		default:
			pMagic = pObj.AddComponent<MagicBaseClass>();
			break;
		}
		pMagic.Initialize(eType, vPos, iLevel < 0 ? GetMagicLevel(eType) : iLevel);
		m_pExecList.Add(pMagic);
		return pMagic;
	}

	/// <summary>
	/// Runs the magics being cast and destroys those that ended.
	/// </summary>
	public void Process()
	{
		for(int i = m_pExecList.Count - 1; i >= 0; i--)
		{
			MagicBaseClass pMagic = m_pExecList[i];
			if(!pMagic.IsEnd())
			{
				pMagic.Process();
			}
			if(pMagic.IsEnd())
			{
				Object.Destroy(pMagic.gameObject);
				m_pExecList.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// How many magics are being cast.
	/// </summary>
	public int GetMagicExecDataNum()
	{
		return m_pExecList.Count;
	}

	/// <summary>
	/// Icon file name (under design/UI/MagicIcon/), numbered like the unit icons: one file every
	/// three levels, from 01.
	/// </summary>
	public string CreateIconFileName(MagicType eType, int iLevel)
	{
		return "icon_magic_" + eType.ToString().ToLower() + "_" + ((iLevel / 3) + 1).ToString("d2");
	}
}
