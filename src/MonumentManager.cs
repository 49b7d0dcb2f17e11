/*
 * Keeps one persistent MonumentManager that loads monument definitions from a CSV text resource
 * and answers lookups over them: a definition by type, a random type for a model type, icon names,
 * and how many of a type the player owns. Initialize must be called before any lookup, since the
 * list is created there. The owned count combines placed facilities from MapManager with storage
 * entries from GlobalVariable.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonumentManager : MonoBehaviour 
{
	private List<MonumentInfo> m_pMonumentList;
	protected static MonumentManager instance;
	
	public static MonumentManager Instance
	{
		get
		{
			// Found on first access and cached; if the scene holds no instance an error is logged
			// and null is returned.
			if(instance == null)
			{
				instance = (MonumentManager)FindObjectOfType(typeof(MonumentManager));
				
				if(instance == null)
				{
					DebugLog.LogError("MonumentManager Instance Error");
				}
			}

			return instance;
		}
	}
	
	void Awake()
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("MonumentManager");
		
		// Relies on the GameObject carrying the MonumentManager tag: the first one sees a count of
		// one and survives scene loads, and any later copy destroys itself.
		if( objs.Length>1 ){
			Destroy(gameObject);
		}else{
			DontDestroyOnLoad(gameObject);
		}
	}

	public void Initialize()
	{
		m_pMonumentList = new List<MonumentInfo>();
		
		TextAsset textAsset = (TextAsset)Resources.Load("data/MonumentEffectList");
		string[] lineArray = textAsset.text.Split( new string[] {"\r\n"}, System.StringSplitOptions.None );
		
		// Only the first two lines of the resource are read, one definition each.
		for(int i = 0; i < 2; ++i)
		{
			MonumentInfo mi = new MonumentInfo();
			
			string[] pieceArray = lineArray[i].Split(new string[] {","}, System.StringSplitOptions.None);
			
			mi.Initialize(pieceArray);
			m_pMonumentList.Add(mi);
		}
	}

	public MonumentInfo GetMonumentInfo(MonumentType eType)
	{
		if(eType == MonumentType.None)
		{
			return null;
		}

		for(int i = 0; i < m_pMonumentList.Count; ++i)
		{
			MonumentInfo mi = m_pMonumentList[i];
			if(mi == null)
			{
				continue;
			}

			if(mi.GetMonumentType() != eType)
			{
				continue;
			}

			return mi;
		}
		return null;
	}

	public MonumentType GetMonumentType(MonumentModelType eType)
	{
		int itemCount = m_pMonumentList.Count;
		List<MonumentType> typeList = new List<MonumentType>();
		for(int i = 0; i < itemCount; ++i)
		{
			MonumentInfo mi = m_pMonumentList[i];
			if(mi == null)
			{
				continue;
			}
			if(mi.GetModelType() != eType)
			{
				continue;
			}

			typeList.Add(mi.GetMonumentType());
		}

		// One entry is picked at random from those whose model type matches exactly.
		int type_random = GlobalVariable.Instance.GetRandom(0, typeList.Count);

		return typeList[type_random];
	}

	public MonumentBaseClass GetMonumentBaseClass(MonumentType eType)
	{
		MonumentBaseClass mbc = new MonumentBaseClass();
		switch(eType)
		{
		case MonumentType.BattleTime:
			mbc = new BattleTimeClass();
			break;
		case MonumentType.HeroDown:
			mbc = new HeroDownClass();
			break;
		}
		
		mbc.Initialize();

		return mbc;
	}

	public string GetIconFile(MonumentType eType)
	{
		string file = string.Empty;
		switch(eType)
		{
		case MonumentType.BattleTime:
			file = "icon_0218";
			break;
		case MonumentType.HeroDown:
			file = "icon_0217";
			break;
		// None has its own icon; types not listed here return an empty string.
		case MonumentType.None:
			file = "icon_0219";
			break;
		}

		return file;
	}

	public MonumentModelType GetMonumentModelType(MonumentType eType)
	{
		for(int i = 0; i < m_pMonumentList.Count; ++i)
		{
			MonumentInfo mi = m_pMonumentList[i];

			if(mi.GetMonumentType() == eType)
			{
				return mi.GetModelType();
			}
		}
		return MonumentModelType.None;
	}

	public MonumentModelType GetMonumentModelType(FacilityType eType)
	{
		switch(eType)
		{
		// Only the two monument facility types map to a model type; any other facility yields
		// None.
		case FacilityType.Monument_Mobile:
			return MonumentModelType.Mobile;
		case FacilityType.Monument_Vita:
			return MonumentModelType.Vita;
		}
		return MonumentModelType.None;
	}

	public int GetOnMapCount(MonumentType eType)
	{
		int count;
		int total = 0;
		// フィールド内のタイプを取得
		count = MapManager.Instance.GetFacilityDataCount();
		for(int i = 0; i < count; ++i)
		{
			FacilityBaseClass facility = MapManager.Instance.GetFacilityData(i);
			if(null == facility)
			{
				continue;
			}
			if(!facility.IsMonumentObject())
			{
				continue;
			}

			MonumentClass mc = (MonumentClass)facility;
			if(mc.GetMonumentType() != eType)
			{
				continue;
			}

			total++;
		}

		// 倉庫内にあるか確認
		count = GlobalVariable.Instance.GetStorageItemNum();
		for(int i = 0; i < count; ++i)
		{
			StorageSaveItem item = GlobalVariable.Instance.GetStorageItem(i);
			if(null == item)
			{
				continue;
			}

			if(!MapManager.Instance.IsMonument(item.GetFacilityType()))
			{
				continue;
			}

			if(item.GetMonumentType() != eType)
			{
				continue;
			}

			// A placed monument counts as one, while a storage entry adds its stack size: two on
			// the map plus a stored stack of three gives 5.
			total += item.GetNum();
		}

		return total;
	}

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
