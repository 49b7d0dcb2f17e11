/*
 * Plans where a character moves next and stores the plan as a queue of action entries: walks to a
 * block, stair steps between rows, and timed waits. The parameterless InitThinkStatus is the
 * planner. In walk-around mode it makes short strolls about a fixed block. In worker mode it heads
 * for the attack object or wanders. Otherwise it scans up to five priority slots of facility or
 * character types and routes to the cheapest reachable target, with a drop to the lower row and a
 * random walk as fallbacks. Routes come from _CreateWalkLine, which chains downward stair steps
 * through _CreateWalkLineProc and _CreateStaircaseDownAction. GetAction, SetNextAction and
 * GetNextAction consume the queue from the front and replan when it runs low, so the
 * three-argument InitThinkStatus must run first to bind the managers and create the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharaThinkBase : MonoBehaviour {

	/// <summary>
	/// Manager singletons, fetched in the three-argument InitThinkStatus; every planning method
	/// reads the map and random source through them.
	/// </summary>
	private CharacterManager	m_pCharaMng;
	private MapManager			m_pMapMng;
	private GlobalVariable		m_pGlobalValMng;

	/// <summary>
	/// Index of the priority slot whose target was last chosen, cast from the loop counter k;
	/// IsTargetFacility answers false while it equals AI_Priority.Max.
	/// </summary>
	private AI_Priority			m_eAiPriority;
	private CharaBaseClass		m_pCharaBaseClass;
	/// <summary>
	/// Current plan; entry 0 is the action being carried out, GetAction returns it and
	/// SetNextAction removes it.
	/// </summary>
	private List<_ACTION_VALUE_>m_pActionList;
	/// <summary>
	/// Snapshot of the plan, taken with a copy just before most paths replace or rebuild
	/// m_pActionList.
	/// </summary>
	private List<_ACTION_VALUE_>m_pActionListBack;
	/// <summary>
	/// Object a worker is heading to: the facility given to InitWorkerMode or the attack object
	/// found while planning.
	/// </summary>
	private ModelBase			m_pSelectObject;
	/// <summary>
	/// Priority slots indexed 0 to 4 by the planner, so the array needs at least five entries; each
	/// holds a FacilityTypeForCheck value, or AllCharacter to say the slot targets characters.
	/// </summary>
	private int[]				m_iAiParam_F;
	/// <summary>
	/// Character type per slot, read only when the matching facility slot holds AllCharacter;
	/// CHR_NONE there leaves the slot with no candidates.
	/// </summary>
	private int[]				m_iAiParam_C;
	/// <summary>
	/// Kinds of the last chosen target; a pick stores the slot's type in one of these and None or
	/// CHR_NONE in the other.
	/// </summary>
	private FacilityTypeForCheck	m_eNowAiParam_F;
	private CharacterType			m_eNowAiParam_C;

	/// <summary>
	/// Set when a route to the walk-around centre or to a worker target was built; in walk-around
	/// mode the planner keeps rerouting to the centre while it is set.
	/// </summary>
	private bool				m_bRePosition;
	private bool				m_bWalkAroundMode;
	private FacilityBlockPos	m_sWalkAroundPos;
	private bool				m_bWorkerMode;
	/// <summary>
	/// Counts consecutive picks whose route ends on the block the character already stands on; at 3
	/// such a pick is no longer applied, and a random walk or a pick that moves resets it to 0.
	/// </summary>
	private int					m_iSameCount;

	/// <summary>
	/// How _CreateWalkLineProc treats stairs: NONE never searches for stairs, DOWN chains stair
	/// descents until the target row, DOWN_END stops after the next stair step.
	/// </summary>
	private enum AiKaidanModeType {
		AI_KAIDAN_NONE,
		AI_KAIDAN_UP,
		AI_KAIDAN_DOWN,
		AI_KAIDAN_DOWN_END,
	};

	/// <summary>
	/// Setup that must precede every other call: binds the singletons, stores the caller's slot
	/// arrays and gives a fresh empty plan; it also turns walk-around mode off and leaves the other
	/// mode flags as they were.
	/// </summary>
	public	void InitThinkStatus( CharaBaseClass baseClass, int[] iAiParam_F, int[] iAiParam_C ) {

		m_pCharaMng		= CharacterManager.Instance;
		m_pMapMng		= MapManager.Instance;
		m_pGlobalValMng	= GlobalVariable.Instance;
		m_pCharaBaseClass		= baseClass;
		m_iAiParam_F	= iAiParam_F;
		m_iAiParam_C	= iAiParam_C;
		m_pActionList		= null;
		m_pActionList		= new List<_ACTION_VALUE_>();
		m_pActionListBack	= null;
		m_bWalkAroundMode	= false;

	}

	/// <summary>
	/// The first call only records the centre and enables walk-around mode. A later call, made
	/// while the mode is already on, also reroutes the current plan toward the new centre.
	/// </summary>
	public	void	InitWalkAroundStatus( FacilityBlockPos pos ) {

		if ( m_bWalkAroundMode == true ) {

			int iCount = 0;

			FacilityBlockPos	blockPos;
			_ACTION_VALUE_		av;
			Vector3				vOffsetPos = new Vector3( 0, 0, 0 );

			// If the character is not over a map block, nothing changes, not even the centre or
			// the mode flag.
			if ( m_pMapMng.GetWorldPos2BlockPoint( m_pCharaBaseClass.GetPosition(), false, vOffsetPos, out blockPos ) == false ) {

				return;
			}

			// Same one-row-down shift the planner applies to its own start block before routing.
			blockPos.y--;

			m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );


			// A pending Wait or Walk can simply be dropped, but any other action, such as a stair
			// step under way, stays as entry 0 so the new route is appended after it.
			av = m_pActionList[0];
			if ( av.m_eParam == CharaThinkState.Wait || av.m_eParam == CharaThinkState.Walk ) {

				m_pActionList.Clear();

			}
			else {
				iCount = m_pActionList.Count;

				if ( iCount > 1 ) {
					m_pActionList.RemoveRange(1, iCount - 1 );
				}
			}

			// iCount only collects the route cost here and the result is not used; m_bRePosition
			// is raised only when a route was actually found.
			if ( this._CreateWalkLine( blockPos, pos, true, false, ref iCount, ref m_pActionList ) == true ) {
				m_bRePosition = true;
			}
		}

		m_bWalkAroundMode = true;
		m_sWalkAroundPos = pos;
	}

	/// <summary>
	/// Sends a worker to a facility, or makes it wander when there is none or no route exists. The
	/// worker flag it sets changes later planning to attack-object-or-wander and turns off wall
	/// checks in _CreateWalkLine.
	/// </summary>
	public	void	InitWorkerMode(FacilityBaseClass facilityBase) {

		int iCount = 0;

		m_pActionList.Clear();

		if ( facilityBase != null && this._CreateWalkLine( m_pCharaBaseClass.GetBlockPos(), facilityBase.GetBlockPos() , true, false, ref iCount, ref m_pActionList ) == true ) {

			m_bRePosition	= true;
			m_pSelectObject	= facilityBase;

		}
		else {

			m_pActionList.Clear();
			this._CreateRandomWalk( m_pCharaBaseClass.GetBlockPos(), ref m_pActionList );
		}

		m_bWorkerMode = true;

	}
	/// <summary>
	/// Main planner. Returns true when it set a target route, a worker plan or a recovery descent,
	/// and false for walk-around plans, the random-walk fallback, or when the character is not over
	/// a block, in which case the plan is left untouched.
	/// </summary>
	public bool InitThinkStatus() {

		FacilityBlockPos		bPos;
		Vector3					vOffsetPos = new Vector3( 0, 0, 0 );
		int						i, k, EsiLen, iMin, iMax, iLen;
		int						iStandBlockCnt = 0;
		int						iLenMin, iLenMax;
		bool					bSameFieldPriority;

		List<ModelBase>			pCheckTargetList = new List<ModelBase>();
		List<_ACTION_VALUE_>	pActionList	= new List<_ACTION_VALUE_>();
		List<_ACTION_VALUE_>	pFinishAction = null;

		FacilityBlockPos		TargetPos;
		FacilityBaseClass		FbaseClass;
		CharaBaseClass			CbaseClass;
		ModelBase				modelTmp;

		FacilityTypeForCheck	eAiParamF = FacilityTypeForCheck.None;
		CharacterType			eAiParamC = CharacterType.CHR_NONE;

		m_pGlobalValMng.DebugOutput("SetNextAction - " + m_pCharaBaseClass.gameObject.name );
		m_pGlobalValMng.DebugOutput(StackTraceUtility.ExtractStackTrace());

		if ( m_pMapMng.GetWorldPos2BlockPoint( m_pCharaBaseClass.GetPosition(), false, vOffsetPos, out bPos ) == false ) {

			return false;
		}

		// Works one row down from the block the body is in, except at row 0.
		if ( bPos.y > 0 ) {
			--bPos.y;
		}

		// iLenMin and iLenMax bound the x range of the stretch around bPos; the same-row filter
		// below keeps only targets inside it.
		m_pMapMng.GetBlockEdgePos( bPos, false, m_pCharaBaseClass.IsSkyMode(), out iLenMin, out iLenMax );
		iLen = 0;
		if ( m_bWalkAroundMode == true ) {

			if ( m_bRePosition == true ) {
				// Away from the centre: rebuild a route back to it and return without adding a
				// stroll.
				if ( bPos.x != m_sWalkAroundPos.x && bPos.y != m_sWalkAroundPos.y ) {

					m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );

					m_pActionList.Clear();
					if ( this._CreateWalkLine( bPos, m_sWalkAroundPos, true, false, ref iLen, ref m_pActionList ) == true ) {
						m_bRePosition = true;
					}

					return false;
				}
				else {
					m_bRePosition = false;
				}
			}

			// _CreateAraoundWalk appends rather than replaces, so an entry still left by
			// SetNextAction stays in front of the new stroll.
			this._CreateAraoundWalk( bPos, ref m_pActionList );
			m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );

			return false;
		}

		// False means targets are first limited to the character's own row and stretch; true means
		// every candidate of a slot is considered, reached over stairs if needed.
		bSameFieldPriority = m_pCharaBaseClass.IsStairsPriority();

		// Runs once when stairs priority is already on; otherwise a second pass repeats slots 1 to
		// 4 with the row limit lifted.
		while ( true ) {

			EsiLen = 5;
			// Worker branch always returns true: a route to the attack object when one exists and
			// is reachable, otherwise a random walk.
			if ( m_bWorkerMode == true ) {
				if ( m_pCharaBaseClass.GetAttackObj() != null ) {

					m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );

					m_pActionList.Clear();
					if ( this._CreateWalkLine( m_pCharaBaseClass.GetBlockPos(), m_pCharaBaseClass.GetAttackObj().GetBlockPos() , true, false, ref iLen, ref m_pActionList ) == true ) {

						m_bRePosition		= true;
						m_pSelectObject	= m_pCharaBaseClass.GetAttackObj();
						return true;
					}
				}

				m_pActionList.Clear();
				this._CreateRandomWalk( m_pCharaBaseClass.GetBlockPos(), ref m_pActionList );
				return true;

			}

			for ( k = iStandBlockCnt; k < EsiLen; k++ ) {

				iMin = 0;

				// iMin becomes the number of candidates in this slot: facilities of the slot type,
				// or characters of the slot's character type; a slot with zero candidates is
				// skipped.
				if ( m_iAiParam_F[k] != (int)FacilityTypeForCheck.AllCharacter ) {

					iMin = m_pMapMng.GetFacilityNum( (FacilityTypeForCheck)m_iAiParam_F[k] );
				}
				else if ( m_iAiParam_C[k] != (int)CharacterType.CHR_NONE ) {

					iMin = m_pCharaMng.GetCharaCount( (CharacterType)m_iAiParam_C[k] );
				}

				if ( iMin > 0 ) {

					// UInt16.MaxValue (65535) marks "no target yet" and "no length yet", so any
					// real route cost is smaller.
					int					iMinTarget	= UInt16.MaxValue;
					int					iMinLength	= UInt16.MaxValue;
					bool				bWallObject;

					// Normally runs once; for slot 0 it runs a second time, without the row limit,
					// when the limited scan found nothing.
					while ( true ) {

						pCheckTargetList.Clear();

						iMax = iMin;
						for ( i = 0; i < iMax; i++ ) {

							if ( m_iAiParam_F[k] != (int)FacilityTypeForCheck.AllCharacter ) {

								FbaseClass = m_pMapMng.GetFacilityItem( (FacilityTypeForCheck)m_iAiParam_F[k], i );

								if ( FbaseClass.IsDead() == true ) {
									continue;
								}

								// An equal group mask counts as the same side, so facilities of
								// the character's own group are skipped.
								if ( m_pCharaBaseClass.GetGroupMask() == FbaseClass.GetGroupMask() ) {
									continue;
								}
								TargetPos = FbaseClass.GetBlockPos();
								modelTmp	= FbaseClass;
							}
							else {

								CbaseClass = m_pCharaMng.GetChara( (CharacterType)m_iAiParam_C[k], i );

								if ( m_pCharaBaseClass == CbaseClass) {
									continue;
								}

								if ( CbaseClass.IsDead() == true ) {
									continue;
								}

								// Most characters target other groups; recovery types target their
								// own group instead, a fairy only members on foot, any other
								// healer only members that are not healers themselves.
								if ( m_pCharaBaseClass.IsRecoveryType() == false ) {
									if ( m_pCharaBaseClass.GetGroupMask() == CbaseClass.GetGroupMask() ) {
										continue;
									}
								}
								else {

									if ( m_pCharaBaseClass.GetGroupMask() != CbaseClass.GetGroupMask() ) {
										continue;
									}

									if ( m_pCharaBaseClass.GetCharaType() == CharacterType.PC_FAIRY ) {
										if ( CbaseClass.GetSkyMode() != CharaGaitType.Walk ) {
											continue;
										}
									}
									else if ( CbaseClass.IsRecoveryType() == true ) {
										continue;
									}
								}

								CbaseClass.CulcBlockPos( out TargetPos );
								modelTmp = CbaseClass;

							}

							// A coordinate of UInt16.MaxValue marks a target with no valid block,
							// which cannot be routed to.
							if ( TargetPos.x == UInt16.MaxValue || TargetPos.y == UInt16.MaxValue ) {
								continue;
							}

							if ( bSameFieldPriority == false ) {
								if ( TargetPos.y == bPos.y			&&
									iLenMin			<= TargetPos.x	&&
									TargetPos.x		<= iLenMax	) {

									pCheckTargetList.Add( modelTmp );
								}
							}
							else {
								pCheckTargetList.Add( modelTmp );
							}
						}

						if ( bSameFieldPriority == false && k == 0 && pCheckTargetList.Count == 0 ) {

							bSameFieldPriority = true;

							continue;
						}

						break;
					}

					iMax = pCheckTargetList.Count;

					// Routes to every kept candidate and keeps the cheapest; the strict comparison
					// keeps the earlier candidate on a tie.
					for ( i = 0; i < iMax; i++ ) {

						bWallObject	= false;
						iLen		= 0;
						pActionList.Clear();
						TargetPos.x = UInt16.MaxValue;
						TargetPos.y = UInt16.MaxValue;

						if ( m_iAiParam_F[k] != (int)FacilityTypeForCheck.AllCharacter ) {

							FbaseClass = (FacilityBaseClass)pCheckTargetList[i];
							TargetPos	= FbaseClass.GetBlockPos();
							bWallObject = FbaseClass.IsWallObject();
						}
						else {

							CbaseClass = (CharaBaseClass)pCheckTargetList[i];
							TargetPos	= CbaseClass.GetBlockPos();
						}

						// iLen is reset per candidate, so it holds this route's cost alone; wall
						// targets are passed on so their own wall does not block the route.
						if ( this._CreateWalkLine( bPos, TargetPos, bSameFieldPriority, bWallObject, ref iLen, ref pActionList ) == true ) {

							if ( iMinLength > iLen ) {

								modelTmp	= pCheckTargetList[i];
								iMinTarget	= i;
								iMinLength	= iLen;

								// Copied because pActionList is cleared and reused for the next
								// candidate.
								pFinishAction		= new List<_ACTION_VALUE_>( pActionList );
								if ( m_iAiParam_F[k] != (int)FacilityTypeForCheck.AllCharacter ) {

									eAiParamF	= (FacilityTypeForCheck)m_iAiParam_F[k];
									eAiParamC	= CharacterType.CHR_NONE;
								}
								else {

									eAiParamF	= FacilityTypeForCheck.None;
									eAiParamC	= (CharacterType)m_iAiParam_C[k];
								}

							}
						}
					}

					if ( iMinTarget != UInt16.MaxValue ) {

						_ACTION_VALUE_		av;
						FacilityBlockPos	basicPos	= new FacilityBlockPos(UInt16.MaxValue,UInt16.MaxValue);
						FacilityBlockPos	finishPos	= new FacilityBlockPos(UInt16.MaxValue,UInt16.MaxValue);
						m_pCharaBaseClass.CulcBlockPos( out basicPos );
						// The last entry of the chosen plan is where the route ends.
						av = pFinishAction[pFinishAction.Count - 1];
						finishPos = av.m_sPos;

						// Once three routes in a row ended on the character's own block, a further
						// pick from this slot is not applied and the search goes on to later
						// slots, ending at the random walk that resets the counter.
						if ( m_iSameCount < 3 ) {

							m_pActionList.Clear();
							m_pActionList		= new List<_ACTION_VALUE_>( pFinishAction );
							m_pActionListBack	= new List<_ACTION_VALUE_>( m_pActionList );
							pFinishAction.Clear();
							pFinishAction		= null;

							m_eAiPriority	= (AI_Priority)k;
							m_eNowAiParam_F	= eAiParamF;
							m_eNowAiParam_C	= eAiParamC;

							if ( basicPos == finishPos ) {

								// Nothing to walk: a healer waits for GetRandom(1, 3) times 30
								// instead, while other types keep the route, raise the counter and
								// run WalkCheckThink.
								if ( m_pCharaBaseClass.IsRecoveryType() == true) {

									av				= new _ACTION_VALUE_();
									av.m_eParam		= CharaThinkState.Wait;
									av.m_iTime		= m_pGlobalValMng.GetRandom( 1, 3, "318"  ) * 30;
									pFinishAction	= new List<_ACTION_VALUE_>();
									pFinishAction.Add( av );

									m_pActionList.Clear();
									m_pActionList		= new List<_ACTION_VALUE_>( pFinishAction );
									m_pActionListBack	= new List<_ACTION_VALUE_>( m_pActionList );
									pFinishAction.Clear();
									pFinishAction		= null;
								}
								else {

									m_iSameCount++;
									m_pCharaBaseClass.WalkCheckThink();
								}
							}
							else {

								m_iSameCount = 0;
							}

							return true;
						}
					}

					// Restores the row limit for slots 1 to 4 if the retry for slot 0 lifted it.
					if ( k == 0 && m_pCharaBaseClass.IsStairsPriority() == false ) {
						bSameFieldPriority = m_pCharaBaseClass.IsStairsPriority();
					}
				}
			}

			// Second pass: no row limit, starting from slot 1.
			if ( bSameFieldPriority == false ) {
				bSameFieldPriority = true;
				iStandBlockCnt	= 1;
				continue;
			}

			break;
		}

		// In recovery mode, with no target found, tries to go down one row; DOWN_END ends the plan
		// after the first stair step, and wall checks apply only when not in sky mode.
		if ( m_pCharaBaseClass.GetCharacterMode() == CharacterMode.Recovery && bPos.y > 0 ) {

			pActionList.Clear();
			iLen = 0;

			TargetPos = bPos;
			TargetPos.y--;

			if ( this._CreateWalkLineProc( AiKaidanModeType.AI_KAIDAN_DOWN_END, bPos, TargetPos, true, !m_pCharaBaseClass.IsSkyMode(), false, ref pActionList, ref iLen ) == true ) {

				m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );

				m_pActionList = new List<_ACTION_VALUE_>( pActionList );
				return true;
			}
		}

		// Fallback: a random walk on the current stretch, reported as false.
		m_pActionList.Clear();
		this._CreateRandomWalk( bPos, ref m_pActionList );
		m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );
		return false;
	}

	/// <summary>
	/// Replaces the plan with a single walk to pos, keeping the old plan in the snapshot.
	/// </summary>
	public	void	CreateWalk( FacilityBlockPos pos ) {

		m_pActionListBack = new List<_ACTION_VALUE_>( m_pActionList );
		m_pActionList.Clear();
		_ACTION_VALUE_	av;
		av			= new _ACTION_VALUE_();
		av.m_eParam	= CharaThinkState.Walk;
		av.m_sPos	= pos;
		m_pActionList.Add( av );
	}

	private	bool		_CreateWaliLine_old( FacilityBlockPos nowPos, FacilityBlockPos targetPos, bool bStairsPriority, bool bTargetWall, ref int iCount, ref List<_ACTION_VALUE_> pActionList ) {

		int							a, b, c, d, iMax, iOut, iInLeft, iInRight;
		bool						bFinish, bFlagSkyFlyCheck;
		AiKaidanModeType			eAiMode		= AiKaidanModeType.AI_KAIDAN_NONE;
		FacilityBlockPos			basicPos	= nowPos;
		FacilityBlockPos			finishPos	= targetPos;
		_ACTION_VALUE_				av, AVOut;

		bFlagSkyFlyCheck = false;
		if ( m_pCharaBaseClass.GetSkyMode() != CharaGaitType.Fly) {

			bFlagSkyFlyCheck = true;
		}

		if ( m_bWorkerMode == true ) {
			bFlagSkyFlyCheck = false;
		}

		if ( m_pCharaBaseClass.GetCharacterMode() == CharacterMode.Enemy ) {
			bFlagSkyFlyCheck = false;
		}

		ulong					ulBlockInfo;
		FacilityBlockPos		pos;
		List<_ACTION_VALUE_>	avList;


		if ( nowPos.y < targetPos.y ) {

			bool	bEmptyFlg = false;

			eAiMode = AiKaidanModeType.AI_KAIDAN_UP;

			for ( FacilityBlockPos AvePos = nowPos; AvePos.x < targetPos.x; AvePos.x++ ) {

				int iFloorNo		= (int)m_pMapMng.GetBlockPosToBlockType( AvePos.x, nowPos.y);

				bool bTargetFlg	= m_pMapMng.IsBlockPosToStandBlock( AvePos.x, nowPos.y );

				//	ブロックの左左に　空があった場合
				if ( iFloorNo == (int)FacilityType.None && bTargetFlg == false ) {

					bEmptyFlg = true;

					break;
				}

			}

			if ( bEmptyFlg == false ) {
				List<_ACTION_VALUE_>	pActionListTmp	= new List<_ACTION_VALUE_>();
				FacilityBlockPos		stairsPos;
				FacilityBlockPos		swapPos;
				stairsPos	= new FacilityBlockPos();

				m_pMapMng.GetBlockEdgePos( nowPos, bFlagSkyFlyCheck, m_pCharaBaseClass.IsSkyMode() , out iOut, out iInRight );

				c		= iInRight - iOut;
				for ( a = 0; a < c + 1; a++ ) {

					pos.x = iOut + a;
					pos.y = nowPos.y;

					if ( m_pMapMng.IsStartStaircase( pos, StairsType.None, out ulBlockInfo ) == true ) {

						if ( (ulBlockInfo & 8) != 0 ) {

							AVOut				= new _ACTION_VALUE_();
							AVOut.m_eParam		= CharaThinkState.StaircaseLeftDown;
							AVOut.m_sPos.x		= pos.x - 1;
							AVOut.m_sPos.y		= pos.y - 1;

							pActionListTmp.Add( AVOut );
							stairsPos = pos;
						}

						if ( ( ulBlockInfo & 16 ) != 0 ) {

							AVOut				= new _ACTION_VALUE_();
							AVOut.m_eParam		= CharaThinkState.StaircaseRightDown;
							AVOut.m_sPos.x		= pos.x + 1;
							AVOut.m_sPos.y		= pos.y - 1;

							pActionListTmp.Add( AVOut );
							stairsPos = pos;
						}

						if ( ( ulBlockInfo & 2 ) != 0 ) {

							AVOut				= new _ACTION_VALUE_();
							AVOut.m_eParam		= CharaThinkState.StaircaseLeftUp;

							AVOut.m_sPos.x		= pos.x + 1;
							AVOut.m_sPos.y		= pos.y + 1;
							pActionListTmp.Add( AVOut );
							stairsPos = pos;
						}

						if ( ( ulBlockInfo & 4 ) != 0 ) {

							AVOut				= new _ACTION_VALUE_();
							AVOut.m_eParam		= CharaThinkState.StaircaseRightUp;

							AVOut.m_sPos.x		= pos.x - 1;
							AVOut.m_sPos.y		= pos.y + 1;
							pActionListTmp.Add( AVOut );
							stairsPos = pos;
						}
					}
				}

				if (pActionListTmp.Count == 1 ) {

					pActionList = new List<_ACTION_VALUE_>( pActionListTmp );

					AVOut			= new _ACTION_VALUE_();
					AVOut.m_eParam	= CharaThinkState.Walk;
					AVOut.m_sPos	= stairsPos;

					pActionList.Insert( 0, AVOut );
					return true;
				}

				swapPos			= nowPos;
				nowPos			= targetPos;
				targetPos		= swapPos;
			}

		}
		else if ( nowPos.y > targetPos.y ) {

			eAiMode = AiKaidanModeType.AI_KAIDAN_DOWN;
		}

		while ( true ) {

			if ( targetPos.y == nowPos.y ) {

				bFinish	= true;
				c		= Mathf.Abs( targetPos.x - nowPos.x ) + 1;	//	引いたマイナスの値をプラスにして　1足す

				if ( m_pCharaBaseClass.IsSkyMode() == false ) {

					for ( a = 0; a < c; a++ ) {

						b = Mathf.Min( targetPos.x, nowPos.x ) + a;
						d = nowPos.y;

						if ( m_pMapMng.GetBlockPosToBlockType( b, d ) == FacilityType.None || ( bFlagSkyFlyCheck == true && !bTargetWall && m_pMapMng.IsFacilityWallType( b, d ) == true ) ) {
							bFinish = false;
							break;
						}
					}
				}

				if ( bFinish == true ) {

					if ( eAiMode == AiKaidanModeType.AI_KAIDAN_UP) {

						pActionList.Reverse();
						avList = new List<_ACTION_VALUE_>(pActionList);
						pActionList.Clear();

						nowPos		= basicPos;
						targetPos	= finishPos;

						for ( a = 0; a < avList.Count - 1; a++ ) {

							AVOut	= new _ACTION_VALUE_();
							av		= avList[a];
							pos		= av.m_sPos;

							if ( av.m_eParam == CharaThinkState.Walk ) {
								continue;
							}

							if ( av.m_eParam == CharaThinkState.StaircaseLeftDown ) {
								AVOut.m_eParam	= CharaThinkState.StaircaseLeftUp;
								AVOut.m_sPos.x	= av.m_sPos.x + 1;
								AVOut.m_sPos.y	= av.m_sPos.y + 1;
							}
							else if ( av.m_eParam == CharaThinkState.StaircaseRightDown) {
								AVOut.m_eParam	= CharaThinkState.StaircaseRightUp;
								AVOut.m_sPos.x	= av.m_sPos.x - 1;
								AVOut.m_sPos.y	= av.m_sPos.y + 1;
							}

							av				= new _ACTION_VALUE_();
							av.m_eParam		= CharaThinkState.Walk;
							av.m_sPos		= pos;
							pActionList.Add( av );

							av				= new _ACTION_VALUE_();
							av.m_eParam		= AVOut.m_eParam;
							av.m_sPos		= AVOut.m_sPos;
							pActionList.Add( av );
						}
					}

					if ( m_pCharaBaseClass.GetSkyMode() == CharaGaitType.Floating &&
						m_pMapMng.IsFacilityWallType( targetPos.x, targetPos.y ) == true ) {

						if ( nowPos.x < targetPos.x ) {
							--targetPos.x;
						}
						else if ( nowPos.x > targetPos.x ) {
							++targetPos.x;
						}
					}

					d		= pActionList.Count;

					av				= new _ACTION_VALUE_();
					av.m_eParam		= CharaThinkState.Walk;
					av.m_sPos		= targetPos;
					pActionList.Add( av );

					iCount = iCount + c;

					return true;
				}

				if ( bStairsPriority == true ) {
					if ( eAiMode == AiKaidanModeType.AI_KAIDAN_UP) {

						pActionList.Reverse();
						avList = new List<_ACTION_VALUE_>(pActionList);
						pActionList.Clear();

						nowPos		= basicPos;
						targetPos	= finishPos;

						for ( a = 0; a < avList.Count - 1; a++ ) {

							AVOut	= new _ACTION_VALUE_();
							av		= avList[a];
							pos		= av.m_sPos;

							if ( av.m_eParam == CharaThinkState.Walk ) {
								continue;
							}

							if ( av.m_eParam == CharaThinkState.StaircaseLeftDown ) {
								AVOut.m_eParam	= CharaThinkState.StaircaseLeftUp;
								AVOut.m_sPos.x	= av.m_sPos.x + 1;
								AVOut.m_sPos.y	= av.m_sPos.y + 1;
							}
							else if ( av.m_eParam == CharaThinkState.StaircaseRightDown) {
								AVOut.m_eParam	= CharaThinkState.StaircaseRightUp;
								AVOut.m_sPos.x	= av.m_sPos.x - 1;
								AVOut.m_sPos.y	= av.m_sPos.y + 1;
							}

							av				= new _ACTION_VALUE_();
							av.m_eParam		= CharaThinkState.Walk;
							av.m_sPos		= pos;
							pActionList.Add( av );

							av				= new _ACTION_VALUE_();
							av.m_eParam		= AVOut.m_eParam;
							av.m_sPos		= AVOut.m_sPos;
							pActionList.Add( av );
						}
					}

					eAiMode = AiKaidanModeType.AI_KAIDAN_DOWN_END;
				}

			}

			if ( eAiMode != AiKaidanModeType.AI_KAIDAN_NONE ) {

				avList = new List<_ACTION_VALUE_>();

				m_pMapMng.GetBlockEdgePos( nowPos, bFlagSkyFlyCheck, m_pCharaBaseClass.IsSkyMode(), out iOut, out iInRight );

				c		= iInRight - iOut;
				for ( a = 0; a < c + 1; a++ ) {

					pos.x = iOut + a;
					pos.y = nowPos.y;

					if ( m_pMapMng.IsStartStaircase( pos, StairsType.None, out ulBlockInfo ) == true ) {

						if ( (ulBlockInfo & 8) != 0 ) {

							AVOut			= new _ACTION_VALUE_();
							AVOut.m_sPos	= pos;
							AVOut.m_eParam	= CharaThinkState.StaircaseLeftDown;
							avList.Add( AVOut );
						}
						if ( (ulBlockInfo & 16) != 0 ) {

							AVOut				= new _ACTION_VALUE_();
							AVOut.m_sPos		= pos;
							AVOut.m_eParam		= CharaThinkState.StaircaseRightDown;
							avList.Add( AVOut );
						}
					}
				}

				iMax = 0;
				if ( avList.Count > 1 ) {

					iMax	= UInt16.MaxValue;
					iOut	= UInt16.MaxValue;

					for ( a = 0; a < avList.Count; a++ ) {

						AVOut	= avList[a];

						iInLeft		= Mathf.Min( nowPos.x, AVOut.m_sPos.x );
						iInRight	= Mathf.Max( nowPos.x, AVOut.m_sPos.x );
						if ( iOut		> iInRight - iInLeft ) {

							iMax	= a;
							iOut	= iInRight - iInLeft;
						}
					}
				}

				if ( avList.Count >= 1 ) {

					AVOut	= avList[iMax];

					if ( AVOut.m_eParam == CharaThinkState.StaircaseLeftDown ) {

						nowPos.x = AVOut.m_sPos.x - 1;
						nowPos.y = AVOut.m_sPos.y - 1;
					}
					else if ( AVOut.m_eParam == CharaThinkState.StaircaseRightDown ) {

						nowPos.x = AVOut.m_sPos.x + 1;
						nowPos.y = AVOut.m_sPos.y - 1;
					}

					iCount = iCount + ( Mathf.Abs( basicPos.x - nowPos.x ) + 3 );

					av				= new _ACTION_VALUE_();
					av.m_eParam		= CharaThinkState.Walk;
					av.m_sPos		= AVOut.m_sPos;
					pActionList.Add( av );

					av				= new _ACTION_VALUE_();
					av.m_eParam		= AVOut.m_eParam;
					av.m_sPos		= nowPos;
					pActionList.Add( av );

					if ( eAiMode == AiKaidanModeType.AI_KAIDAN_DOWN_END) {
						return true;
					}

					continue;
				}
			}

			break;
		}

		return false;
	}

	/// <summary>
	/// Routes between two blocks and adds the route cost to iCount. Wall checks are on except for
	/// Fly gait, worker mode and enemies. A route down or along the same row goes straight to
	/// _CreateWalkLineProc. An upward route is planned from the target down to the start, reversed,
	/// and each downward stair step turned into an upward one.
	/// </summary>
	private	bool	_CreateWalkLine( FacilityBlockPos nowPos, FacilityBlockPos targetPos, bool bStairsPriority, bool bTargetWall, ref int iCount, ref List<_ACTION_VALUE_> pActionList ) {

		int							a;
		bool						bFlagSkyFlyCheck;

		bFlagSkyFlyCheck = false;
		if ( m_pCharaBaseClass.GetSkyMode() != CharaGaitType.Fly) {

			bFlagSkyFlyCheck = true;
		}

		if ( m_bWorkerMode == true ) {
			bFlagSkyFlyCheck = false;
		}

		if ( m_pCharaBaseClass.GetCharacterMode() == CharacterMode.Enemy ) {
			bFlagSkyFlyCheck = false;
		}

		if ( nowPos.y < targetPos.y ) {

			if ( this._CreateWalkLineProc( AiKaidanModeType.AI_KAIDAN_DOWN, targetPos, nowPos, bStairsPriority, bFlagSkyFlyCheck, bTargetWall, ref pActionList, ref iCount ) == true ) {

				// The descent built a sequence of Walk to stair top then Down step to the landing;
				// reversed, each Down entry holds the landing on the lower row.
				pActionList.Reverse();

				// Checks the ground on the start row between the start and the first entry of the
				// reversed plan before accepting it.
				if ( _CheckGroundCanWalk( nowPos, pActionList[0].m_sPos, bFlagSkyFlyCheck && bTargetWall == false ) == true ) {

					FacilityBlockPos	pos;
					_ACTION_VALUE_		av, AVOut;
					List<_ACTION_VALUE_> avList = new List<_ACTION_VALUE_>( pActionList );

					pActionList.Clear();

					// The last reversed entry is dropped and Walk entries are skipped. Each Down
					// step becomes a walk to its landing followed by the mirrored Up step back to
					// the stair top; for example a LeftDown landing at (4,2) gives Walk (4,2),
					// then StaircaseLeftUp to (5,3).
					for ( a = 0; a < avList.Count-1; a++ ) {

						AVOut	= new _ACTION_VALUE_();
						av		= avList[a];
						pos		= av.m_sPos;

						if ( av.m_eParam == CharaThinkState.Walk ) {
							continue;
						}

						if ( av.m_eParam == CharaThinkState.StaircaseLeftDown ) {
							AVOut.m_eParam	= CharaThinkState.StaircaseLeftUp;
							AVOut.m_sPos.x	= av.m_sPos.x + 1;
							AVOut.m_sPos.y	= av.m_sPos.y + 1;
						}
						else if ( av.m_eParam == CharaThinkState.StaircaseRightDown) {
							AVOut.m_eParam	= CharaThinkState.StaircaseRightUp;
							AVOut.m_sPos.x	= av.m_sPos.x - 1;
							AVOut.m_sPos.y	= av.m_sPos.y + 1;
						}

						av				= new _ACTION_VALUE_();
						av.m_eParam		= CharaThinkState.Walk;
						av.m_sPos		= pos;
						pActionList.Add( av );

						av				= new _ACTION_VALUE_();
						av.m_eParam		= AVOut.m_eParam;
						av.m_sPos		= AVOut.m_sPos;
						pActionList.Add( av );
					}

					return true;
				}
			}

			// Fallback aims one row below the target; with start row 1 and target row 2 that
			// becomes row 1, the start row, and the route fails.
			targetPos.y--;
			if ( targetPos.y < 0 ) {
				targetPos.y = 0;
			}

			if ( targetPos.y	== nowPos.y ) {
				return false;
			}

			return this._CreateWalkLineProc( AiKaidanModeType.AI_KAIDAN_DOWN, nowPos, targetPos, bStairsPriority, bFlagSkyFlyCheck, bTargetWall, ref pActionList, ref iCount );
		}
		else {
			return this._CreateWalkLineProc( AiKaidanModeType.AI_KAIDAN_DOWN, nowPos, targetPos, bStairsPriority, bFlagSkyFlyCheck, bTargetWall, ref pActionList, ref iCount );
		}
	}

	/// <summary>
	/// Walks down row by row: each pass either finishes on the target row with a final Walk, or
	/// takes the nearest downward stair on the current stretch and continues from its landing. It
	/// fails when a lower row has no stair to take. iCount collects horizontal distances, stair
	/// costs and penalties.
	/// </summary>
	private	bool	_CreateWalkLineProc( AiKaidanModeType eAiMode, FacilityBlockPos nowPos, FacilityBlockPos targetPos, bool bStairsPriority, bool bWallCheckFlag, bool bTargetWall, ref List<_ACTION_VALUE_> pActionList, ref int iCount ) {

		int							b;
		bool						bFinish;

		while ( true ) {

			if ( targetPos.y == nowPos.y ) {

				bFinish	= true;

				// Sky-mode characters skip the ground check and can always finish once on the
				// target row.
				if( m_pCharaBaseClass.IsSkyMode() == false) {
					bFinish = _CheckGroundCanWalk( nowPos, targetPos, ( bWallCheckFlag && bTargetWall == false ) );
				}

				if ( bFinish == true ) {

					// Horizontal distance added as cost, for example x 3 to x 7 gives 4.
					int	iLane	= Mathf.Max( nowPos.x, targetPos.x ) - Mathf.Min( nowPos.x, targetPos.x );

					// A floating character stops one block short of a wall target on the side it
					// approaches from, for example x 6 when going from x 3 to a wall at x 7.
					if ( m_pCharaBaseClass.GetSkyMode() == CharaGaitType.Floating &&
						m_pMapMng.IsFacilityWallType( targetPos.x, targetPos.y ) == true ) {

							if ( nowPos.x < targetPos.x ) {
							--targetPos.x;
						}
						else if ( nowPos.x > targetPos.x ) {
							++targetPos.x;
						}
					}

					_ACTION_VALUE_		av;

					av				= new _ACTION_VALUE_();
					av.m_eParam		= CharaThinkState.Walk;
					av.m_sPos		= targetPos;
					pActionList.Add( av );

					iCount = iCount + iLane;

					return true;
				}

				// On the right row but the ground is blocked: aim one row lower, end after the
				// next stair step, and add 15 to the cost so this route loses to clean ones.
				if ( bStairsPriority == true ) {

					if ( nowPos.y == targetPos.y ) {

						targetPos.y--;
						if ( targetPos.y < 0 ) {
							targetPos.y = 0;
						}
					}

					eAiMode = AiKaidanModeType.AI_KAIDAN_DOWN_END;

					//	ずっこける可能性がある場合　マイナス要素足す

					iCount = iCount + 15;

				}
			}

			// With NONE no stair is searched, so a blocked or different row ends in failure.
			if ( eAiMode != AiKaidanModeType.AI_KAIDAN_NONE ) {

				List<_ACTION_VALUE_>	avList;
				int						iOutSqNum	= 0;

				// nowPos becomes the stair landing, so the next pass works from the row below.
				if ( this._CreateStaircaseDownAction( nowPos, targetPos, bWallCheckFlag, out iOutSqNum, out nowPos, out avList ) == true ) {

					iCount = iCount + iOutSqNum;

					for ( b = 0; b < avList.Count; b++ ) {
						pActionList.Add( avList[b] );
					}

					if ( eAiMode == AiKaidanModeType.AI_KAIDAN_DOWN_END) {
						return true;
					}

					continue;
				}
			}

			break;
		}

		return false;
	}

	/// <summary>
	/// Finds the downward stair start on the current stretch that lies nearest to targetPos.x,
	/// using bit 8 for a left-down stair and bit 16 for a right-down stair. Outputs a Walk to the
	/// stair start and the step to its landing, one block sideways and one row down. Cost is the
	/// start-to-landing distance plus 3; for example start x 2 and a LeftDown stair at (6,4) give
	/// landing (5,3) and cost 6.
	/// </summary>
	private	bool	_CreateStaircaseDownAction( FacilityBlockPos nowPos, FacilityBlockPos targetPos, bool bWallCheckFlag, out int iCount, out FacilityBlockPos endPos, out List<_ACTION_VALUE_> pActionList ) {

		List<_ACTION_VALUE_>	AVTmp;
		int						b, iOut, iIn, iInLeft, iInRight;
		ulong					ulBlockInfo;
		iCount = 0;
		endPos = new FacilityBlockPos();

		AVTmp		= new List<_ACTION_VALUE_>();
		pActionList	= new List<_ACTION_VALUE_>();
		m_pMapMng.GetBlockEdgePos( nowPos, bWallCheckFlag, m_pCharaBaseClass.IsSkyMode(), out iOut, out iInRight );
		FacilityBlockPos	pos;
		_ACTION_VALUE_		av, AVOut;

		int c		= iInRight - iOut;
		for ( b = 0; b < c + 1; b++ ) {

			pos.x = iOut + b;
			pos.y = nowPos.y;

			if ( m_pMapMng.IsStartStaircase( pos, StairsType.None, out ulBlockInfo ) == true ) {

				if ( (ulBlockInfo & 8) != 0 ) {

					AVOut			= new _ACTION_VALUE_();
					AVOut.m_sPos	= pos;
					AVOut.m_eParam	= CharaThinkState.StaircaseLeftDown;
					AVTmp.Add( AVOut );
				}

				if ( (ulBlockInfo & 16) != 0 ) {

					AVOut				= new _ACTION_VALUE_();
					AVOut.m_sPos		= pos;
					AVOut.m_eParam		= CharaThinkState.StaircaseRightDown;
					AVTmp.Add( AVOut );
				}
			}
		}

		// With one candidate the index stays 0; with more, the nearest to the target wins.
		iIn	= 0;
		if ( AVTmp.Count > 1 ) {

			iIn		= UInt16.MaxValue;
			iOut	= UInt16.MaxValue;

			for ( b = 0; b < AVTmp.Count; b++ ) {

				AVOut	= AVTmp[b];

				iInLeft		= Mathf.Min( targetPos.x, AVOut.m_sPos.x );
				iInRight	= Mathf.Max( targetPos.x, AVOut.m_sPos.x );
				// Only a strictly smaller distance replaces the pick, so on a tie the candidate
				// found first in the left-to-right scan wins.
				if ( iOut		> iInRight - iInLeft ) {

					iIn		= b;
					iOut	= iInRight - iInLeft;
				}
			}
		}

		if ( AVTmp.Count >= 1 ) {

			AVOut	= AVTmp[iIn];

			FacilityBlockPos	basicPos = nowPos;

			if ( AVOut.m_eParam == CharaThinkState.StaircaseLeftDown ) {

				nowPos.x = AVOut.m_sPos.x - 1;
				nowPos.y = AVOut.m_sPos.y - 1;
			}
			else if ( AVOut.m_eParam == CharaThinkState.StaircaseRightDown ) {

				nowPos.x = AVOut.m_sPos.x + 1;
				nowPos.y = AVOut.m_sPos.y - 1;
			}

			endPos = nowPos;

			iCount = iCount + ( Mathf.Abs( basicPos.x - nowPos.x ) + 3 );

			av				= new _ACTION_VALUE_();
			av.m_eParam		= CharaThinkState.Walk;
			av.m_sPos		= AVOut.m_sPos;
			pActionList.Add( av );

			av				= new _ACTION_VALUE_();
			av.m_eParam		= AVOut.m_eParam;
			av.m_sPos		= nowPos;
			pActionList.Add( av );

			return true;
		}

		return false;
	}

	/// <summary>
	/// Checks each column from the smaller x up to, but not including, the larger x on the start
	/// row. A column fails when it has neither a facility nor a standing block, or when bWallCheck
	/// is set and it holds a wall. For x 2 to 5, columns 2, 3 and 4 are checked; equal x checks
	/// nothing and passes.
	/// </summary>
	private	bool	_CheckGroundCanWalk( FacilityBlockPos vStartPos, FacilityBlockPos vEndPos, bool bWallCheck ) {

		int							a, iIn, iOut, iInRight;
		FacilityType				eFloor;
		bool						bStandCheck;

		iInRight	= Mathf.Max( vStartPos.x, vEndPos.x );
		iIn			= Mathf.Min( vStartPos.x, vEndPos.x );
		{
			a					= iInRight - iIn;

			for ( int c = 0; c < a; c++ ) {

				iIn		= Mathf.Min( vStartPos.x, vEndPos.x ) + c;
				iOut	= vStartPos.y;

				eFloor			= m_pMapMng.GetBlockPosToBlockType( iIn, iOut);
				bStandCheck		= m_pMapMng.IsBlockPosToStandBlock( iIn, iOut );
				if ( eFloor == FacilityType.None && bStandCheck == false || ( bWallCheck == true && m_pMapMng.IsFacilityWallType( iIn, iOut) == true ) ) {
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Builds a random wander of a few blocks on the current stretch, sometimes going over the
	/// first stair met on the way and walking 1 to 2 blocks on the new row. Resets m_iSameCount,
	/// and turns wall checks off for Fly gait, maid, slime and enemy characters.
	/// </summary>
	private	void		_CreateRandomWalk( FacilityBlockPos nowPos, ref List<_ACTION_VALUE_> pActionList ) {

		int						i, j, iLength, iTmp, iVector, iOut, iIn, iCountTmp;
		const int				m_iMinWalk = 2;
		const int				m_iMaxWalk = 8;
		const int				m_iMinWalk2 = 1;
		const int				m_iMaxWalk2 = 2;
		bool					bFlagSkyFlyCheck;

		iCountTmp		= 0;

		FacilityBlockPos		pos;
		_ACTION_VALUE_			av;
		List<StairsType>		stairsList = new List<StairsType>();

		m_iSameCount	= 0;

		bFlagSkyFlyCheck = false;
		if ( m_pCharaBaseClass.GetSkyMode() != CharaGaitType.Fly) {

			bFlagSkyFlyCheck = true;
		}

		if ( m_pCharaBaseClass.GetCharaType() == CharacterType.PC_MAID ) {
			bFlagSkyFlyCheck = false;
		}

		if ( m_pCharaBaseClass.GetCharaType() == CharacterType.PC_SLIME ) {
			bFlagSkyFlyCheck = false;
		}

		if ( m_pCharaBaseClass.GetCharacterMode() == CharacterMode.Enemy ) {
			bFlagSkyFlyCheck = false;
		}

		m_pMapMng.GetBlockEdgePos( nowPos, bFlagSkyFlyCheck, m_pCharaBaseClass.IsSkyMode(), out iOut, out iIn );

		while ( true ) {

			pActionList.Clear();
			stairsList.Clear();
			av = new _ACTION_VALUE_();

			// Length comes from GetRandom(2, 8), and the walk vector's x sign is kept when
			// GetRandom(0, 10) is at most 7 and flipped otherwise.
			iLength	= m_pGlobalValMng.GetRandom( m_iMinWalk, m_iMaxWalk, "613"  );
			iVector		= (int)m_pCharaBaseClass.GetWalkVector().x * (m_pGlobalValMng.GetRandom( 0, 10, "614" ) <= 7 ? 1: -1);

			// At either edge the direction is forced inward, so the walk never aims off the
			// stretch.
			if ( nowPos.x == iOut ) {
				iVector = 1;
			}

			if ( nowPos.x == iIn ) {
				iVector = -1;
			}

			iTmp		= nowPos.x + ( iLength * iVector );

			// Clamps to the stretch. For example x 4, edges 1 to 6, length 5 rightward gives 9,
			// clamped to 6 with length 2.
			if ( iTmp < iOut ) {

				iTmp		= iOut;
				iLength	= nowPos.x - iOut;
			}

			if ( iTmp > iIn ) {

				iTmp		= iIn;
				iLength	= iIn - nowPos.x;
			}

			av.m_eParam		= CharaThinkState.Walk;
			av.m_sPos.x		= iTmp;
			av.m_sPos.y		= nowPos.y;

			// Stair detour is tried only when GetRandom(0, 2) returns 0.
			if ( m_pGlobalValMng.GetRandom( 0, 2, "637" ) == 0 ) {
				j = 1;
			}
			else {
				j = 0;
			}

			if ( j == 1 ) {

				ulong			ulTmp;
				StairsType		eStairsType;
				CharaThinkState	stairsFlag = CharaThinkState.Walk;
				bool			bStairsFlag = false;

				for ( int b = 0; b < pActionList.Count; b++ ) {

					if (	pActionList[b].m_eParam == CharaThinkState.StaircaseLeftUp ||
							pActionList[b].m_eParam == CharaThinkState.StaircaseLeftDown ||
							pActionList[b].m_eParam == CharaThinkState.StaircaseRightUp ||
							pActionList[b].m_eParam == CharaThinkState.StaircaseRightDown ) {

								bStairsFlag = true;
								break;
					}
				}


				if ( bStairsFlag == false ) {
					// Checks the blocks from the start toward the walk's end, excluding the end
					// block. At the first stair start it adds a Walk there and a step over the
					// stair, then plans the short walk on the new row into av.
					for ( i = 0; i < iLength; i++ ) {

						pos.x = nowPos.x + ( i * iVector );
						pos.y	= nowPos.y;
						if ( m_pMapMng.IsStartStaircase( pos, StairsType.None, out ulTmp ) == true ) {
							av.m_eParam		= CharaThinkState.Walk;
							av.m_sPos.x		= pos.x;
							av.m_sPos.y		= nowPos.y;
							pActionList.Add( av );

							if ( ( ulTmp & 2 ) != 0 ) {
								stairsList.Add( StairsType.LeftUp );
							}

							if ( ( ulTmp & 8 ) != 0 ) {
								stairsList.Add( StairsType.LeftDown );
							}

							if ( ( ulTmp & 4 ) != 0 ) {
								stairsList.Add( StairsType.RightUp );
							}

							if ( ( ulTmp & 16 ) != 0 ) {
								stairsList.Add( StairsType.RightDown );
							}

							// Direction chosen in the order LeftUp (bit 2), LeftDown (bit 8),
							// RightUp (bit 4), RightDown (bit 16); up moves one row up, down one
							// row down, each one block sideways.
							eStairsType = stairsList[0];
							switch( eStairsType ) {

							case StairsType.LeftUp: {
								pos.x	= pos.x + 1;
								pos.y	= pos.y + 1;
								stairsFlag = CharaThinkState.StaircaseLeftUp;
								break;
								}
							case StairsType.LeftDown: {
								pos.x	= pos.x - 1;
								pos.y	= pos.y - 1;
								stairsFlag = CharaThinkState.StaircaseLeftDown;
								break;
								}
							case StairsType.RightUp: {
								pos.x	= pos.x - 1;
								pos.y	= pos.y + 1;
								stairsFlag = CharaThinkState.StaircaseRightUp;
								break;
								}
							case StairsType.RightDown: {
								pos.x	= pos.x + 1;
								pos.y	= pos.y - 1;
								stairsFlag = CharaThinkState.StaircaseRightDown;
								break;
								}
							}

							av		= new _ACTION_VALUE_();
							av.m_eParam	= stairsFlag;
							av.m_sPos.x = pos.x;
							av.m_sPos.y = pos.y;
							pActionList.Add( av );

							// Edges are recomputed around the stair's far end so the follow-up
							// walk stays on that stretch.
							m_pMapMng.GetBlockEdgePos( pos, bFlagSkyFlyCheck, m_pCharaBaseClass.IsSkyMode(), out iOut, out iIn );

							iLength	= m_pGlobalValMng.GetRandom( m_iMinWalk2, m_iMaxWalk2, "715"  );
							iVector		= (int)m_pCharaBaseClass.GetWalkVector().x * (m_pGlobalValMng.GetRandom( 0, 10, "716" ) <= 7 ? 1: -1);

							if ( pos.x == iOut ) {
								iVector = 1;
							}

							if ( pos.x == iIn ) {
								iVector = -1;
							}

							iTmp		= pos.x + ( iLength * iVector );

							if ( iTmp < iOut ) {

								iTmp		= iOut;
								iLength	= pos.x - iOut;
							}

							if ( iTmp > iIn ) {

								iTmp		= iIn;
								iLength	= iIn - pos.x ;
							}

							av.m_eParam		= CharaThinkState.Walk;
							av.m_sPos.x		= iTmp;
							av.m_sPos.y		= pos.y;

							break;
						}
					}
				}
			}

			if ( pActionList.Count == 1 ) {

				if ( m_pCharaBaseClass.GetBlockPos().x == av.m_sPos.x) {

					if ( iCountTmp++ >= 3 ) {

						av.m_eParam		= CharaThinkState.Wait;
						av.m_iTime		= 10;
					}
					else {

						pActionList.Clear();
						continue;
					}
				}
			}

			break;
		}

		// av, the walk to the final block or the replacement wait, always becomes the last entry.
		pActionList.Add( av );
	}

	/// <summary>
	/// Appends one stroll action about the walk-around centre. When GetRandom(0, 10) is below 3 it
	/// waits a random multiple of 30 in place. Otherwise it walks 1 to 2 blocks from the centre,
	/// not from the current block, for example centre x 10, edges 8 to 12, length 2 leftward gives
	/// x 8.
	/// </summary>
	private	void		_CreateAraoundWalk( FacilityBlockPos nowPos, ref List<_ACTION_VALUE_> pActionList ) {

		int					iOut, iIn, iLength, iVector, iTmp, k;
		const int			m_iMinWalk = 1;
		const int			m_iMaxWalk = 2;

		_ACTION_VALUE_		av;
		av = new _ACTION_VALUE_();

		k = m_pGlobalValMng.GetRandom( 0, 10, "758" ) < 3 ? 1: 0;

		if ( k == 1 ) {
			av.m_eParam = CharaThinkState.Wait;
			av.m_sPos.x = nowPos.x;
			av.m_sPos.y = nowPos.y;
			av.m_iTime = m_pGlobalValMng.GetRandom( 1, 3, "764"  ) * 30;
			pActionList.Add( av );
			return;
		}

		// Edges are taken around the current block with wall checks on, but the offset is measured
		// from the centre.
		m_pMapMng.GetBlockEdgePos( nowPos, true, m_pCharaBaseClass.IsSkyMode(), out iOut, out iIn );

		iLength	= m_pGlobalValMng.GetRandom( m_iMinWalk, m_iMaxWalk, "775"  );
		iVector		= (int)m_pCharaBaseClass.GetWalkVector().x * (m_pGlobalValMng.GetRandom( 0, 10, "776" ) <= 5 ? 1: -1);

		if ( m_sWalkAroundPos.x == iOut ) {
			iVector = 1;
		}

		if ( m_sWalkAroundPos.x == iIn ) {
			iVector = -1;
		}

		iTmp = m_sWalkAroundPos.x + ( iLength * iVector );

		if ( iTmp < iOut ) {

			iTmp		= iOut;
			iLength	= m_sWalkAroundPos.x - iOut;
		}

		if ( iTmp > iIn ) {

			iTmp		= iIn;
			iLength	= iIn - m_sWalkAroundPos.x ;
		}

		// When the stroll would end where the character already is, it waits instead.
		if ( nowPos.x == iTmp ) {
			av.m_eParam = CharaThinkState.Wait;
			av.m_sPos.x = nowPos.x;
			av.m_sPos.y = nowPos.y;
			av.m_iTime = m_pGlobalValMng.GetRandom( 1, 3, "764"  ) * 30;
			pActionList.Add( av );
			return;
		}

		av				= new _ACTION_VALUE_();
		av.m_eParam		= CharaThinkState.Walk;

		av.m_sPos.x		= iTmp;
		// The row comes from the centre, so the stroll stays on the centre's row.
		av.m_sPos.y		= m_sWalkAroundPos.y;

		pActionList.Add( av );
	}

	/// <summary>
	/// True once the last pick came from a character slot.
	/// </summary>
	public	bool	IsTargetToCharacter() {

		if ( m_eNowAiParam_C == CharacterType.CHR_NONE ) {
			return false;
		}

		return true;
	}

	/// <summary>
	/// True once the last pick came from a facility slot.
	/// </summary>
	public	bool	IsTargetToFacility() {

		if ( m_eNowAiParam_F == FacilityTypeForCheck.None ) {
			return false;
		}

		return true;
	}

	public	CharacterType	GetNowAiParamC() {
		return m_eNowAiParam_C;
	}

	public	FacilityTypeForCheck	GetNowAiParamF() {
		return m_eNowAiParam_F;
	}

	/// <summary>
	/// CHR_NONE and Max never match. All matches any type, and HeroAll matches the listed hero
	/// types plus five other listed character types.
	/// </summary>
	public	bool	IsTargetChara( CharacterType eType ) {

		if ( eType == CharacterType.CHR_NONE || eType == CharacterType.Max ) {
			return false;
		}

		if ( m_eNowAiParam_C == CharacterType.All ) {
			return true;
		}

		if ( m_eNowAiParam_C == eType ) {
			return true;
		}

		if ( m_eNowAiParam_C == CharacterType.HeroAll ) {

			if (	eType == CharacterType.HERO_MASTERKNIGHT ||
					eType == CharacterType.HERO_BARUKYURIA ||
					eType == CharacterType.HERO_MASTERMAHO ||
					eType == CharacterType.HERO_MASTERMICHAEL ||
					eType == CharacterType.HERO_NIGUGURATOFU_1 ||
					eType == CharacterType.HERO_REDDRAGON ||
					eType == CharacterType.HERO_LEVIATHAN ||
					eType == CharacterType.HERO_ECHIDNA ||
					eType == CharacterType.HERO_VALKYRIE ||
					eType == CharacterType.HERO_NIGUGURATOFU_2 ||
					eType == CharacterType.HERO_WEDDINGANGEL ||
					eType == CharacterType.HERO_WEDDINGKNIGHT ||
					eType == CharacterType.HERO_AI ||
					eType == CharacterType.HERO_KIBA ||
					eType == CharacterType.HERO_BAKE )
			{
				return true;
			}
			else if ( eType == CharacterType.CHR_REDDRAGON ||	
						eType == CharacterType.CHR_LEVIATHAN ||	
						eType == CharacterType.CHR_ECHIDNA ||	
						eType == CharacterType.CHR_VALKYRIE ||	
						eType == CharacterType.CHR_NIGGURATH ) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Works on the converted check type. When the last pick was not a facility, any facility
	/// except walls and traps counts as a target. Group types match their members, and Full matches
	/// everything but traps.
	/// </summary>
	public	bool	IsTargetFacility( FacilityType eType ) {

		FacilityTypeForCheck eTmp;

		eTmp = m_pMapMng.ChangeFacilityTypeTable( eType );

		if ( m_eAiPriority	== AI_Priority.Max ) {
			return false;
		}

		if ( m_eNowAiParam_F == FacilityTypeForCheck.None ) {

			if ( eType == FacilityType.Wall_L || eType == FacilityType.Wall_R ) {

				return false;
			}

			if ( m_pMapMng.IsFacilityTrapType( eType ) == true ){

				return false;
			}

			return true;
		}

		if ( m_eNowAiParam_F	== eTmp ) {
			return true;
		}

		if ( m_eNowAiParam_F == FacilityTypeForCheck.PompTankAll ) {
			if (	eTmp == FacilityTypeForCheck.ManaPomp ||
					eTmp == FacilityTypeForCheck.ManaTank ||
					eTmp == FacilityTypeForCheck.GoldPomp ||
					eTmp == FacilityTypeForCheck.GoldTank ||
					eTmp == FacilityTypeForCheck.Fortress ) {
				return true;
			}
		}

		if ( m_eNowAiParam_F == FacilityTypeForCheck.AttackFacility ) {
			if (	eTmp == FacilityTypeForCheck.ArrowTower ||			//	アロータワー
					eTmp == FacilityTypeForCheck.CannonTower ||				//	キャノンタワー
					eTmp == FacilityTypeForCheck.SniperTrent ||			//	スナイパートレント
					eTmp == FacilityTypeForCheck.Mortar ||				//	迫撃砲
					eTmp == FacilityTypeForCheck.MagicShooter) {			//	マジックシューター
				return true;
			}
		}

		if ( m_eNowAiParam_F == FacilityTypeForCheck.Wall ) {
			if ( eTmp == FacilityTypeForCheck.Wall_L || eTmp == FacilityTypeForCheck.Wall_R) {
				return true;
			}
		}

		if ( m_eNowAiParam_F == FacilityTypeForCheck.Full ) {

			if ( m_pMapMng.IsFacilityTrapType( eType ) == true ){
				return false;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Compares only the x of the current action, so a match on another row also counts.
	/// </summary>
	public	bool	IsEndAction( int x ) {

		_ACTION_VALUE_	av;

		av = GetAction();

		return av.m_sPos.x == x;
	}

	public	bool	IsEndAction( FacilityBlockPos pos ) {

		return GetAction().m_sPos == pos;
	}
	/// <summary>
	/// Replans while the plan is empty. After four planner calls that still leave it empty, it
	/// falls back to a single 30-long Wait so a valid entry is always returned.
	/// </summary>
	public	_ACTION_VALUE_	GetAction() {

		int	iTableIn;


		iTableIn = 0;

		while ( m_pActionList == null || m_pActionList.Count == 0 ) {
			InitThinkStatus();

			iTableIn++;
			if ( iTableIn > 3 ) {

				m_pActionList.Clear();
				_ACTION_VALUE_	av;
				av = new _ACTION_VALUE_();
				av.m_eParam = CharaThinkState.Wait;
				av.m_iTime = 30;
				m_pActionList.Add( av );

				break;

			}
		}

		return m_pActionList[0];
	}
	/// <summary>
	/// Advances first, then returns the new front entry, replanning when needed.
	/// </summary>
	public	_ACTION_VALUE_	GetNextAction() {
		SetNextAction();
		return GetAction();
	}
	/// <summary>
	/// With one or no entry left it replans instead of removing. The last entry survives only where
	/// the planner appends, as in walk-around strolls; the other paths replace the list.
	/// </summary>
	public	void	SetNextAction() {
		if ( m_pActionList.Count <= 1 ) {
			InitThinkStatus();
		}
		else {
			m_pActionList.RemoveAt( 0 );
		}
	}
	/// <summary>
	/// Empties the plan so the next GetAction triggers a replan.
	/// </summary>
	public void DeleteAction() {

		m_pActionList.Clear();
	}
}
