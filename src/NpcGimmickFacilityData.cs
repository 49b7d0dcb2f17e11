/*
 * Turns one comma-separated definition line for an NPC gimmick facility into typed fields and
 * hands them out through getters. Initialize does all the parsing and must run first, because the
 * constructor sets nothing. The level and start-wait getters convert the stored values on the way
 * out rather than returning them as stored.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//!< [NPCの施設情報] 設置位置、Magic、Magic位置などの情報を持っています
public class NpcGimmickFacilityData
{
	private	string				m_ID;			//!< ID
	private	FacilityBlockPos	m_sBlockPos;	//!< 設置位置
	private	MagicType			m_eMagicType;	//!< 攻撃タイプ(アイスライン、ファイアー等)
	private	int					m_iMagicLevel;	//!< Magicレベル
	private	string				m_sMagicParam;	//!< 指定位置 1文字1ブロック左上スタート
	private	bool				m_bAutoStartFlag;//!< 自動動作フラグ
	private	int					m_iStartWaitTime;//!< 自動動作待ち時間
	private	List<string>		m_pNextID;		//!< Trigger によるMagic連動時の動作
	private	bool				m_bLoop;		//!< ループ
	private	string				m_pEndWaitID;	//!< エンド地点で待機するタイミング

	public NpcGimmickFacilityData(){}
	//!< 初期化 左記形式でINIから取得した文字列を分解し、2次元データを作っているまでの処理です
	public	void		Initialize( string data )
	{
		int		iBlockX;
		int		iBlockY;
		string[]	pData;
		// Fields are read by position 0 to 10, so a line with fewer than eleven comma-separated
		// parts makes the indexing below throw.
		pData		= data.Split(new string[]{","}, StringSplitOptions.None);		
		m_ID		= (string)pData[0].Clone();// ID
		// A part that fails to parse leaves the coordinate at 0 rather than throwing.
		int.TryParse(pData[1],out iBlockX);	// 設置位置[X]
		int.TryParse(pData[2],out iBlockY);	// 設置位置[Y]
		m_sBlockPos	= new FacilityBlockPos(iBlockX,iBlockY);
		// Enum.Parse throws on a name that is not a MagicType member, and the match is
		// case-sensitive.
		m_eMagicType = (MagicType)Enum.Parse(typeof(MagicType), pData[3]); // 攻撃タイプ
		int.TryParse(pData[4],out m_iMagicLevel);		// Magicレベル
		m_sMagicParam	= (string)pData[5].Clone();		// パラメータ
		
		m_bAutoStartFlag= false;	// 自動動作ON/OFF
		// Only the exact text ON enables auto-start; anything else, including lowercase on, leaves
		// it off.
		if( pData[6] == "ON" ){
			m_bAutoStartFlag = true;
		}
		int.TryParse(pData[7],out m_iStartWaitTime);	// 自動動作待ち時間
		
		m_pNextID		= new List<string>();
		string[] pSttData;
		// An empty part still yields one empty ID, so GetNextIdNum returns 1 for it.
		pSttData = pData[8].Split(new string[]{"/"}, StringSplitOptions.None);
		for(int i = 0; i < pSttData.Length;i ++){
			m_pNextID.Add( (string)pSttData[i].Clone() );
		}		// ID情報

		m_bLoop = false;
		if( pData[9] == "ON" ){
			m_bLoop = true;
		}
		m_pEndWaitID = string.Empty;
		if( pData[10] != string.Empty ){
			m_pEndWaitID	= (string)pData[10].Clone();
		}
		
	}
	
	// IDを取得
	public	string				GetID()
	{
		return( m_ID );
	}
	
	// ブロック情報を取得
	public	FacilityBlockPos	GetBlockPos()
	{
		return( m_sBlockPos );
	}
	
	// MagicTypeを獲得
	public MagicType GetMagicType()
	{
		return( (MagicType)m_eMagicType );
	}
	
	// Magicレベル
	public int GetMagicLevel()
	{
		// The stored level is returned minus one, so a line with level 3 gives 2.
		return( m_iMagicLevel - 1 );
	}

	// Magicパラメータ　文字指定の文字を取得
	public	string	GetMagicParam()
	{
		return( m_sMagicParam );
	}

	// 動作フラグ設定
	public void	SetAutoStart( bool bVal )
	{
		m_bAutoStartFlag	= bVal;
	}
	
	// 自動動作判定
	public bool	IsAutoStart()
	{
		return( m_bAutoStartFlag );
	}

	// 動作開始待ち時間
	public int	GetStartWaitTime()
	{
		// The stored wait is multiplied by 30, so a value of 2 in the line gives 60.
		return( m_iStartWaitTime * 30 );
	}

	// 動作対象の数を返す
	public int	GetNextIdNum()
	{
		return( m_pNextID.Count );
	}
	
	public string	GetNextID( int index )
	{
		// The list is null only when Initialize has not run, and the index is not range-checked.
		if( m_pNextID == null ){
			return( string.Empty );
		}
		return( m_pNextID[index] );
	}
	
	// ループ
	public	bool	IsLoop()
	{
		return( m_bLoop );
	}
	
	public string	GetEndWaitID()
	{
		return( m_pEndWaitID );
	}
}
