using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 施設の基底クラス. Block position and size, type, level, hit points, group mask, the
/// build/upgrade completion date and the plate shown over the facility.
/// </summary>
public class FacilityBaseClass : ModelBase
{
	/// <summary>
	/// Where the facility is shown: the map it works on, a battle, or an information window.
	/// </summary>
	public enum SceneType
	{
		Main,
		Battle,
		Infomation,
	}

	/// <summary>
	/// Making flag of an upgrade under way (UpgradeType.New marks a new build).
	/// </summary>
	protected const int c_iMakingUpgrade = 2;

	/// <summary>
	/// Save data of the facilities without their own class; traps keep their used state.
	/// </summary>
	private class FacilitySaveData : FacilityBaseSaveData
	{
		public bool bTrapUse;
	}

	protected GameObject		m_pRootObj;
	protected List<Renderer>	m_pRenderer;
	protected BoxCollider		m_pCollider;
	protected Vector3			m_vCenterPos;
	protected Vector3			m_vSize;
	protected Animation			m_pAnimation;
	protected GameObject		m_pBlockenModel;				// 破壊後モデル

	protected int				m_iBlockSize;
	protected int				m_iZocSize;
	protected OperationMenuMode	m_eMenuMode;
	protected NumberInfo		m_iHitPoint;
	protected int				m_iLevel;
	protected FacilityType		m_eFacilityType;
	protected FacilityType		m_eBlockType;					// 販売時のタイプ
	protected DateTime			m_completeDate;					// 完成日時
	protected int				m_iMakingFlag;					// 建設中フラグ
	protected SceneType			m_eSceneType;
	protected MapManager		m_pMapMng;
	protected EffectManager		m_pEffMng;
	protected bool				m_bAllStop;
	protected DateTime			m_tBoostEndTime;
	protected bool				m_bBoost;
	protected FacilityBlockPos	m_sBlockPos;
	protected FacilityBlockPos	m_sOldBlockPos;
	protected int				m_iGroupMask;
	protected CharacterMode		m_eCharaMode;
	protected bool				m_bTrapUse;
	bool						m_bSetUp;						// InitFacility済み

	protected float				m_fCollisionSize;				// 当たり判定の大きさ
	protected int				m_iAttackCount;					// 次の攻撃までのフレーム
	GameObject					m_pPlateObj;
	GameObject					m_pZocModel;

	/// <summary>
	/// Each copy of a model gets its own hit points.
	/// </summary>
	void Awake()
	{
		m_iHitPoint = new NumberInfo();
		m_pMapMng = MapManager.Instance;
		m_pEffMng = EffectManager.Instance;
		m_eSceneType = _GetMapSceneType();
	}

	SceneType _GetMapSceneType()
	{
		return ( m_pMapMng.GetSceneMode() == SceneMode.Battle ) ? SceneType.Battle : SceneType.Main;
	}

	//---------------------------------------------------------------
	// 初期化

	public void Initialize( FacilityType eType, int iLevel )
	{
		m_eFacilityType = eType;
		m_eBlockType = eType;
		m_iLevel = iLevel;
	}

	/// <summary>
	/// Sets up the model, sizes and hit points of the type and level set before.
	/// </summary>
	public void InitFacility()
	{
		_Initialize();
		m_bSetUp = true;
	}

	public void InitEditMode()
	{
		m_eSceneType = SceneType.Main;
	}

	/// <summary>
	/// A new facility waiting to be placed does no work; the one made when it is placed does.
	/// </summary>
	public void InitEditWaitingMode()
	{
		m_eSceneType = SceneType.Main;
		m_bAllStop = true;
	}

	/// <summary>
	/// The model shown in an information window: not touchable and not working.
	/// </summary>
	public void InitInfomationMode()
	{
		m_eSceneType = SceneType.Infomation;
		SetCollider( false );
		_InitInfomationMode();
	}

	protected virtual void _Initialize()
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem( m_eFacilityType );

		m_pRootObj = gameObject;
		m_pRenderer = new List<Renderer>( GetComponentsInChildren<Renderer>() );
		m_pCollider = GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;

		// Types without an item (the staircase parts) keep a size of one block and no hit points.
		m_iBlockSize = 1;
		if( pItem != null ){
			m_iBlockSize = pItem.GetBlockSize();
			m_iZocSize = pItem.GetZocSize();
			InitHitPoint( pItem.GetHP( m_iLevel ) );
		}
		m_eMenuMode = OperationMenuMode.Default;

		_initFacilityBase();
		SetGroupMask( 2 );
	}

	/// <summary>
	/// The set-up of a facility whose model stands under "offset/chr_skin" (the pomps and tanks):
	/// its renderer, collider and animation, and its size, ZOC and hit points from its item.
	/// </summary>
	protected void _InitModel()
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem( m_eFacilityType );

		m_pRootObj = transform.FindChild( "offset" ).gameObject;
		GameObject pModel = m_pRootObj.transform.FindChild( "chr_skin" ).gameObject;
		m_pRenderer = new List<Renderer>();
		m_pRenderer.Add( pModel.GetComponent<MeshRenderer>() );
		m_pCollider = GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		m_vSize = m_pCollider.bounds.extents;
		m_pAnimation = pModel.GetComponent<Animation>();

		m_iBlockSize = pItem.GetBlockSize();
		m_iZocSize = pItem.GetZocSize();
		InitHitPoint( pItem.GetHP( m_iLevel ) );
	}

	/// <summary>
	/// The part of the set-up every facility shares; the subclasses call it from _Initialize.
	/// </summary>
	protected void _initFacilityBase()
	{
		if( m_eSceneType != SceneType.Infomation ){
			m_eSceneType = _GetMapSceneType();
		}
		m_bAllStop = false;
	}

	protected virtual void _InitInfomationMode()
	{
	}

	protected void initCollision( float fSize )
	{
		m_fCollisionSize = fSize;
	}

	protected void AddCollision()
	{
		SetCollider( true );
	}

	public void SetCollider( bool bEnable )
	{
		if( m_pCollider != null ){
			m_pCollider.enabled = bEnable;
		}
	}

	public virtual void InitGimmick( NpcGimmickFacilityData pData )
	{
	}

	public virtual void InuOnBattleStartMessage()
	{
	}

	public void AllStop( bool bStop )
	{
		m_bAllStop = bStop;
	}

	//---------------------------------------------------------------
	// 毎フレーム処理

	/// <summary>
	/// Finishes a build or upgrade whose time has come, then runs the facility's own work; one
	/// loaded but not yet set up waits.
	/// </summary>
	public void Process()
	{
		if( !m_bSetUp ){
			return;
		}
		if( m_eSceneType == SceneType.Main && m_iMakingFlag != 0 && IsCompleteData() ){
			_Complete();
		}
		if( m_eSceneType == SceneType.Battle ){
			_ProcessAttack();
		}
		_Process();
	}

	/// <summary>
	/// A defence facility (FacilityAssetKind.Attack) shoots a character of the other side in its
	/// zone (its blocks and the zoc size each side, on its row, as ChangeZocType shows it) that its
	/// item's target allows (ground, air or both): the attack point of its level once every PramB
	/// frames of its level, with the shot effect of its type on the character.
	/// </summary>
	void _ProcessAttack()
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem( m_eFacilityType );
		if( m_bAllStop || IsDead() || pItem == null || pItem.GetKind() != FacilityAssetKind.Attack ){
			return;
		}
		if( 0 < m_iAttackCount ){
			m_iAttackCount--;
			return;
		}
		Msg eTarget = MessageManager.Instance.GetTextID( pItem.GetParam5() );
		CharacterManager pCharaMng = CharacterManager.Instance;
		for( int i = 0; i < pCharaMng.GetCharaCount( CharacterType.All ); i++ ){
			CharaBaseClass pChara = pCharaMng.GetChara( CharacterType.All, i );
			FacilityBlockPos pos = pChara.GetBlockPos();
			if( pChara.IsDead() || pChara.GetCharacterMode() == m_eCharaMode || pos.y != m_sBlockPos.y
				|| pos.x < m_sBlockPos.x - m_iZocSize || m_sBlockPos.x + m_iBlockSize - 1 + m_iZocSize < pos.x
				|| ( eTarget == Msg.ADV_ATTACK_TARGET_GROUND && pChara.IsFlying() ) || ( eTarget == Msg.ADV_ATTACK_TARGET_FLY && !pChara.IsFlying() ) ){
				continue;
			}
			m_iAttackCount = Mathf.RoundToInt( 1.0f / GetAttackSpeed() ) - 1;
			if( m_eFacilityType == FacilityType.CannonTower || m_eFacilityType == FacilityType.Mortar ){
				m_pEffMng.CreateEffect( EffectType.Muzzle, GetPosition(), true );
			}
			m_pEffMng.CreateEffect( _GetAttackEffect(), pChara.GetPosition(), true );
			pChara.AddDamage( pItem.GetAttackPoint( m_iLevel ), false, this, false );
			return;
		}
	}

	/// <summary>
	/// The shot of each defence: arrows, cannonballs, the magic shooter's bolt, the mortar's iron
	/// ball and the sniper trent's nuts.
	/// </summary>
	EffectType _GetAttackEffect()
	{
		switch( m_eFacilityType ){
		case FacilityType.CannonTower:		return EffectType.Cannonball;
		case FacilityType.MagicShooter:		return EffectType.MagicShooter;
		case FacilityType.Mortar:			return EffectType.MortarBom;
		case FacilityType.SniperTrent:		return EffectType.ThreeNuts;
		}
		return EffectType.Arrow;
	}

	protected virtual void _Process()
	{
	}

	//---------------------------------------------------------------
	// 建設・強化

	public bool IsCompleteData()
	{
		return m_completeDate <= GlobalVariable.Instance.GetNowTime();
	}

	public DateTime GetCompleteDate()
	{
		return m_completeDate;
	}

	public int GetMakingFlag()
	{
		return m_iMakingFlag;
	}

	public void ResetMakingFlag()
	{
		m_iMakingFlag = 0;
	}

	/// <summary>
	/// Starts a build (bNew) or an upgrade ending at tDate. Returns false when it ended at once,
	/// in which case the facility may already have been replaced on the map.
	/// </summary>
	public bool SetUpgradeTime( DateTime tDate, bool bNew = false )
	{
		m_completeDate = tDate;
		m_iMakingFlag = bNew ? (int)UpgradeType.New : c_iMakingUpgrade;
		if( IsCompleteData() ){
			_Complete();
			return false;
		}
		return true;
	}

	/// <summary>
	/// Ends the build or upgrade now: finished (bComplete) or cancelled.
	/// </summary>
	public void CloseCompleteDate( bool bComplete )
	{
		m_completeDate = GlobalVariable.Instance.GetNowTime();
		if( bComplete ){
			_Complete();
		}
		else{
			m_iMakingFlag = 0;
		}
	}

	/// <summary>
	/// An upgrade raises the level. The work is over before the map editor updates the facility,
	/// which uploads it and may remake it from this one's data.
	/// </summary>
	void _Complete()
	{
		if( m_iMakingFlag == c_iMakingUpgrade ){
			m_iLevel++;
		}
		m_iMakingFlag = 0;
		if( MapManager.Instance.GetSceneMode() == SceneMode.MapEditor ){
			MapEditorProc pEditor = GameObject.Find( "MapEditorProcObj" ).GetComponent<MapEditorProc>();
			pEditor.UpdateFacility( this, true, true );
		}
	}

	/// <summary>
	/// Takes over the saved state of the facility this one replaces.
	/// </summary>
	public void DataTransfer( FacilityBaseClass pFrom )
	{
		LoadFromJsonString( pFrom.ToJsonString() );
		m_sOldBlockPos = pFrom.GetOldBlockPos();
	}

	//---------------------------------------------------------------
	// セーブデータ

	public virtual string ToJsonString()
	{
		FacilitySaveData pData = new FacilitySaveData();
		_SaveBase( pData );
		pData.bTrapUse = m_bTrapUse;
		return JsonMapper.ToJson( pData );
	}

	public virtual void LoadFromJsonString( string data )
	{
		FacilitySaveData pData = JsonMapper.ToObject<FacilitySaveData>( data );
		if( _LoadBase( pData ) ){
			m_bTrapUse = pData.bTrapUse;
		}
	}

	/// <summary>
	/// Writes the fields that every facility saves.
	/// </summary>
	protected void _SaveBase( FacilityBaseSaveData pData )
	{
		pData.Ver = 1;
		pData.Hp = m_iHitPoint.GetValue();
		pData.Lv = m_iLevel;
		pData.Type = (int)m_eFacilityType;
		pData.Date = m_completeDate.ToBinary().ToString();
		pData.Make = m_iMakingFlag;
	}

	/// <summary>
	/// Reads them back; only version 1 is read, and false tells the caller to read nothing more.
	/// </summary>
	protected bool _LoadBase( FacilityBaseSaveData pData )
	{
		if( pData.Ver != 1 ){
			return false;
		}
		SetLevel( pData.Lv );
		SetHitPoint( pData.Hp );
		SetFacilityType( (FacilityType)pData.Type );
		m_completeDate = DateTime.FromBinary( long.Parse( pData.Date ) );
		m_iMakingFlag = pData.Make;
		return true;
	}

	//---------------------------------------------------------------
	// 基本情報

	public FacilityType GetFacilityType()
	{
		return m_eFacilityType;
	}

	public void SetFacilityType( FacilityType eType )
	{
		m_eFacilityType = eType;
	}

	public FacilityType GetBlockType()
	{
		return m_eBlockType;
	}

	public void SetBlockType( FacilityType eType )
	{
		m_eBlockType = eType;
	}

	public int GetLevel()
	{
		return m_iLevel;
	}

	public void SetLevel( int iLevel )
	{
		m_iLevel = iLevel;
	}

	public FacilityBlockPos GetBlockPos()
	{
		return m_sBlockPos;
	}

	public void SetBlockPos( FacilityBlockPos sPos )
	{
		m_sBlockPos = sPos;
	}

	public void SetBlockPos( int iX, int iY )
	{
		m_sBlockPos = new FacilityBlockPos( iX, iY );
	}

	public FacilityBlockPos GetOldBlockPos()
	{
		return m_sOldBlockPos;
	}

	public void SetOldBlockPos( FacilityBlockPos sPos )
	{
		m_sOldBlockPos = sPos;
	}

	public int GetBlockSize()
	{
		return m_iBlockSize;
	}

	public Vector3 GetPosition()
	{
		return transform.position;
	}

	public void SetPosition( Vector3 vPos )
	{
		transform.localPosition = vPos;
	}

	public Vector3 GetModelCenterPos()
	{
		return m_vCenterPos;
	}

	/// <summary>
	/// Half the size of the model's box.
	/// </summary>
	public Vector3 GetModelSize()
	{
		return m_vSize;
	}

	public int GetGroupMask()
	{
		return m_iGroupMask;
	}

	public void SetGroupMask( int iMask )
	{
		m_iGroupMask = iMask;
	}

	public void SetCharacterMode( CharacterMode eMode )
	{
		m_eCharaMode = eMode;
	}

	public CharacterMode GetCharacterMode()
	{
		return m_eCharaMode;
	}

	/// <summary>
	/// The operation menu's mode: a used trap offers its rearming (and that of all the used traps
	/// when another is used too), a removal obstacle its removal.
	/// </summary>
	public virtual OperationMenuMode GetOperationMenuMode()
	{
		if( IsTrapObject() ){
			if( !m_bTrapUse ){
				return OperationMenuMode.Trap;
			}
			for( int i = 0; i < m_pMapMng.GetTrapDataCount(); i++ ){
				if( m_pMapMng.GetTrapData( i ) != this && m_pMapMng.GetTrapData( i ).IsTrapUse() ){
					return OperationMenuMode.RecyclingTrapAll;
				}
			}
			return OperationMenuMode.RecyclingTrap;
		}
		if( m_pMapMng.IsRemovalObstacleType( m_eFacilityType ) ){
			return OperationMenuMode.RemovalBtn;
		}
		return m_eMenuMode;
	}

	//---------------------------------------------------------------
	// 耐久力

	public void InitHitPoint( int iHitPoint )
	{
		m_iHitPoint.InitValue( iHitPoint );
	}

	public void AddDamage( int iDamage )
	{
		m_iHitPoint.SubValue( iDamage );
	}

	public void SetHitPoint( int iHitPoint )
	{
		m_iHitPoint.m_iValue = iHitPoint;
	}

	public int GetMaxHitPoint()
	{
		return m_iHitPoint.GetMaxValue();
	}

	public bool IsDead()
	{
		return m_iHitPoint.GetValue() <= 0;
	}

	/// <summary>
	/// Seconds are 30 frames; an attack facility attacks once every PramB frames of its level.
	/// </summary>
	public float GetAttackSpeed()
	{
		FacilityItem pItem = FacilityItemManager.Instance.GetItem( m_eFacilityType );
		FacilityLevelItem pLevelItem = FacilityItemManager.Instance.GetLevelInfo( pItem.GetItemID() ).GetItem( m_iLevel );
		return 1.0f / pLevelItem.GetPramB();
	}

	//---------------------------------------------------------------
	// 種別

	public bool IsBlockObject()
	{
		return m_eFacilityType == FacilityType.Block || m_eFacilityType == FacilityType.BlockStaircaseL || m_eFacilityType == FacilityType.BlockStaircaseR;
	}

	public bool IsWallObject()
	{
		return m_eFacilityType == FacilityType.Wall_L || m_eFacilityType == FacilityType.Wall_R;
	}

	public bool IsObstacleObject()
	{
		return m_eFacilityType == FacilityType.Obstacle01 || m_eFacilityType == FacilityType.Obstacle02;
	}

	public bool IsTrapObject()
	{
		switch( m_eFacilityType ){
		case FacilityType.TrapTrabasami:
		case FacilityType.TrapBom:
		case FacilityType.TrapFlyingBlock:
		case FacilityType.TrapMetalCage:
			return true;
		}
		return false;
	}

	public bool IsMonumentObject()
	{
		return this is MonumentClass;
	}

	public bool IsSpDecoObject()
	{
		return this is SpecialDecoClass;
	}

	public virtual bool IsStorageType()
	{
		return false;
	}

	public virtual bool IsStorageDisp()
	{
		return IsStorageType();
	}

	//---------------------------------------------------------------
	// 罠

	/// <summary>
	/// A trap that went off is used until it is rearmed.
	/// </summary>
	public bool IsTrapUse()
	{
		return m_bTrapUse;
	}

	public void SetTrapUse( bool bUse )
	{
		m_bTrapUse = bUse;
	}

	/// <summary>
	/// A used trap hides its model; it stays touchable so it can be rearmed.
	/// </summary>
	public void DispTrap()
	{
		for( int i = 0; i < m_pRenderer.Count; i++ ){
			if( m_pRenderer[i] != null ){
				m_pRenderer[i].enabled = !m_bTrapUse;
			}
		}
	}

	//---------------------------------------------------------------
	// ブースト

	public bool IsBoostFacility()
	{
		switch( m_eFacilityType ){
		case FacilityType.ManaPomp:
		case FacilityType.GoldPomp:
		case FacilityType.Inn:
		case FacilityType.HeroBase:
			return true;
		}
		return false;
	}

	public bool IsBoost()
	{
		return m_bBoost && GlobalVariable.Instance.GetNowTime() < m_tBoostEndTime;
	}

	public virtual void SetBoost( bool bTimeSet = true )
	{
		m_bBoost = true;
		if( bTimeSet ){
			m_tBoostEndTime = GlobalVariable.Instance.GetNowTime().Add( FacilityItemManager.Instance.GetItem( m_eFacilityType ).GetBoostTime() );
		}
	}

	/// <summary>
	/// The multiplier while boosted (the item's third parameter), else 1.
	/// </summary>
	public int GetBoostValue()
	{
		if( IsBoost() ){
			return FacilityItemManager.Instance.GetItem( m_eFacilityType ).GetParam3();
		}
		return 1;
	}

	/// <summary>
	/// The boost time left.
	/// </summary>
	public TimeSpan GetBoostEndTime()
	{
		return m_tBoostEndTime.Subtract( GlobalVariable.Instance.GetNowTime() );
	}

	/// <summary>
	/// A boost end still to come restarts the boost until then.
	/// </summary>
	public void SetBoostEndTime( DateTime tTime )
	{
		m_tBoostEndTime = tTime;
		if( GlobalVariable.Instance.GetNowTime() < tTime ){
			SetBoost( false );
		}
	}

	public FacilityType GetCrystalBoostTarget()
	{
		return m_eFacilityType;
	}

	//---------------------------------------------------------------
	// 装飾効果

	public void SetDecoEffectTime()
	{
		DecoEffectItem pItem = FacilityItemManager.Instance.GetDecoEffectInfo( m_eFacilityType ).GetLevelItem( m_iLevel );
		_SetDecoEffectTime( GlobalVariable.Instance.GetNowTime().Add( pItem.GetTime() ) );
	}

	public void SetDecoEffectTime( DateTime tTime )
	{
		_SetDecoEffectTime( tTime );
	}

	protected virtual void _SetDecoEffectTime( DateTime tTime )
	{
	}

	public virtual DateTime GetEndEffectTime()
	{
		return DateTime.MinValue;
	}

	public virtual bool IsDecoEffect()
	{
		return false;
	}

	/// <summary>
	/// Hit points a decoration adds: its HitPoint percentage of this facility's level HP.
	/// </summary>
	public int getBonusHP( DecoEffectItem pItem )
	{
		int iHP = FacilityItemManager.Instance.GetItem( m_eFacilityType ).GetHP( m_iLevel );
		return iHP * _GetBonusPer( pItem, DecoEffectType.HitPoint ) / 100;
	}

	/// <summary>
	/// Attack percentage a decoration adds.
	/// </summary>
	public int getBonusAttack( DecoEffectItem pItem )
	{
		return _GetBonusPer( pItem, DecoEffectType.AttackPoint );
	}

	/// <summary>
	/// Production percentage a decoration adds to this mana or gold facility.
	/// </summary>
	public int getBonusProduction( DecoEffectItem pItem )
	{
		if( m_eFacilityType == FacilityType.ManaPomp || m_eFacilityType == FacilityType.ManaTank ){
			return _GetBonusPer( pItem, DecoEffectType.ManaProduct );
		}
		return _GetBonusPer( pItem, DecoEffectType.GoldProduct );
	}

	int _GetBonusPer( DecoEffectItem pItem, DecoEffectType eType )
	{
		int iPer = 0;
		for( int i = 0; i < pItem.GetEffectType().Length; i++ ){
			if( pItem.GetEffectType()[i] == eType ){
				iPer += pItem.GetValue()[i];
			}
		}
		return iPer;
	}

	//---------------------------------------------------------------
	// 表示

	public void SetInitAnimation( bool bLoopAnime = false )
	{
		_SetInitAnimation( bLoopAnime );
	}

	protected virtual void _SetInitAnimation( bool bLoopAnime )
	{
		if( m_pAnimation != null ){
			m_pAnimation.Play( "Init" );
		}
	}

	/// <summary>
	/// Darkens the model by fVal (0 is the normal colour), as the selected facility blinks.
	/// </summary>
	public void SetBlackColor( float fVal )
	{
		float fColor = 1.0f - fVal * 0.5f;
		for( int i = 0; i < m_pRenderer.Count; i++ ){
			if( m_pRenderer[i] != null ){
				m_pRenderer[i].material.color = new Color( fColor, fColor, fColor, 1.0f );
			}
		}
	}

	/// <summary>
	/// Shows the name and level over the facility.
	/// </summary>
	public void DispPlate()
	{
		if( m_pPlateObj == null ){
			m_pPlateObj = (GameObject)Instantiate( MapManager.Instance.GetTimeFontObject() );
			m_pPlateObj.name = "Plate";
			m_pPlateObj.transform.parent = transform;
			m_pPlateObj.transform.localPosition = new Vector3( 0.0f, m_vSize.y * 2.0f + 1.0f, -5.0f );
		}
		m_pPlateObj.SetActive( true );
		FacilityItem pItem = FacilityItemManager.Instance.GetItem( m_eFacilityType );
		string strName = ( pItem != null ) ? pItem.GetName() + " " : string.Empty;
		m_pPlateObj.GetComponent<TextMesh>().text = strName + MessageManager.Instance.GetText( Msg.IFO_LEVEL_NAME ) + ( m_iLevel + 1 ).ToString();
	}

	public void ClearPlate()
	{
		if( m_pPlateObj != null ){
			Destroy( m_pPlateObj );
			m_pPlateObj = null;
		}
		ErasePlate();
	}

	protected virtual void ErasePlate()
	{
	}

	public virtual void UpdateMaxIcon()
	{
	}

	public virtual void _Unlock()
	{
	}

	//---------------------------------------------------------------
	// ZOC

	/// <summary>
	/// Shows the zone around the facility (its block size plus the zoc size on each side).
	/// </summary>
	public void ChangeZocType( bool bDisp )
	{
		if( m_pZocModel == null ){
			m_pZocModel = new GameObject( "Zoc" );
			m_pZocModel.transform.parent = transform;
			m_pZocModel.transform.localPosition = Vector3.zero;
		}
		m_pZocModel.transform.localScale = new Vector3( m_iBlockSize + m_iZocSize * 2, 1.0f, 1.0f );
		m_pZocModel.SetActive( bDisp );
	}

	public void DeleteZocModel()
	{
		if( m_pZocModel != null ){
			Destroy( m_pZocModel );
			m_pZocModel = null;
		}
	}

	public void ReleaseAttackZoneZoc()
	{
		if( m_pZocModel != null ){
			m_pZocModel.SetActive( false );
		}
	}

	/// <summary>
	/// Marks the cells of the zone on the facility's row, clamped to the map.
	/// </summary>
	public virtual void CreateAttackZoneZoc( ref int[,] zocOutTable )
	{
		int iWidth = m_pMapMng.GetWorldBlockWidthNum();
		int iX0 = Math.Max( 0, m_sBlockPos.x - m_iZocSize );
		int iX1 = Math.Min( iWidth - 1, m_sBlockPos.x + m_iBlockSize - 1 + m_iZocSize );
		int iY = Math.Min( Math.Max( 0, m_sBlockPos.y ), m_pMapMng.GetWorldBlockHeightNum() - 1 );
		for( int iX = iX0; iX <= iX1; iX++ ){
			zocOutTable[iY, iX] = (int)EnumZOCAttack.ATK_Test;
		}
	}
}
