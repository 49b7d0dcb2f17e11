/*
 * Holds one special-decoration record built from one row of comma-separated text: its type, event
 * window, cost kind and amount, effect value, effect duration and three text IDs. Initialize
 * parses all the columns once. The plain getters return those parsed values, while GetDesc,
 * GetEffect and GetRange look up their text IDs through MessageManager on every call. IsEventTime
 * compares the current game time with the window, and SetEventTime can replace that window after
 * loading.
 */
using UnityEngine;
using System;

public class SpecialDecoInfo
{
	SpecialDecoType	m_eType;			//種類
	DateTime		m_tStartTime;		//開始日付
	DateTime		m_tEndTime;			//終了日付
	AssetCostKind	m_eCostType;		//必要資源の種類
	int				m_iCostValue;		//必要資源の量
	int				m_iValue;			//効果値
	TimeSpan		m_tTime;			//効果時間
	string			m_sDesc;			//説明文(テキストID)
	string			m_sEffect;			//効果文(テキストID)
	string			m_sRange;			//効果範囲(テキストID)

	//=========================================================
	//初期化
	//=========================================================
	public void Initialize( string[] data )
	{
		// Expects at least ten columns in this fixed order. With fewer, this throws
		// IndexOutOfRangeException, and a bad date or number throws from its Parse call.
		m_eType = _SetSpDecoType( data[0] );
		m_tStartTime = DateTime.Parse( data[1] );
		m_tEndTime = DateTime.Parse( data[2] );
		m_eCostType = _SetCostType( data[3] );
		m_iCostValue = int.Parse( data[4] );
		m_iValue = int.Parse( data[5] );
		// Column 6 must follow the day, hour and minute layout that _SetTimeSpan splits.
		m_tTime = _SetTimeSpan( data[6] );
		// The texts are looked up when asked for, so they follow a language chosen later.
		m_sDesc = data[7];
		m_sEffect = data[8];
		m_sRange = data[9];
	}

	//=========================================================
	//特殊施設の種類
	//=========================================================
	SpecialDecoType _SetSpDecoType( string data )
	{
		// Only enum values 0 to 3 are tried, compared by their ToString names. Text that matches
		// none of them gives None.
		for( int i = 0; i < 4; i++ )
		{
			SpecialDecoType	type = (SpecialDecoType)i;

			if( data == type.ToString() )
			{
				return type;
			}
		}
		return SpecialDecoType.None;
	}
	//=========================================================
	//必要コストの種類
	//=========================================================
	AssetCostKind _SetCostType(string data)
	{
		AssetCostKind	ret = AssetCostKind.None;

		// Only exact matches of the four names map to Mana, Gold, Resource and Crystal. Any other
		// text, including extra spaces, gives None.
		switch( data )
		{
			case "マナ":
				ret = AssetCostKind.Mana;
				break;
			case "ゴールド":
				ret = AssetCostKind.Gold;
				break;
			case "ブレイブコイズ":
				ret = AssetCostKind.Resource;
				break;
			case "ガーネストン":
				ret = AssetCostKind.Crystal;
				break;
		}
		return ret;
	}
	//=========================================================
	//時間変換
	//=========================================================
	TimeSpan _SetTimeSpan( string data )
	{
		// Splits on the day, hour and minute markers in turn. For example, "1日2時間30分" gives "1",
		// "2" and "30", so the result is 1 day, 2 hours and 30 minutes. Seconds are always zero. A
		// missing marker throws IndexOutOfRangeException, and an empty number throws
		// FormatException.
		string[]	day = data.Split(new string[] { "日" }, StringSplitOptions.None);
		string[]	hour = day[1].Split(new string[] { "時間" },StringSplitOptions.None);
		string[]	min = hour[1].Split(new string[] { "分" },StringSplitOptions.None);
		TimeSpan	retTime = new TimeSpan( int.Parse( day[0]),int.Parse( hour[ 0 ]),int.Parse( min[ 0 ] ),0 );

		return retTime;
	}

	//=========================================================
	//メッセージ変換
	//=========================================================
	string _SetMessage( string data )
	{
		// Nothing is cached here, so each getter call does a new lookup.
		MessageManager	message = MessageManager.Instance;
		return message.GetText( data );
	}

	//=========================================================
	//メッセージ変換（書き換えあり）
	//=========================================================
	string _SetMessage( string data, string data1 )
	{
		// The second argument is passed unchanged to the two-argument form of GetText.
		MessageManager	message = MessageManager.Instance;
		return message.GetText( data, data1 );
	}

	//=========================================================
	//特殊施設の種類
	//=========================================================
	public SpecialDecoType GetSpDecoType()
	{
		return m_eType;
	}

	//=========================================================
	//開始日付
	//=========================================================
	public DateTime GetStartTime()
	{
		return m_tStartTime;
	}

	//=========================================================
	//終了日付
	//=========================================================
	public DateTime GetEndTime()
	{
		return m_tEndTime;
	}

	//=========================================================
	//必要コストの種類
	//=========================================================
	public AssetCostKind GetCostType()
	{
		return m_eCostType;
	}

	//=========================================================
	//必要コストの量
	//=========================================================
	public int GetCostValue()
	{
		return m_iCostValue;
	}

	//=========================================================
	//効果値
	//=========================================================
	public int GetEffectValue()
	{
		return m_iValue;
	}

	//=========================================================
	//効果時間
	//=========================================================
	public TimeSpan GetTime()
	{
		return m_tTime;
	}

	//=========================================================
	//説明文
	//=========================================================
	public string GetDesc()
	{
		return _SetMessage( m_sDesc );
	}

	//=========================================================
	//効果文
	//=========================================================
	public string GetEffect()
	{
		// The effect value is passed in so the effect text can embed the number.
		return _SetMessage( m_sEffect, m_iValue.ToString() );
	}

	//=========================================================
	//効果範囲
	//=========================================================
	public string GetRange()
	{
		return _SetMessage( m_sRange );
	}

	//=========================================================
	//イベント期間中かどうか
	//=========================================================
	public bool IsEventTime()
	{
		DateTime	now = GlobalVariable.Instance.GetNowTime();

		// Both ends are inclusive, so a current time equal to the start or the end counts as
		// inside the event.
		if (m_tStartTime <= now && now <= m_tEndTime)
		{
			return true;
		}
		return false;
	}

	//=========================================================
	//開始・終了日時のセッター
	//=========================================================
	public void SetEventTime(DateTime startDate, DateTime endDate)
	{
		// Replaces both dates that Initialize parsed. SpecialDecoManager.SetSpDecoLimitTime calls
		// this for the matching record.
		m_tStartTime = startDate;
		m_tEndTime = endDate;
	}
}
