/*
 * Map gimmick with no model. Once triggered, it counts down a number of frames, spawns a magic at
 * its block and, when that magic ends, triggers the gimmicks listed as next. InitGimmick must
 * supply the NpcGimmickFacilityData before _Process or the battle start message runs. Triggers
 * come from InuOnGimmickTrriger, called on battle start when auto-start is set or by another
 * gimmick. A gimmick with an EndWaitID starts only after that gimmick reports IsEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class GimmickClass : FacilityBaseClass 
{
	//--------------------------------------------------------------------.
	enum State{
		None,
		WaitTime,
		Magic,
		End,

	};

	bool							m_bStart;
	State							m_eState;
	int								m_iWaitTime				= -1;
	NpcGimmickFacilityData			m_pGimmickData;
	MagicBaseClass					m_pMagicClass;
	int								m_iFrameCount;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public GimmickClass(){
		m_eState = State.None;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override void _Initialize(){
		m_pRootObj	= gameObject;

		m_pRenderer = new List<Renderer>();

		m_pCollider = null;
		m_vCenterPos = new Vector3();
		m_vSize = Vector3.one;

		m_pAnimation = null;

		m_iBlockSize = 1;
		m_iZocSize   = 0;
		InitHitPoint( 99999999 );

		// 保持メニューはデフォルト.
		m_eMenuMode = OperationMenuMode.Default;


		_initFacilityBase();

		m_bStart = false;

		m_eState = State.None;
	}
	/// <summary>
	/// 初期ギミックデータを渡します
	/// </summary>
	public override void InitGimmick( NpcGimmickFacilityData pData ){
		m_eState = State.None;
		m_pGimmickData = pData;
		// A start wait of 0 or less keeps the previous counter, -1 by default.
		if( m_pGimmickData.GetStartWaitTime() > 0 ){
			m_iWaitTime = m_pGimmickData.GetStartWaitTime();
		}
	}

	/// <summary>
	/// 毎フレーム処理.
	/// </summary>
	protected override void _Process(){
		//--------------------------------------------------------------.
		if( m_bAllStop ){
			return;
		}
		switch( m_eState ){
		case State.None:
		case State.End:
			// If the awaited gimmick is missing or still running, nothing happens this frame and
			// m_bStart stays set.
			if( m_pGimmickData.GetEndWaitID() != string.Empty    ){
				GimmickClass	pClass = m_pMapMng.GetGimmickData( m_pGimmickData.GetEndWaitID() );
				if( pClass == null ){
					break;
				}
				if( pClass.IsEnd() == false ){
					break;
				}
			}
			if( m_bStart == true ){
				_StartProc();
			}
			break;
		case State.WaitTime:
			m_iWaitTime -=1;
			// One step per frame: a start wait of 3 fires on the third WaitTime frame (2, 1, 0),
			// and a wait of 0 fires on the first.
			if( m_iWaitTime <= 0 ){
				if( m_pGimmickData.GetMagicType() != MagicType.None ){
					Vector3	vPos = m_pMapMng.GetBlockPoint2WorldPos( GetBlockPos() );
					vPos.y -= ( m_pMapMng.GetBlockHeight() * 0.5f );

					// A spawn point below zero is replaced by row 1 of the same column, lowered by
					// the same half block.
					if( vPos.y < 0.0f ){
						vPos = m_pMapMng.GetBlockPoint2WorldPos( new FacilityBlockPos( GetBlockPos().x, 1 ) );
						vPos.y -= ( m_pMapMng.GetBlockHeight() * 0.5f );

					}
					m_pMagicClass = MagicManager.Instance.CreateMagic( m_pGimmickData.GetMagicType(), vPos, m_pGimmickData.GetMagicLevel() );
					m_pMagicClass.SetCharacterMode( CharacterMode.Enemy );
					// Enemy by default; Typhoon and FreshFlash are switched to Player.
					if( m_pGimmickData.GetMagicType() == MagicType.Typhoon || m_pGimmickData.GetMagicType() == MagicType.FreshFlash ){
						m_pMagicClass.SetCharacterMode( CharacterMode.Player );
					}
					m_pMagicClass.InitAttack( null );
					m_iFrameCount = 0;

					m_eState = State.Magic;
				}
				// Reloaded even when no magic fired, so with MagicType.None the gimmick stays in
				// WaitTime, repeating the countdown.
				m_iWaitTime = m_pGimmickData.GetStartWaitTime();
			}
			break;
		case State.Magic:
			m_iFrameCount++;
			if( m_pMagicClass.IsEnd() == true ){
				m_pMagicClass = null;

				// 発生トリガを発動します。
				for( int i = 0; i < m_pGimmickData.GetNextIdNum(); i++ ){
					if( m_pGimmickData.GetNextID(i) != string.Empty ){
						GimmickClass	pClass = m_pMapMng.GetGimmickData( m_pGimmickData.GetNextID(i) );
						if( pClass != null ){
							pClass.InuOnGimmickTrriger();
						}
					}

				}
				m_eState = State.End;
				m_iWaitTime = m_pGimmickData.GetStartWaitTime();
				if( m_pGimmickData.IsLoop() == true ){
					// ループ.
					m_eState = State.WaitTime;
				}
			}
			break;
		}
	}

	public void InuOnGimmickTrriger(){
		m_bStart = true;
	}

	private void _StartProc(){
		m_iWaitTime = m_pGimmickData.GetStartWaitTime();
		m_eState = State.WaitTime;
		m_pMagicClass = null;
		m_bStart = false;
		m_iFrameCount = 0;
	}

	//--------------------------------------------------------------.
	/// <summary>
	/// ギミック終了しているかどうか
	/// </summary>
	public bool IsEnd(){
		// None also counts as ended, so gimmicks waiting on one that never started may begin.
		if( m_eState == State.None || m_eState == State.End ){
			return( true );
		}
		return( false );
	}

	/// <summary>
	/// 開始メッセージ処理.
	/// </summary>
	public override void InuOnBattleStartMessage(){
		if( m_pGimmickData.IsAutoStart() == true ){
			InuOnGimmickTrriger();
		}
	}
	/// <summary>
	/// タグネーム文字列の取得
	/// </summary>
	public string GetTagName(){
		return( m_pGimmickData.GetID() );
	}
}
