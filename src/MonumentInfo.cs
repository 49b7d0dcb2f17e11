/*
 * Holds one monument definition parsed from a row of ten fields, turning the type, duration, cost
 * kind and model labels into enums and a TimeSpan. The four text fields are kept as message keys
 * and resolved through MessageManager each time their getter is called.
 */
using System;

public class MonumentInfo
{
	/** モニュメント種類 */
	private MonumentType m_eType;
	/** 名前 */
	private string m_sName;
	/** 説明 */
	private string m_sDesc;
	/** 効果 */
	private string m_sEffect;
	/** 範囲 */
	private string m_sRange;
	/** 時間 */
	private TimeSpan m_tTime;
	/** 威力 */
	private int m_iPower;
	/** コストタイプ */
	private AssetCostKind m_eCostType;
	/** コスト値 */
	private int m_iCostValue;
	/** タイプ */
	private MonumentModelType m_eModelType;

	public MonumentInfo()
	{

	}

	public void Initialize(string[] data)
	{
		// Field order is fixed: type, name, description, effect, range, duration, power, cost
		// kind, cost value, model; fewer than ten entries throws IndexOutOfRangeException.
		m_eType = _SetMonumentType(data[0]);
		// The texts are looked up when asked for, so they follow a language chosen later.
		m_sName = data[1];
		m_sDesc = data[2];
		m_sEffect = data[3];
		m_sRange = data[4];
		m_tTime = _SetTimeSpan(data[5]);
		m_iPower = int.Parse(data[6]);
		m_eCostType = _SetCostKind(data[7]);
		m_iCostValue = int.Parse(data[8]);
		m_eModelType = _SetModelType(data[9]);
	}

	private MonumentType _SetMonumentType(string data)
	{
		switch(data)
		{
		case "BattleTime":
			return MonumentType.BattleTime;
		case "HeroDown":
			return MonumentType.HeroDown;
		
		}
		// Unrecognised labels become MonumentType.None, which MonumentManager.GetMonumentInfo
		// answers with null.
		return MonumentType.None;
	}

	private string _SetMessage(string data)
	{
		MessageManager mm = MessageManager.Instance;
		return mm.GetText(data);
	}

	private MonumentModelType _SetModelType(string data)
	{
		switch(data)
		{
		case "スマホ":
			return MonumentModelType.Mobile;
		case "VITA":
			return MonumentModelType.Vita;
		case "両方":
			return MonumentModelType.Max;
		}
		// Only these three labels are accepted; any other text, including one with extra spaces,
		// yields None.
		return MonumentModelType.None;
	}

	private AssetCostKind _SetCostKind(string data)
	{
		if(data == "ゴールド")
		{
			return AssetCostKind.Gold;
		}
		else if(data == "マナ")
		{
			return AssetCostKind.Mana;
		}
		else if(data == "ブレイブコイズ")
		{
			return AssetCostKind.Resource;
		}
		else if(data == "ガーネストン")
		{
			return AssetCostKind.Crystal;
		}
		return AssetCostKind.None;
	}

	private TimeSpan _SetTimeSpan(string data)
	{
		TimeSpan result;

		// Expects days, hours and minutes, each followed by its unit label: "1日2時間30分" splits into
		// "1", then "2", then "30", giving 1 day 2 hours 30 minutes. If a label is absent, too few
		// pieces remain and indexing throws.
		string[] day_split = data.Split(new string[] {"日"}, System.StringSplitOptions.None);
		string[] time_split = day_split[1].Split(new string[] {"時間"}, System.StringSplitOptions.None);
		string[] min_split = time_split[1].Split(new string[] {"分"}, System.StringSplitOptions.None);

		result = new TimeSpan(int.Parse(day_split[0]), int.Parse(time_split[0]), int.Parse(min_split[0]), 0);

		return result;
	}

	public MonumentType GetMonumentType()
	{
		return m_eType;
	}
	public string GetName()
	{
		return _SetMessage(m_sName);
	}
	public string GetDesc()
	{
		return _SetMessage(m_sDesc);
	}
	public string GetEffect()
	{
		return _SetMessage(m_sEffect);
	}
	public string GetRange()
	{
		return _SetMessage(m_sRange);
	}
	public TimeSpan GetTime()
	{
		return m_tTime;
	}
	public int GetPower()
	{
		return m_iPower;
	}
	public AssetCostKind GetCostType()
	{
		return m_eCostType;
	}
	public int GetCostValue()
	{
		return m_iCostValue;
	}
	public MonumentModelType GetModelType()
	{
		return m_eModelType;
	}
}
