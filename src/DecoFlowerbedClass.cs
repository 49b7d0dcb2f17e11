/*
 * Flowerbed decoration built on FacilityBaseClass. _Initialize wires up the "offset"/"chr_skin"
 * model, the collider and the item data, and reads from the level's DecoEffectItem whether the
 * effect has a time limit. While the scene is Main and that limit applies, _Process shows a
 * countdown text above the model until m_tEndEffectTime passes. It then removes the text and calls
 * InitDecoEffect and SetDecoEffect on the map manager. The end time comes in through
 * _SetDecoEffectTime and is saved with the other state as a version-1 FacilityDecoSaveData JSON
 * record.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 花壇表示クラス.
/// </summary>
public class DecoFlowerbedClass : FacilityBaseClass
{
	//-------------------------------------------------.
	// プライベート.

	bool	m_bEffectTime;			// エフェクト時間があるか.
	System.DateTime	m_tEndEffectTime;	// 終了時間.
	GameObject	m_pTimeObj;			// 残り時間.
	TextMesh	m_pTimeText;			// 残り時間.

	//-------------------------------------------------.
	// パブリック.

	//---------------------------------------------.
	public DecoFlowerbedClass(){
	}

	/// <summary>
	/// JSON文字列化.
	/// </summary>
	public override string ToJsonString(){
		// DateTimes are written as the string of ToBinary so LoadFromJsonString can restore them
		// exactly with FromBinary(long.Parse(...)).
		string sRet = JsonMapper.ToJson(new FacilityDecoSaveData{
			Ver			= 1,
			Hp			= m_iHitPoint.GetValue(),
			Lv			= m_iLevel,
			Type		= (int)m_eFacilityType,
			Date		= m_completeDate.ToBinary().ToString(),
			Make		= m_iMakingFlag,
			sEndEffectTime		= m_tEndEffectTime.ToBinary().ToString(),
		});
		return sRet;
	}

	/// <summary>
	/// JSONデータから読込.
	/// </summary>
	public override void LoadFromJsonString( string data ){
		FacilityDecoSaveData pJson = JsonMapper.ToObject<FacilityDecoSaveData>( data );
		// Only version 1 records are read; any other Ver leaves every field unchanged.
		if( pJson.Ver == 1 ){
			SetLevel( pJson.Lv );
			SetHitPoint( pJson.Hp );
			SetFacilityType( (FacilityType)pJson.Type );
			m_completeDate = System.DateTime.FromBinary( long.Parse( pJson.Date ) );
			m_iMakingFlag  = pJson.Make;
			// A record without sEndEffectTime keeps the current end time, which is DateTime's
			// default if nothing set it earlier.
			if( pJson.sEndEffectTime != null ){
				m_tEndEffectTime = System.DateTime.FromBinary( long.Parse( pJson.sEndEffectTime ) );
			}
		}
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void _Initialize(){
		FacilityItem Item = FacilityItemManager.Instance.GetItem( FacilityType.DecoFlowerbed );

		FacilityLevelInfo	pLevelInfo = FacilityItemManager.Instance.GetLevelInfo( Item.GetItemID() );

		m_pRootObj	= transform.FindChild( "offset" ).gameObject;
		GameObject	pModelObj		= m_pRootObj.transform.FindChild( "chr_skin" ).gameObject;

		m_pRenderer = new List<Renderer>();
		MeshRenderer	m_pMatRender = pModelObj.GetComponent<MeshRenderer>();
		m_pRenderer.Add( m_pMatRender );

		m_pCollider = GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;

		m_pAnimation = pModelObj.GetComponent<Animation>();

		m_iBlockSize = Item.GetBlockSize();
		m_iZocSize   = Item.GetZocSize();
		InitHitPoint( Item.GetHP(0) );

		// 保持メニューはデフォルト.
		m_eMenuMode = OperationMenuMode.Default;

		// エフェクト時間取得.
		DecoEffectInfo	pInfo = FacilityItemManager.Instance.GetDecoEffectInfo( FacilityType.DecoFlowerbed );
		DecoEffectItem	pItem = pInfo.GetLevelItem( GetLevel() );
		m_bEffectTime = pItem.IsTimeActive();

		_initFacilityBase();

		// グループ変更.
		SetGroupMask( 2 );
	}

	/// <summary>
	/// 毎フレーム処理.
	/// </summary>
	protected override void _Process(){
		//----------------------------------------------------------------.
		// デコ表示演出中は無効.
		if( m_eSceneType != SceneType.Main ){
			return;
		}

		// エフェクト時間がない.
		if( m_bEffectTime == false ){
			return;
		}

		if( IsDecoEffect() ){
			// Made only on the first frame of an active countdown and parented to this facility,
			// so it follows the model; the local offset raises it above and in front.
			if( m_pTimeObj == null ){
				GameObject	pObj = (UnityEngine.GameObject)GameObject.Instantiate( m_pMapMng.GetTimeFontObject() );
				pObj.SetActive( true );
				pObj.name = "EffectTime";
				pObj.transform.parent = transform;
				m_pTimeText = pObj.GetComponent<TextMesh>(); 
				m_pTimeText.transform.localPosition = new Vector3( 0f, 5.7f, -5.0f );
				m_pTimeObj = pObj;
			}
			// Remaining time is end minus now: an end of 12:30:00 and a now of 12:28:15 give 1 min
			// 45 s, which GetTimeStr formats.
			System.TimeSpan ts = m_tEndEffectTime.Subtract( GlobalVariable.Instance.GetNowTime() );
			m_pTimeText.text = GlobalVariable.Instance.GetTimeStr( ts, true, false, false, false, false );
		} else {
			// Because the object is nulled here, the expiry work runs once and later frames skip
			// it.
			if( m_pTimeObj != null ){
				Destroy( m_pTimeObj );
				m_pTimeObj = null;
				MapManager.Instance.InitDecoEffect();
				MapManager.Instance.SetDecoEffect();
			}
		}
	}
	
	/// <summary>
	/// ストレージかどうか.
	/// </summary>
	public override bool IsStorageType(){
		return( true );
	}

	/// <summary>
	/// ZOCに当たろうとしているか判定用構造体内のエリアをアタックゾーンの判定用として構築する
	/// </summary>
	public override void CreateAttackZoneZoc( ref int[,] zocOutTable ){
		int iX;
		int iY = m_sBlockPos.y;
	
		// Marks the cell one left and one right of the block position on the same row, each
		// clamped to the map. At x = 0 the left cell clamps to 0, the facility's own cell; with a
		// width of 40 and x = 39 the right one clamps to 39.
		for( int i = 0; i < 2; i++ ){
			if( i == 0 ){
				iX = m_sBlockPos.x-1;
			} else {
				iX = m_sBlockPos.x+1;
			}
			if( iX < 0 ){
				iX = 0;
			}
			if( iX >= m_pMapMng.GetWorldBlockWidthNum() ){
				iX = m_pMapMng.GetWorldBlockWidthNum()-1;
			}
			if( iY < 0 ){
				iY = 0;
			}
			if( iY >= m_pMapMng.GetWorldBlockHeightNum() ){
				iY = m_pMapMng.GetWorldBlockHeightNum()-1;
			}
			zocOutTable[iY,iX]=(int)EnumZOCAttack.ATK_Test;
		}
	}

	//--------------------------------------------------.
	// 演出時間設定.
	protected override void _SetDecoEffectTime( System.DateTime tTime ){
		m_tEndEffectTime = tTime;
	}

	// 演出終了時間取得.
	public	override System.DateTime	GetEndEffectTime(){
		return( m_tEndEffectTime );
	}
	// 演出終了してないか.
	public	override bool		IsDecoEffect(){
		// With no time limit the effect always counts as running. With one it stays running up to
		// and including the end time, since only a strictly earlier end returns false.
		if( m_bEffectTime == true ){
			if( m_tEndEffectTime<GlobalVariable.Instance.GetNowTime() ){
				return( false );
			}
		}
		return( true );
	}

}
