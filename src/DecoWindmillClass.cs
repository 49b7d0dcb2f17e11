/*
 * Windmill decoration with an intro animation and an optionally timed effect. The "Init" clip
 * started by _SetInitAnimation is polled in _Process, which plays "Wait" once it ends. _Initialize
 * gathers a renderer from each child of "chr_skin" and reads the level's time-limit flag. In the
 * Main scene with that limit, _Process shows a countdown until m_tEndEffectTime passes, then
 * removes it and calls InitDecoEffect and SetDecoEffect on the map manager. Level, hit points,
 * type, dates and making flag are saved to and loaded from a version-1 FacilityDecoSaveData JSON
 * record.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 風車表示クラス.
/// </summary>
public class DecoWindmillClass : FacilityBaseClass
{
	//-------------------------------------------------.
	// プライベート.
	bool	m_bInitAnime;			// 初期化アニメーションが終わったか.

	bool	m_bEffectTime;			// エフェクト時間があるか.
	System.DateTime	m_tEndEffectTime;	// 終了時間.
	GameObject	m_pTimeObj;			// 残り時間.
	TextMesh	m_pTimeText;			// 残り時間.

	//-------------------------------------------------.
	// パブリック.

	//---------------------------------------------.
	public DecoWindmillClass(){
	}
	
	/// <summary>
	/// JSON文字列化.
	/// </summary>
	public override string ToJsonString(){
		// The binary form of each DateTime is written as a string so loading can rebuild it
		// exactly.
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
		// Any record whose Ver is not 1 is skipped, leaving the fields as they were.
		if( pJson.Ver == 1 ){
			SetLevel( pJson.Lv );
			SetHitPoint( pJson.Hp );
			SetFacilityType( (FacilityType)pJson.Type );
			m_completeDate = System.DateTime.FromBinary( long.Parse( pJson.Date ) );
			m_iMakingFlag  = pJson.Make;
			// A missing sEndEffectTime keeps the end time already held.
			if( pJson.sEndEffectTime != null ){
				m_tEndEffectTime = System.DateTime.FromBinary( long.Parse( pJson.sEndEffectTime ) );
			}
		}
	}
	
	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void _Initialize(){
		int i;

		FacilityItem Item = FacilityItemManager.Instance.GetItem( FacilityType.DecoWindmill );

		FacilityLevelInfo	pLevelInfo = FacilityItemManager.Instance.GetLevelInfo( Item.GetItemID() );

		m_pRootObj	= transform.FindChild( "offset" ).gameObject;
		GameObject	pModelObj		= m_pRootObj.transform.FindChild( "chr_skin" ).gameObject;

		m_pRenderer = new List<Renderer>();

		// One entry per direct child of chr_skin; a child lacking a MeshRenderer contributes null.
		for( i = 0; i < pModelObj.transform.childCount; i++ ){
			MeshRenderer	m_pMatRender = pModelObj.transform.GetChild(i).GetComponent<MeshRenderer>();
			m_pRenderer.Add( m_pMatRender );
		}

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
		DecoEffectInfo	pInfo = FacilityItemManager.Instance.GetDecoEffectInfo( FacilityType.DecoWindmill );
		// Uses the level current at this call for the time-limit flag.
		DecoEffectItem	pItem = pInfo.GetLevelItem( GetLevel() );
		m_bEffectTime = pItem.IsTimeActive();

		_initFacilityBase();

		// グループ変更.
		SetGroupMask( 2 );
	}


	// 情報表示モード初期化.
	protected override void _InitInfomationMode(){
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
	
		// Marks the left and right neighbours on the same row, each clamped to the map. With a
		// width of 40 and x = 39 the right cell clamps to 39, the facility's own column.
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

	/// <summary>
	/// 初期アニメーション中か.
	/// </summary>
	public bool IsInitAnime(){
		// True once the Init clip has finished and Wait has started.
		return( m_bInitAnime );
	}
	//	初期処理.
	protected override void _SetInitAnimation( bool bLoopAnime ){
		m_pAnimation.Play("Init");
		// _Process then polls for Init to stop before playing Wait.
		m_bInitAnime = false;
	}
	private void _ChengeAnime(){
		m_pAnimation.Play( "Wait" );
	}

	/// <summary>
	/// 毎フレーム処理.
	/// </summary>
	protected override void _Process(){
		//----------------------------------------------------------------.
		// デコ表示演出中は無効.
		if( m_eSceneType != SceneType.Main ){
			// This is checked before m_bAllStop and the Init wait, so outside the Main scene the
			// model is not switched from Init to Wait.
			return;
		}
		//--------------------------------------------------------------.
		if( m_bAllStop ){
			return;
		}

		//----------------------------------------------------------------.
		// 初期アニメ待ち.
		if( m_bInitAnime == false ){
			// Polled every frame until Init stops; then Wait plays and the flag stops further
			// checks.
			if( m_pAnimation.IsPlaying( "Init" ) == false ){
				_ChengeAnime();
				m_bInitAnime = true;
			}
		}

		// エフェクト時間がない.
		if( m_bEffectTime == false ){
			return;
		}

		if( IsDecoEffect() ){
			// Built once per countdown and parented here, so it moves with the windmill.
			if( m_pTimeObj == null ){
				GameObject	pObj = (UnityEngine.GameObject)GameObject.Instantiate( m_pMapMng.GetTimeFontObject() );
				pObj.SetActive( true );
				pObj.name = "EffectTime";
				pObj.transform.parent = transform;
				m_pTimeText = pObj.GetComponent<TextMesh>(); 
				m_pTimeText.transform.localPosition = new Vector3( 0f, 5.7f, -5.0f );
				m_pTimeObj = pObj;
			}
			// End minus now; an end of 12:30:00 at 12:28:15 shows 1 min 45 s.
			System.TimeSpan ts = m_tEndEffectTime.Subtract( GlobalVariable.Instance.GetNowTime() );
			m_pTimeText.text = GlobalVariable.Instance.GetTimeStr( ts, true, false, false, false, false );
		} else {
			// Nulling the text object makes the expiry calls happen once.
			if( m_pTimeObj != null ){
				Destroy( m_pTimeObj );
				m_pTimeObj = null;
				MapManager.Instance.InitDecoEffect();
				MapManager.Instance.SetDecoEffect();
			}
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
		// True with no time limit, or while the end time is not strictly before now.
		if( m_bEffectTime == true ){
			if( m_tEndEffectTime<GlobalVariable.Instance.GetNowTime() ){
				return( false );
			}
		}
		return( true );
	}
}
