/*
 * Builds one facility's per-level data from a split text row and serves it by level index.
 * Initialize parses eleven fields per level, turns cost labels into AssetCostKind values, puts the
 * three cost slots into a fixed kind order, turns the build-time text into a TimeSpan, and stores
 * one new FacilityLevelItem per level. The extension loader later uses GetItem and SetItem to add
 * four more values to each stored level.
 */
using UnityEngine;
using System.Collections.Generic;

// 施設レベルの1つの項目の情報
[System.Serializable]
public class FacilityLevelInfo
{
    [SerializeField]
    public string m_itemID;         // アイテムID
    [SerializeField]
    public List<FacilityLevelItem> m_itemList;      // アイテムリスト

    //---------------------------------------------------------------
	// 初期化
    public FacilityLevelInfo()
    {
    }

    //---------------------------------------------------------------
	// 初期化
	public void Initialize( string[] data )
    {
        AssetCostKind[] eTypeList;
        AssetCostKind[] eNewList;
        int[] iCostList;
        int[] iNewCostList;
        int i, j , num;
        System.TimeSpan tTimeSpan;
        int iCrystalCost, iHP , iPower , iExp;
        FacilityLevelItem pItem;
        
        m_itemID = data[0];
        num = int.Parse(data[1]);
        m_itemList = new List<FacilityLevelItem>();
        // Row layout: data[0] is the item ID and data[1] the level count, followed by eleven
        // fields per level: three kind/amount pairs, build time, crystal cost, HP, attack and EXP.
        // int.Parse throws on any non-numeric field.
        for( i = 0 ; i < num ; i++ )
        {
            eTypeList = new AssetCostKind[3];
            iCostList = new int[3];
            for( j = 0 ; j < 3 ; j++ )
            {
                eTypeList[j] = AssetCostKind.None;
                iCostList[j] = 0 ;
            }
            // For example, level i = 1 reads indices 13 through 23.
            j = 2 + i*11;
            eTypeList[0] = _SetCostKind(data[j]);
            iCostList[0] = int.Parse( data[j+1] );
            eTypeList[1] = _SetCostKind(data[j+2]);
            iCostList[1] = int.Parse( data[j+3] );
            eTypeList[2] = _SetCostKind(data[j+4]);
            iCostList[2] = int.Parse( data[j+5] );
            tTimeSpan = _SetTimeSpan( data[j+6] );
            iCrystalCost = int.Parse( data[j+7] );
            iHP = int.Parse( data[j+8] );
            iPower = int.Parse( data[j+9] );
            iExp = int.Parse( data[j+10] );
             // お金の順番を割り振っていく
            _SortCostKind( eTypeList , iCostList , out eNewList , out iNewCostList );

            pItem = new FacilityLevelItem();
            pItem.Initialize( eNewList , iNewCostList , tTimeSpan , iCrystalCost , iHP , iPower , iExp );
            m_itemList.Add(pItem);

        }
    }

    //---------------------------------------------------------------
	// アイテムIDを取得
	public string GetItemID()
    {
        return m_itemID;
    }

    //---------------------------------------------------------------
	// アイテム数を取得
	public int GetItemNum()
    {
        // Before Initialize runs the list is null, and this method counts that as zero levels.
        if( null == m_itemList ){
            return 0;
        }

        return m_itemList.Count;
    }

    //---------------------------------------------------------------
	// 番号指定でアイテムを取得
	public FacilityLevelItem GetItem( int index )
    {
        FacilityLevelItem pItem = new FacilityLevelItem();
        // An index past the end returns a new blank item instead of throwing.
        if( m_itemList.Count <= index ){
            return pItem;
        }
        pItem = m_itemList[index];
        return pItem;
    }

    //---------------------------------------------------------------
	// 番号指定でアイテムを設定
	public void SetItem( int index , FacilityLevelItem item )
    {
        if( m_itemList.Count <= index ){
            return;
        }
        // Only the four extension values are copied into the stored item, so its costs, time and
        // stats stay as Initialize set them. An index past the end is ignored.
        m_itemList[index].ExtendDataInitialize( item );
    }

    //---------------------------------------------------------------
	// 施設のお金の設定
    // 施設のお金の表記から施設のお金の列挙型を返す
    private AssetCostKind _SetCostKind( string data )
    {
        // The text must match one of four fixed labels exactly; any other text, a blank cell
        // included, gives None.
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
	// お金の順列を替える
	private void _SortCostKind(
    AssetCostKind[] eType,    // 変更前お金の列挙型
    int[] iValue,       // 変更前お金の値
    out AssetCostKind[] eNewType,     // 変更後お金の列挙型
    out int[] iNewValue       // 変更後お金の値
    )
    {
        int i = 0;
        int j = 0 ;
        // The output order is Gold, Mana, Resource, Crystal, whatever the input order. None slots
        // are dropped, so unused slots at the end stay None with 0, and repeated kinds keep their
        // input order. Example: Mana 50, None 0, Gold 100 becomes Gold 100, Mana 50, None 0.
        AssetCostKind[] eTypeList = { AssetCostKind.Gold , AssetCostKind.Mana , AssetCostKind.Resource , AssetCostKind.Crystal };
        eNewType = new AssetCostKind[3];
        iNewValue = new int[3];
        for( j = 0 ; j < 3 ; j++ )
        {
            eNewType[j] = AssetCostKind.None;
            iNewValue[j] = 0 ;
        }
        j = 0 ;
        
        while ( true ){
            for( int k = 0 ; k < 3 ; k++ ){
                if( eType[k] == eTypeList[i] ){
                    eNewType[j] = eType[k];
                    iNewValue[j] = iValue[k];
                    j++;
				}
			}
            i++;
            if( 4 <= i ){
                break;
			}
		}
	}

    //---------------------------------------------------------------
	// 時間を生成
	private System.TimeSpan _SetTimeSpan( string data )
    {
        System.TimeSpan tTimeSpan;
        // The text needs the day, hour and minute markers in that order, each preceded by a
        // number, so 1日2時間30分 gives TimeSpan(1, 2, 30, 0) with seconds set to zero. If a marker is
        // missing, the next Split returns one element and indexing [1] throws.
        string[] strdata = data.Split( new string[] { "日" } , System.StringSplitOptions.None );
        string[] strdata2 = strdata[1].Split( new string[] { "時間" } , System.StringSplitOptions.None );
        string[] strdata3 = strdata2[1].Split( new string[] { "分" } , System.StringSplitOptions.None );
        
        tTimeSpan = new System.TimeSpan( int.Parse( strdata[0] ) , int.Parse( strdata2[0] ) , int.Parse( strdata3[0] ) , 0 );

        return tTimeSpan;
    }
    
    
}
