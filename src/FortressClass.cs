/*
 * Fortress facility. _Initialize loads its item and the level item for m_iLevel, wires up the
 * model, sets hit points for that level and builds its collision. Outside battle it also sets the
 * maximum of the resource info from the level item's PramB.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 要塞表示クラス.
/// </summary>
public class FortressClass : FacilityBaseClass
{
	//---------------------------------------------.
	public FortressClass(){
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void _Initialize(){
		FacilityItem Item = FacilityItemManager.Instance.GetItem( FacilityType.Fortress );

		FacilityLevelInfo	pLevelInfo = FacilityItemManager.Instance.GetLevelInfo( Item.GetItemID() );
		FacilityLevelItem	pLevelItem = pLevelInfo.GetItem( m_iLevel );

		m_pRootObj	= transform.FindChild( "offset" ).gameObject;
		GameObject	pModelObj		= m_pRootObj.transform.FindChild( "chr_skin" ).gameObject;

		m_pRenderer = new List<Renderer>();
		MeshRenderer	m_pMatRender = pModelObj.GetComponent<MeshRenderer>();
		m_pRenderer.Add( m_pMatRender );

		m_pCollider = GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;

		m_pAnimation = pModelObj.GetComponent<Animation>();

		// 容量情報はユーザー情報なので、ここでセット.
		if( MapManager.Instance.GetSceneMode() != SceneMode.Battle ){
			GlobalVariable.Instance.GetResourceInfoValue().SetMaxValue( pLevelItem.GetPramB() );
		}

		m_iBlockSize = Item.GetBlockSize();
		m_iZocSize   = Item.GetZocSize();
		InitHitPoint( Item.GetHP(m_iLevel) );

		// 保持メニューはデフォルト.
		m_eMenuMode = OperationMenuMode.Default;

		_initFacilityBase();

		// この施設が持つコリジョンとその他のコリジョンを作ります。
		initCollision( m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f );
		AddCollision();
		
		// グループ変更.
		SetGroupMask( 2 );
	}

	/// <summary>
	/// 毎フレーム処理.
	/// </summary>
	protected override void _Process(){
		//--------------------------------------------------------------.
		if( m_bAllStop ){
			// Apart from this stop check, the fortress has no per-frame work.
			return;
		}
	}
}
