/*
 * Holds the values for one facility level and, in FacilityWorkerItem, for one worker level.
 * FacilityLevelItem gets its costs, build time, crystal cost, HP, attack and EXP from Initialize,
 * which FacilityLevelInfo calls while parsing. Its need level and parameters A–C come later from
 * ExtendDataInitialize, and the getters only read the fields. FacilityWorkerItem parses a
 * four-field row, resolving its name and description through MessageManager and its single cost
 * label into an AssetCostKind.
 */
using UnityEngine;
using System;

// 施設のレベル毎の項目の情報
[Serializable]
public class FacilityLevelItem
{

    private AssetCostKind[] m_eCostKind; // 施設のお金の種類
    private int[] m_iCostNum;       //施設のお金の価格
    private System.TimeSpan m_tTimeSpan;   // 施設の構築時間
    private int m_iCrystalCostNum;  // 施設に必要なクリスタルの数
    private int m_iHP;              // 施設のHP
    private int m_iAttackPoint;       // 施設の攻撃力
    private int m_iEXP;       // 施設のEXP
    
    // 拡張部分
    private int m_iNeedLevel;     // 施設のレベルアップに必要なユーザーレベル
    private int m_iPramA;       // 施設の生産量やHPの最大値
    private int m_iPramB;       // 施設の生産速度や攻撃力の最大値
    private int m_iPramC;       // 施設の拡張1

    //---------------------------------------------------------------
	// 初期化
    public FacilityLevelItem()
    {
    }

    //---------------------------------------------------------------
	// 初期化
	public void Initialize(
    AssetCostKind[] eCostKind,    // 施設のお金の種類
    int[] iCostNum,         // 施設のお金の価格
    System.TimeSpan timeSpan,   // 施設の構築時間
    int iCrystalCostNum,    // 施設に必要なクリスタルの数
    int iHP,                // 施設のHP
    int iAttackPoint,         // 施設の攻撃力
    int iExp        // 施設のexp
    )
    {

        // The arrays are kept by reference, not copied. When they come from FacilityLevelInfo they
        // are already in Gold, Mana, Resource, Crystal order with None slots last.
        m_eCostKind = eCostKind;    // おかねのしゅるい
        m_iCostNum = iCostNum;      // 金額
        m_tTimeSpan = timeSpan;
        m_iCrystalCostNum = iCrystalCostNum;
        m_iHP = iHP;
        m_iAttackPoint = iAttackPoint;
        m_iEXP = iExp;
        // 拡張部分
        m_iNeedLevel = 0;
        // Need level, A and B are zeroed until the extension table is applied; m_iPramC is not
        // assigned here and keeps whatever it held.
        m_iPramA = 0;
        m_iPramB = 0;
    }

    //---------------------------------------------------------------
	// 初期化
	public void ExtendDataInitialize(
    int iNeedLevel,     // 施設のレベルアップに必要なユーザーレベル
    int iPramA,       // 施設の生産量やHPの最大値
    int iPramB,       // 施設の生産速度や攻撃力の最大値
    int iPramC
    )
    {
        // The extension loader calls this once per level after Initialize, and it leaves the cost
        // and stat fields untouched.
        m_iNeedLevel = iNeedLevel;
        m_iPramA = iPramA;
        m_iPramB = iPramB;
        m_iPramC = iPramC;
    }

    //---------------------------------------------------------------
	// 初期化
	public void ExtendDataInitialize( FacilityLevelItem pItem )
    {
        // Copies only the four extension values from pItem, which lets FacilityLevelInfo.SetItem
        // merge them while the stored item keeps its own costs, time and stats.
        m_iNeedLevel = pItem.GetNeedLevel();
        m_iPramA = pItem.GetPramA();
        m_iPramB = pItem.GetPramB();
        m_iPramC = pItem.GetPramC();
    }
    
    //---------------------------------------------------------------
	// 施設のお金の種類を取得
	public AssetCostKind[] GetCostKind()
    {
        return m_eCostKind;
    }

    //---------------------------------------------------------------
	// 施設のお金の値を取得
	public int[] GetCostNum()
    {
        return m_iCostNum;
    }

    //---------------------------------------------------------------
	// 施設のお金の数を取得
	public int GetCostCount()
    {
        int iCount = 0  ; 
        // Counts the slots that are not None, and m_eCostKind must be set by Initialize first
        // because a null array throws here. For sorted arrays the counted slots are the leading
        // ones.
        for( int i = 0 ; i < m_eCostKind.Length  ; i++ ){

            if( AssetCostKind.None != m_eCostKind[i] ){
                iCount++;
            }
        }
        return iCount;
    }

    //---------------------------------------------------------------
	// 系統のお金が混ざってるかを取得
	public bool IsCosts()
    {
        int iCount = 0  ; 
        for( int i = 0 ; i < m_eCostKind.Length  ; i++ ){

            if( AssetCostKind.None != m_eCostKind[i] ){
                iCount++;
            }
        }
        // True when two or more cost kinds are set, for example Gold plus Mana; a single kind or
        // none gives false.
        if( 1 < iCount ){
            return true ;
        }
        return false ;
    }

    //---------------------------------------------------------------
	// 構築の時間を取得
	public System.TimeSpan GetTimeSpan()
    {
        return m_tTimeSpan;
    }

    //---------------------------------------------------------------
	// クリスタルの価格を取得
	public int GetCrystalCostNum()
    {
        return m_iCrystalCostNum;
    }

    //---------------------------------------------------------------
	// 施設のHPを取得
	public int GetHP()
    {
        return m_iHP;
    }
    
    //---------------------------------------------------------------
	// 施設の攻撃力を取得
	public int GetAttackPoint()
    {
        return m_iAttackPoint;
    }

    //---------------------------------------------------------------
	// 施設のレベルアップに必要なユーザーレベルを取得
	public int GetNeedLevel()
    {
        return m_iNeedLevel;
    }

    //---------------------------------------------------------------
	// 施設の生産量やHPの最大値を取得
	public int GetPramA()
    {
        return m_iPramA;
    }
    
    //---------------------------------------------------------------
	// 施設の生産速度や攻撃力の最大値を取得
	public int GetPramB()
    {
        return m_iPramB;
    }
    
    //---------------------------------------------------------------
	// PramCを取得
	public int GetPramC()
    {
        return m_iPramC;
    }

    //---------------------------------------------------------------
	// 施設のエクスペリエンスポイントを取得
	public int GetExp()
    {
        return m_iEXP;
    }
    
    //---------------------------------------------------------------
	// PramCの設定
	public void SetPramC( int iValue )
    {
        m_iPramC = iValue;
    }


}

//施設内の職人のレベル毎の項目の情報
public class FacilityWorkerItem
{
    /// <summary>
    /// Represents one worker level: a localized name and description plus one material kind and
    /// amount. Unlike FacilityLevelItem, it has no stats, time or extension values.
    /// </summary>
    private string m_strName;           // 名前
    private string m_strDesc;           // 説明
    private AssetCostKind m_eCostKind;  // 必要素材の種類
    private int m_iCostNum;             // 必要素材の数

    
    //---------------------------------------------------------------
	// 初期化
	public void Initialize( string[] itemData )
    {
        // Expects at least four fields: text IDs for the name and description, a cost label, and
        // an integer amount. int.Parse throws if the amount is not numeric.
        m_strName = _SetMessageString( itemData[0] );
        m_strDesc = _SetMessageString( itemData[1] );
        m_eCostKind = _SetCostKind( itemData[2] );
        m_iCostNum = int.Parse( itemData[3] );
    }

    //---------------------------------------------------------------
	// TextIDからメッセージを取得
	private string _SetMessageString(string data)
    {
        // The text is resolved once here and stored, so a later change in MessageManager's texts
        // does not update this item.
        MessageManager messageManager = MessageManager.Instance;
        return messageManager.GetText(data);
    }

    //---------------------------------------------------------------
	// 素材の設定
    // 素材の表記から素材の列挙型を返す
    private AssetCostKind _SetCostKind( string data )
    {
        // Uses the same four labels and results as FacilityLevelInfo._SetCostKind; unknown text
        // gives None, which GetCostKind then returns.
        if( "ゴールド" == data ){
            return AssetCostKind.Gold;
		}
        if( "マナ" == data ){
            return AssetCostKind.Mana;
		}
        if( "ブレイブコイズ" == data ){
            return AssetCostKind.Resource;
		}
        if( "ガーネストン" == data ){
            return AssetCostKind.Crystal;
		}
        return AssetCostKind.None;
	}

    //---------------------------------------------------------------
	// 名前を返す
	public string GetName()
    {
        return m_strName;
    }

    //---------------------------------------------------------------
	// 説明文を返す
	public string GetDesc()
    {
        return m_strDesc;
    }

    //---------------------------------------------------------------
	// 必要素材を返す
	public AssetCostKind GetCostKind()
    {
        return m_eCostKind;
    }
    
    //---------------------------------------------------------------
	// 必要素材の数を返す
	public int GetCostNum()
    {
        return m_iCostNum;
    }

    
}
