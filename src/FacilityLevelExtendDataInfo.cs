/*
 * Adds extension values to level data that is already loaded. The row's item ID selects an
 * existing FacilityLevelInfo, and each level's group of four integers goes into that level's
 * FacilityLevelItem, so the base row for the same ID must be loaded first.
 */
using UnityEngine;
using System;

// 施設データ（データベースの拡張分）
[Serializable]
public class FacilityLevelExtendDataInfo
{
    //---------------------------------------------------------------
	// 初期化
    public FacilityLevelExtendDataInfo()
    {
    }

    //---------------------------------------------------------------
	// 初期化
	public void Initialize( string[] data )
    {
        string strItem;
        FacilityLevelInfo pInfo;
        FacilityLevelItem pItem;
        int iLoop,i;

        strItem = data[0];
        iLoop = int.Parse(data[1]);
        
        pInfo = FacilityItemManager.Instance.GetLevelInfo(strItem);
        // The bound is inclusive: iLoop = 2 reads three groups, at indices 2–5, 6–9 and 10–13,
        // each holding need level, then A, B and C.
        for( i = 0 ; i <= iLoop  ; i++ )
        {
            int iNeedLevel , iPramA , iPramB , iPramC;
            pItem = pInfo.GetItem(i);
            int iPos = 2 + i*4;
            iNeedLevel = int.Parse(data[iPos]);
            iPramA = int.Parse(data[iPos+1]);
            iPramB = int.Parse(data[iPos+2]);
            iPramC = int.Parse(data[iPos+3]);
            pItem.ExtendDataInitialize( iNeedLevel , iPramA , iPramB , iPramC );
            pInfo.SetItem( i , pItem );
        }
    }	
}
