//---------------------------------------------------
//	更新：2012/11/01
//	拡張：送り返しレベルクラス
//---------------------------------------------------

/*---------------------------------------------------
	送り返しレベルクラス
---------------------------------------------------*/
public class UnitLevelInfo {
		/// <summary>
		/// Level entry for a single character type. The level is not range-checked anywhere in this
		/// class.
		/// </summary>
		public	CharacterType	m_eCharaType;	//!< キャラタイプ
		public	int				m_iLevel;		//!< レベル
	
		public UnitLevelInfo(){}
		
		/**
		*@brief	パラメータ設定
		*@param	CharacterType	eType	キャラタイプ
		*@param	int		iLevel	初期レベル
		*/
		public void	Initialize( CharacterType eType, int iLevel )
		{
			m_eCharaType = eType;
			m_iLevel	 = iLevel;
		}

		// タイプを取得
		public CharacterType GetCharaType()
		{
			return(  m_eCharaType );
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
