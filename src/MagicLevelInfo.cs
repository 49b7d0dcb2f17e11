//---------------------------------------------------
//	更新：2012/11/01
//	拡張：魔法レベルクラス
//---------------------------------------------------

/*---------------------------------------------------
	魔法レベルクラス
---------------------------------------------------*/
public class MagicLevelInfo {
		/// <summary>
		/// Level entry for a single magic type. As with UnitLevelInfo, the level is not
		/// range-checked.
		/// </summary>
		public MagicType	m_eMagicType;	//!< 魔法タイプ
		public int			m_iLevel;		//!< レベル
	
		public MagicLevelInfo(){}
		
		/**
		*@brief	パラメータ設定
		*@param	MagicType	eType	魔法タイプ
		*@param	int		iLevel	初期レベル
		*/
		public void	Initialize( MagicType eType, int iLevel )
		{
			m_eMagicType	 = eType;
			m_iLevel	 = iLevel;
		}

		// タイプを取得
		public MagicType GetMagicType()
		{
			return(  m_eMagicType );
		}	
		// レベル取得
		public int GetLevel()
		{
			return(  m_iLevel );
		}
		public void SetLevel( int iVal )
		{
			m_iLevel		= iVal;
		}
		public void AddLevel( int iVal )
		{
			// Adds with no bound, so a negative iVal lowers the level.
			m_iLevel 		+= iVal;
		}	
}
