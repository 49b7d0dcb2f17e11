//---------------------------------------------------
//	更新：10/01/06
//	拡張：リプレイ用最大値データクラス
//---------------------------------------------------
using UnityEngine;

/// <summary>
/// Holds a hero level and result mode set together by Initialize; before that call the getters
/// return 0 and the enum's zero value.
/// </summary>
public class ReplayResultMaxData {
	private int			m_iHeroLevel;		// 勇者レベル
	private ResultMode	m_eResultMode;		// リザルトモード
	
	public ReplayResultMaxData(){}
	// 初期化
	public void Initialize( int iHeroLevel, ResultMode eMode )
	{
		m_iHeroLevel	= iHeroLevel;
		m_eResultMode	= eMode;
	}
	
	// ゲッター
	public int GetHeroLevel()
	{
		return(  m_iHeroLevel );
	}
	// モード
	public ResultMode GetResultMode()
	{
		return(  m_eResultMode );
	}
}
