using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// NGワード管理. The words come one a line from data/NgWordList; CheckText is false when the
/// text holds one of them, in any letter case.
/// </summary>
public class NgWordManager
{
	private List<string>	m_pWordList = new List<string>();	// NGワード

	public void Initialize()
	{
		TextAsset pData = (TextAsset)Resources.Load( "data/NgWordList" );
		m_pWordList = new List<string>( pData.text.Split( new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries ) );
	}

	/// <summary>
	/// 文字列チェック. True when the text holds no NG word.
	/// </summary>
	public bool CheckText( string text )
	{
		for( int i = 0; i < m_pWordList.Count; i++ )
		{
			if( text.IndexOf( m_pWordList[ i ], StringComparison.OrdinalIgnoreCase ) >= 0 )	return false;
		}
		return true;
	}
}
