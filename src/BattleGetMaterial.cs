//------------------------------------
//	更新：2012/10/01
//	作成：バトル中手に入れたアイテム数管理クラス
//------------------------------------
using UnityEngine;

/*------------------------------------
	バトル中手に入れたアイテム数管理クラス
------------------------------------*/
public class BattleGetMaterial
{
	// 変数宣言***********************
	private float		m_fGold;				// 持ってるゴールド
	/// <summary>
	/// Upper bound for m_fGold, applied by AddGold only while m_bMaxLimitFlag is true; Initialize
	/// sets it to -1, and the mana and resource caps below follow the same rule.
	/// </summary>
	private float		m_fMaxGold;				// 持てるゴールド
	private float		m_fMana;				// 持ってるマナ
	private float		m_fMaxMana;				// 持てるマナ
	private float		m_fResource;			// 持ってる資材
	private float		m_fMaxResource;			// 持てる資材
	private int			m_iCrystal;				// 持ってるクリスタル
	/// <summary>
	/// Gates the clamping in AddGold, AddMana and AddResource; Initialize clears it and
	/// SetLimitValue sets it.
	/// </summary>
	private bool		m_bMaxLimitFlag;		// 最大量を超えないようにするためのフラグ

	/*------------------------------------
	
		コンストラクタ
	
	------------------------------------*/
	public BattleGetMaterial(){}

	/*------------------------------------
	
		リソースの初期化
	
	------------------------------------*/
	public void Initialize()
	{
		// Resets every amount to zero and every cap to -1 with clamping off, so amounts grow
		// without bound until SetLimitValue is called.
		m_fGold = 0;
		m_fMaxGold = -1;
		m_fMana = 0;
		m_fMaxMana = -1;
		m_fResource = 0;
		m_fMaxResource = -1;
		m_iCrystal = 0;
		m_bMaxLimitFlag = false;
	}

	/*------------------------------------
	
		各種最大を設定
		最大を設定するとその値を超えた分は貯めこまれます
	
	------------------------------------*/
	public void SetLimitValue( float fGold, float fMana, float fResource )
	{
		// All three caps are replaced together, and the single flag turns clamping on for every
		// type, so a type meant to stay unlimited still needs a large value here.
		m_fMaxGold = fGold;
		m_fMaxMana = fMana;
		m_fMaxResource = fResource;
		m_bMaxLimitFlag = true;
	}

	/*------------------------------------
	
		ゴールドを加算
	
	------------------------------------*/	
	public void AddGold( float fValue )
	{		
		m_fGold += fValue;
		// The clamp runs after adding, so any excess is dropped: with a cap of 100 and 90 held,
		// AddGold(20) leaves 100, not 110.
		if( m_bMaxLimitFlag && (m_fGold >= m_fMaxGold) ){
			m_fGold = m_fMaxGold;
		}
	}	
		
	/*------------------------------------
	
		ゴールド減算
	
	------------------------------------*/
	public void SubGold( float fValue )
	{
		// Subtraction has no floor and no check against the amount held, so the result can drop
		// below zero; the same holds for SubMana and SubResource.
		m_fGold -= fValue;
	}
	
	/*------------------------------------
	
		ゴールド取得
	
	------------------------------------*/
	public float GetGold()
	{
		return( m_fGold );
	}	
		
	/*------------------------------------
	
		マナを加算
	
	------------------------------------*/	
	public void AddMana( float fValue )
	{
		m_fMana += fValue;
		if( m_bMaxLimitFlag && ( m_fMana >= m_fMaxMana ) ){
			m_fMana = m_fMaxMana;
		}		
	}
		
	/*------------------------------------
	
		マナ減算
	
	------------------------------------*/
	public void SubMana( float fValue )
	{
		m_fMana -= fValue;
	}
	
	/*------------------------------------
	
		マナ取得
	
	------------------------------------*/
	public float GetMana()
	{
		return( m_fMana );
	}	
	
	/*------------------------------------
	
		資源を加算
	
	------------------------------------*/	
	public void AddResource( float fValue )
	{
		m_fResource += fValue;
		if( m_bMaxLimitFlag && (m_fResource >= m_fMaxResource) ){
			m_fResource = m_fMaxResource;
		}		
	}
		
	/*------------------------------------
	
		資源減算
	
	------------------------------------*/
	public void SubResource( float fValue )
	{
		m_fResource -= fValue;
	}
	
	/*------------------------------------
	
		資源取得
	
	------------------------------------*/
	public float GetResource()
	{
		return(  m_fResource );
	}	
		
	/*------------------------------------
	
		クリスタル加算
	
	------------------------------------*/	
	public void AddCrystal( int fValue )
	{
		// Crystals are an int with no cap and no limit flag, and there is no subtract method for
		// them here.
		m_iCrystal += fValue;
	}	
		
	/*------------------------------------
	
		クリスタル取得
	
	------------------------------------*/
	public int GetCrystal()
	{
		return( m_iCrystal );
	}	
}
