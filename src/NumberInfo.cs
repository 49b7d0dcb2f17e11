//---------------------------------------------------
//	更新：2012/09/03
//	拡張：数字管理クラス
//---------------------------------------------------
using System;
using LitJson;

/*---------------------------------------------------
	数値管理クラス
---------------------------------------------------*/
[Serializable]
public class NumberInfo
{
	/// <summary>
	/// Current amount. Only SetValue and AddValue clamp it to m_iMaxValue; SubValue and direct
	/// writes do not.
	/// </summary>
	public	int			m_iValue;		// 数値
	public	int			m_iMaxValue;	// 最大数値

	/*---------------------------------------------------
		コンストラクタ
	---------------------------------------------------*/
	public NumberInfo()
	{
		m_iValue		= 0;
		m_iMaxValue		= 0;
	}

	/**
	*@brief	コンストラクタ
	*@param	int	val	初期値
	*/
	public NumberInfo( int val, int max )
	{
		m_iValue		= val;
		m_iMaxValue		= max;
	}

	/**
	*@brief	コンストラクタ
	*@param	NumberInfo	val		コピー元
	*/
	public NumberInfo( NumberInfo val )
	{
		// A null source leaves both fields at their default of zero.
		if( val != null ){
			m_iValue	= val.GetValue();
			m_iMaxValue	= val.GetMaxValue();
		}
	}

	/**
	*@brief	JSON形式に変換しStringで返す.
	*@return	object的にクラス情報をJSON形式に変換したString.
	*/
	public string ToJsonString()
	{
		string	pJson = JsonMapper.ToJson(this);
		return(  pJson);
	}

	/**
	*@brief	データからクラスを形成する
	*@return	class
	*/
	public NumberInfo	FromString( string data )
	{
		return(  JsonMapper.ToObject<NumberInfo>( data ) );
	}

	/**
	*@brief	数値を取得
	*/
	public int GetValue()
	{
		return(  m_iValue );
	}

	// 最大値を取得
	public int GetMaxValue()
	{
		return(  m_iMaxValue );
	}

	// 初期化
	public void InitValue( int val )
	{
		m_iValue	 = val;
		m_iMaxValue	 = val;
	}

	/**
	*@brief	数値を直接設定
	*@param	int	設定値	
	*/
	public void SetValue( int val )
	{
		// Clamps only at the top. A negative value is stored as given.
		m_iValue = val;
		if( m_iValue > m_iMaxValue ){
			m_iValue = m_iMaxValue;
		}
	}

	/**
	*@brief	数値を加算
	*@param	int	val	加算値
	*@return int        最大値を超えた差分
	*/
	public int AddValue( int val )
	{
		// Returns the part of val that did not fit under the max. Example: value 8, max 10, add 5
		// gives value 10 and returns 3.
		int	diff = 0;
		// A max of zero or below is treated as unset, so the first add raises the max to the new
		// total and nothing is clamped. Example: value 5, max 0, add 3 gives max 8, value 8,
		// return 0.
		if( m_iMaxValue <= 0 ){
			m_iMaxValue = m_iValue + val;
		}

		if( m_iValue + val > m_iMaxValue ){
			diff = m_iValue + val - m_iMaxValue;
		}
		m_iValue += val;

		// 最大値を越えないようにする
		if( m_iValue > m_iMaxValue ){
			m_iValue = m_iMaxValue;
		}

		return(  diff );
	}

	/**
	*@brief	数値を減算
	*@param	int	val	減算値
	*/
	public void SubValue( int val )
	{
		// No lower bound, so the value can go below zero.
		m_iValue -= val;
	}
	
	/**
	*@brief	最大数値を直接設定
	*@param	int	設定値	
	*/
	public void SetMaxValue( int val )
	{
		m_iMaxValue = val;
	}

	/**
	*@brief	最大数値かどうか
	*/
	public bool IsMax()
	{
		return(  m_iValue >= m_iMaxValue );
	}

	/**
	*@brief	空っぽかどうか
	*/
	public bool IsEmpty()
	{
		return(  m_iValue == 0 );
	}

	/**
	*@brief	％を変換
	*/
	public float GetRatio()
	{
		// Ratio of value to max. Example: 30 of 120 gives 0.25.
		return(  (float)m_iValue/(float)m_iMaxValue );
	}
}
