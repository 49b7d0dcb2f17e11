/*
 * Loads the special-decoration records from a text resource and answers lookups on them by index,
 * by special type or by facility type. It also gives effect totals from placed counts, a random
 * type and an icon name. A facility type is linked to a special type by comparing the facility
 * item's Param5 text with the enum names, scanning facility types 0 to 44. Initialize must run
 * before any lookup, because the list is only created there. UpdateSpdDecoList refreshes the
 * per-facility counts in GlobalVariable that GetSpDecoEffectValue reads for HeroTimeUp and
 * HeroSkillUp.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpecialDecoManager : MonoBehaviour
{
	//===========================================
	//プロパティ
	//===========================================
	List<SpecialDecoInfo>	m_pSpDecoList;			//特殊施設データリスト

	//===========================================
	// シングルトン定義
	//===========================================
	protected static SpecialDecoManager instance;

	public static SpecialDecoManager Instance
	{
		get
		{
			// Finds the scene instance on first access and caches it. If no instance exists, an
			// error is logged and null is returned.
			if (instance == null)
			{
				instance = (SpecialDecoManager)FindObjectOfType(typeof(SpecialDecoManager));

				if (instance == null)
				{
					DebugLog.LogError("SpecialDecoManager Instance Error");
				}
			}
			return instance;
		}
    }

    void Awake()
    {
        GameObject[] objs = GameObject.FindGameObjectsWithTag("SpecialDecoManager");
        // The tag count includes this object. A later copy therefore destroys itself, and the
        // first one, which saw a count of 1, is kept across scene loads.
        if (objs.Length > 1)
        {
            Destroy(this.gameObject);
        }
        else
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }

	//===========================================
	//初期化処理
	//===========================================
	public void Initialize()
	{
		m_pSpDecoList = new List<SpecialDecoInfo>();
		// Rows must be separated by "\r\n". Only the first three rows are turned into records, so
		// the file needs at least three rows.
		TextAsset	data = (TextAsset)Resources.Load("data/SpecialDecoList");
		string[]	line = data.text.Split(new string[] { "\r\n" }, StringSplitOptions.None );

		for( int i = 0; i < 3; i++ )
		{
			SpecialDecoInfo		spDeco = new SpecialDecoInfo();
			// Each row is split on commas with no quoting, so a text column cannot contain a
			// comma.
			string[]			text = line[i].Split( new string[] { "," }, StringSplitOptions.None );
			spDeco.Initialize( text );

			m_pSpDecoList.Add( spDeco );
		}
	}

	//===========================================
	//特殊施設情報数の取得
	//===========================================
	public int GetSpDecoInfoNum()
	{
		return m_pSpDecoList.Count;
	}

	//===========================================
	//特殊施設情報の取得
	//===========================================
	public SpecialDecoInfo GetSpDecoInfo( int index )
	{
		// An out-of-range index returns null instead of throwing.
		if( index < 0 || m_pSpDecoList.Count <= index )
		{
			return null;
		}

		return m_pSpDecoList[index];
	}

	//===========================================
	//特殊施設情報の取得
	//===========================================
	public SpecialDecoInfo GetSpDecoInfo( SpecialDecoType eType )
	{
		// Returns the first record of that type, or null when no loaded row has it.
		foreach( SpecialDecoInfo info in m_pSpDecoList )
		{
			if( info.GetSpDecoType() == eType )
			{
				return info;
			}
		}

		return null;
	}

	//===========================================
	//特殊施設の期間設定
	//===========================================
	public void SetSpDecoLimitTime(FacilityType eFacilityType, DateTime startDate, DateTime endDate)
	{
		foreach (SpecialDecoInfo info in m_pSpDecoList)
		{
			// Only the first matching record is updated. GetFacilityType rescans every facility
			// type for each record.
			if (GetFacilityType(info.GetSpDecoType()) == eFacilityType)
			{
				info.SetEventTime(startDate,endDate);
				break;
			}
		}
	}

	//===========================================
	//特殊施設の種類の取得
	//===========================================
	public SpecialDecoType GetSpDecoType( FacilityType eType )
	{
		// マップにおけるかどうか
		if( MapManager.Instance.IsSpDeco( eType ) == false )
		{
			// None is also returned when there is no item, or when Param5 names none of enum
			// values 0 to 3.
			return SpecialDecoType.None;
		}

		// 設置施設データの取得
		FacilityItem	facility = FacilityItemManager.Instance.GetItem( eType );
		if( facility == null )
		{
			return SpecialDecoType.None;
		}

		// データから種類取得
		for (int i = 0; i < 4; i++ )
		{
			SpecialDecoType	type = (SpecialDecoType)i;
			if( facility.GetParam5() == type.ToString() )
			{
				return type;
			}
		}

		return SpecialDecoType.None;
	}

	//===========================================
	//特殊施設情報の取得
	//===========================================
	public SpecialDecoInfo GetSpDecoInfo( FacilityType eType )
	{
		// マップにおけるかどうか
		if( MapManager.Instance.IsSpDeco( eType ) == false )
		{
			return null;
		}

		// 設置施設データの取得
		FacilityItem	facility = FacilityItemManager.Instance.GetItem( eType );
		if( facility == null )
		{
			return null;
		}

		// データから種類取得
		for (int i = 0; i < 4; i++ )
		{
			SpecialDecoType	type = (SpecialDecoType)i;
			if( facility.GetParam5() == type.ToString() )
			{
				// Uses the same match as GetSpDecoType but returns the loaded record. This can
				// still be null when that type has no row.
				return GetSpDecoInfo( type );
			}
		}

		return null;
	}

	//===========================================
	//特殊施設数更新
	//===========================================
	public void UpdateSpdDecoList()
	{
		// 数量クリア
		GlobalVariable.Instance.InitSpDecoNumList();

		// Only types that MapManager treats as special get a count. Others keep whatever
		// InitSpDecoNumList set. The upload is queued once, after all counts are written.
		for( int i = 0; i < 45; i++ )
		{
			FacilityType	type = (FacilityType)i;

			// 施設データ取得
			if( MapManager.Instance.IsSpDeco( type ) == false )
			{
				continue;
			}

			int	count = GetSpDecoCount( type );
			GlobalVariable.Instance.SetSpDecoNumList( type, count );
		}


		FacilityAutoUpload.Instance.AddSpDecoPutData();
	}

	//===========================================
	//特殊施設数取得
	//===========================================
	public int GetSpDecoCount( FacilityType eType )
	{
		// マップにおけるかどうか
		if( MapManager.Instance.IsSpDeco( eType ) == false )
		{
			return 0;
		}

		// The true argument is passed through unchanged.
		return MapManager.Instance.GetFacilityDataNum( eType, true );
	}

	//===========================================
	//施設取得
	//===========================================
	public FacilityType GetFacilityType( SpecialDecoType eType )
	{
		// Returns the first facility type whose Param5 equals the enum name, or None if there is
		// no match.
		for( int i = 0; i < 45; i++ )
		{
			FacilityType	fType = (FacilityType)i;

			// マップにおけるかどうか
			if( MapManager.Instance.IsSpDeco( fType ) == false )
			{
				continue;
			}

			// 設置施設データの取得
			FacilityItem	facility = FacilityItemManager.Instance.GetItem( fType );
			if( facility == null )
			{
				continue;
			}

			if( facility.GetParam5() != eType.ToString() )
			{
				continue;
			}

			return fType;
		}

		return FacilityType.None;
	}

	//===========================================
	//施設効果取得
	//===========================================
	public int GetSpDecoEffectValue( SpecialDecoType eType )
	{
		int	effect = 0;
		int	num = 0;

		FacilityType	fType;

		// HeroRankUp skips the single-facility count because its case below sums over all special
		// facilities.
		if( eType != SpecialDecoType.HeroRankUp )
		{
			// 数
			fType = GetFacilityType( eType );
			// マップにおけるかどうか
			if( MapManager.Instance.IsSpDeco( fType ) == false )
			{
				return 0;
			}

			num = GlobalVariable.Instance.GetSpDecoNumList( fType );
		}

		// Looked up from the loaded rows. The cases below read its effect value.
		SpecialDecoInfo	info = GetSpDecoInfo( eType );

		switch( eType )
		{
			case SpecialDecoType.HeroTimeUp:
				// For example, 2 placed with an effect value of 5 gives 2 × (5 × 30) = 300.
				effect = num * (info.GetEffectValue() * 30);
				break;
			case SpecialDecoType.HeroSkillUp:
				effect = num * info.GetEffectValue();
				break;
			case SpecialDecoType.HeroRankUp:
				num = 0;
				// Adds up the placed count of every special facility type. For example, counts of
				// 3 and 4 with an effect value of 2 give 14.
				for (int i = 0; i < 45; i++)
				{
					fType = (FacilityType)i;
					// マップにおけるかどうか
					if (MapManager.Instance.IsSpDeco(fType) == false)
					{
						continue;
					}

					num += MapManager.Instance.GetFacilityDataNum(fType, true);
				}
				effect = num * info.GetEffectValue();
				break;
		}

		// Types with no case here, including None, give 0.
		return effect;
	}

	//===========================================
	//特殊施設ランダム
	//===========================================
	public SpecialDecoType GetSpDecoType()
	{
		List<SpecialDecoType>	typeList = new List<SpecialDecoType>();

		// The candidates are enum values 0 to 3 without None and HeroRankUp. The random result is
		// then used directly as a list index.
		for( int i = 0; i < 4; i++ )
		{
			SpecialDecoType type = (SpecialDecoType)i;

			if( type == SpecialDecoType.None )
			{
				continue;
			}

			if( type == SpecialDecoType.HeroRankUp )
			{
				continue;
			}

			typeList.Add( (SpecialDecoType)i );
		}

		int	r = GlobalVariable.Instance.GetRandom(0, typeList.Count);

		return typeList[r];
	}

	//===========================================
	//アイコン取得
	//===========================================
	public string GetIcon( SpecialDecoType eType )
	{
		string	icon = string.Empty;

		switch( eType )
		{
			case SpecialDecoType.HeroTimeUp:
				icon = "icon_0223";
				break;
			case SpecialDecoType.HeroSkillUp:
				icon = "icon_0224";
				break;
			// HeroRankUp and any other value give an empty string.
			case SpecialDecoType.None:
				icon = "icon_0219";
				break;
		}

		return icon;
	}

	void Start()
	{

	}

	void Update()
	{

	}
}
