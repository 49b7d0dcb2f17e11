/*
 * Runs an inn facility that turns a queue of ordered units into hired units as game time passes.
 * An optional boost divides the per-unit build time. In the main scene, _Process drives it each
 * frame: it checks whether the boost has expired, shows the head entry's remaining time and icon,
 * and calls _CulcProductionNum repeatedly. That call credits finished units to GlobalVariable,
 * pops emptied entries and starts the next entry's clock from the leftover time. SetBoost and
 * EndBoost rescale every queued entry's completion and last-update times when the multiplier
 * changes. UpdateMaxIcon and _CheckCanbeIcon compare unit load against the capacity of all inns on
 * the map to choose the icon shown, and ToJsonString and LoadFromJsonString persist the queue and
 * boost state.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Object = UnityEngine.Object;

public class InnClass : FacilityBaseClass
{
	////////// 変数宣言 ////////////////

	public UnitProduceData m_pProduceUnit;                  // 自動雇用するキャラクターリスト
	/// <summary>
	/// Produced-unit counter, created in _Initialize with the range 0 to m_iCapacityMax, and saved
	/// and loaded together with the queue.
	/// </summary>
	public NumberInfo m_iProduceNum;                        // 雇用キャラクター数
	/// <summary>
	/// Set once in _Initialize from PramA of the level item for the current level.
	/// </summary>
	public int m_iCapacityMax;								// 生産ユニット可能数
	/// <summary>
	/// Multiplier the boost applies, read from the facility item's Param3 in _Initialize; SetBoost
	/// and EndBoost use it directly to rescale queue times.
	/// </summary>
	int m_iBoost = 1;
	/// <summary>
	/// Multiplier currently in effect. _Process copies m_iBoost here while the boost runs, and
	/// EndBoost puts it back to 1, so the per-unit build time is createTime / m_iBoostValue.
	/// </summary>
	int m_iBoostValue = 1;

	GameObject			m_pBoostEffectObj;
	TextMesh            m_pEmplyTime;						// 次回雇用時間
	GameObject          m_pEmpltTimeObj;					// 次回雇用時間
	GameObject			m_pMaxIcon;							// 最大数到達アイコン
	GameObject			m_pCanbeIcon;						// 変換可能アイコン
	/// <summary>
	/// Set by ErasePlate once the plate is dismissed; nothing in this class clears it, so the
	/// can-hire icon stays suppressed for this instance.
	/// </summary>
	bool				m_bDisableCanbeIcon;				// 変換可能アイコン更新不可

	GameObject				m_pEmplyIconObj;
	FacilityIcon			m_pEmplyIconMng;
	/// <summary>
	/// Head entry type this frame, and the type the icon was last set up for. Comparing the two
	/// avoids re-initializing the icon every frame, and both return to CHR_NONE when the queue
	/// empties so the next order rebuilds the icon.
	/// </summary>
	CharacterType			m_eEmplyUnitType;
	CharacterType			m_ePrevEmplyUnitType;

	/// <summary>
	/// Written by UpdateMaxIcon and read by _Process to choose between the max icon and the
	/// can-hire icon.
	/// </summary>
	bool				m_bMax;

	TextMesh            m_pAttackValue;						//攻撃力UP
	GameObject          m_pAttackValueObj;					//攻撃力UP


	////////// 関数定義 ////////////////

	/**
	 * json形式で保存データの作成
	 */
	public override string ToJsonString()
	{
		// Dates are written as DateTime.ToBinary values inside strings, and LoadFromJsonString
		// parses them back with long.Parse and FromBinary, so both sides must keep that format.
		string save_string;
		save_string = LitJson.JsonMapper.ToJson(new InnSaveData{
			Ver = 1,
			Hp = m_iHitPoint.GetValue(),
			Lv = m_iLevel,
			Type = (int)m_eFacilityType,
			Date =  m_completeDate.ToBinary().ToString(),

			// 1.01
			Make = m_iMakingFlag,
			unitData = m_pProduceUnit,
			num = m_iProduceNum,
			m_sBoostEndTime	= m_tBoostEndTime.ToBinary().ToString(),
			m_bBoost = m_bBoost
		});
		return save_string;
	}

	/**
	 * json形式で保存されているデータの展開
	 */
	public override void LoadFromJsonString(string data)
	{
		// Data whose Ver is not 1 is ignored entirely, leaving the initialized state untouched.
		InnSaveData p_data;
		// バージョンチェックもかねて、とりあえず入れてみる
		p_data = LitJson.JsonMapper.ToObject<InnSaveData>(data);

		if(p_data.Ver == 1)
		{
			SetLevel( p_data.Lv );
			SetHitPoint( p_data.Hp );
			SetFacilityType((FacilityType)p_data.Type);
			m_completeDate = System.DateTime.FromBinary(long.Parse(p_data.Date));


			// 1.01
			m_iMakingFlag = p_data.Make;
			m_pProduceUnit = p_data.unitData;
			m_iProduceNum = p_data.num;
			// A save without a boost end time leaves m_tBoostEndTime at whatever value it held
			// before loading.
			if(p_data.m_sBoostEndTime != null)
			{
				m_tBoostEndTime	= System.DateTime.FromBinary(long.Parse(p_data.m_sBoostEndTime));
			}
			m_bBoost = p_data.m_bBoost;
			// Only the flag and the effect are restored here. m_iBoostValue stays as it is until
			// the next _Process either finds the boost still running and sets it to m_iBoost, or
			// finds it ended and calls EndBoost.
			if(m_bBoost == true)
			{
				if(m_eSceneType == SceneType.Main)
				{
					EffectBaseClass pEffectObj = m_pEffMng.CreateEffect(EffectType.FacilityBoost, GetPosition(), false);
					m_pBoostEffectObj = pEffectObj.transform.gameObject;
					m_pBoostEffectObj.transform.parent = this.transform;
					m_pBoostEffectObj.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
					m_pBoostEffectObj.transform.localScale = new Vector3(1.0f, 1.0f, 0);
				}
			}
		}
	}

	/**
	 * 初期化
	 */
	protected override void _Initialize()
	{
		// 施設情報
		FacilityItem        pFacilityItem   = FacilityItemManager.Instance.GetItem(FacilityType.Inn);
		FacilityLevelInfo   pLevelInfo      = FacilityItemManager.Instance.GetLevelInfo( pFacilityItem.GetItemID() );
		FacilityLevelItem   pLevelItem      = pLevelInfo.GetItem(m_iLevel);
		// モデル、ステート初期化
		m_pRootObj          = transform.FindChild("offset").gameObject;
		GameObject          pModel          = m_pRootObj.transform.FindChild("chr_skin").gameObject;
		m_pRenderer         = new List<Renderer>();
		MeshRenderer        pMesh           = pModel.GetComponent<MeshRenderer>();
		m_pRenderer.Add(pMesh);
		m_pCollider         = this.GetComponent<BoxCollider>();
		m_vCenterPos        = m_pCollider.bounds.center;
		m_vSize             = m_pCollider.bounds.extents;
		m_pAnimation        = pModel.GetComponent<Animation>();

		// 増産倍率
		m_iBoost = pFacilityItem.GetParam3();
		// ブロックサイズ設定
		m_iBlockSize        = pFacilityItem.GetBlockSize();
		// ZOCブロックサイズ
		m_iZocSize          = pFacilityItem.GetZocSize();
		// 耐久力
		InitHitPoint( pFacilityItem.GetHP(m_iLevel) );
		// キャラクターリスト
		m_pProduceUnit      = new UnitProduceData();
		// 生産可能数
		m_iCapacityMax      = pLevelItem.GetPramA();
		// The queue and the counter are recreated empty here, so any queue set before this call is
		// replaced.
		m_iProduceNum       = new NumberInfo(0, m_iCapacityMax);

		//施設共通初期化
		_initFacilityBase();
		// コリジョンの設定
		initCollision(m_iBlockSize * m_pMapMng.GetBlockWidth() * 0.3f);
		// あたり判定設定
		AddCollision();
		// マスクの設定
		SetGroupMask(2);
		m_eMenuMode = OperationMenuMode.Employ;

	}

	/**
	 * 操作メニュー情報の取得
	 */
	public override OperationMenuMode   GetOperationMenuMode()
	{
		FacilityItem        pFacilityItem   = FacilityItemManager.Instance.GetItem(FacilityType.Inn);
		FacilityLevelInfo   pLevelInfo      = FacilityItemManager.Instance.GetLevelInfo( pFacilityItem.GetItemID() );
		FacilityLevelItem   pLevelItem      = pLevelInfo.GetItem(m_iLevel);

		// BoostInn is offered only when the global boost menu is on and the current level's PramC
		// is positive. For example, a level with PramC 0 falls back to Employ even with the boost
		// menu enabled.
		if(GlobalVariable.Instance.IsBoostMenu() == true)
		{
			m_eMenuMode = OperationMenuMode.BoostInn;
			if(pLevelItem.GetPramC() <= 0)
			{
				m_eMenuMode = OperationMenuMode.Employ;
			}
		}
		else
		{
			m_eMenuMode = OperationMenuMode.Employ;
		}
		return m_eMenuMode;
	}

	/**
	 * ストレージ施設稼動状態の取得
	 */
	public override bool IsStorageType()
	{
		return true;
	}

	/**
	 * ストレージ施設残数表示判定
	 */
	public override bool IsStorageDisp()
	{
		int c_count;
		int c_max = 0;

		// Returns true only when a queue exists, it is empty, and the summed capacity of every
		// unit in GlobalVariable's unit data is zero. Any queued entry or any stored unit hides
		// the display.
		if(m_pProduceUnit == null)
			return false;
		if(0 < m_pProduceUnit.GetProductionUnitNum())
			return false;

		// 現在の数
		c_count = GlobalVariable.Instance.GetUnitDataNum();
		for(int i=0; i<c_count; ++i)
		{
			UnitInfo pUnitInfo;
			pUnitInfo = GlobalVariable.Instance.GetUnitData(i);
			c_max += pUnitInfo.GetCapacityNum();
		}
		if(0 < c_max)
			return false;

		return true;
	}

	/**
	 * 処理
	 */
	protected override void _Process()
	{
		// Nothing updates while everything is stopped or while m_pBlockenModel is set. Because
		// _CulcProductionNum works from elapsed time, the time that passes meanwhile is credited
		// all at once on the next run.
		if (m_bAllStop == true) {
			return;
		}

		if (m_pBlockenModel != null)
		{
			return;
		}

		if(m_eSceneType == SceneType.Main)
		{
			// ブースト
			bool bUpdate = false;
			// While the boost is active the multiplier is refreshed every frame. Once the end time
			// passes with m_bBoost still set, EndBoost stretches the queue times back and resets
			// the multiplier to 1.
			if(IsEndBoost() == false)
			{
				m_iBoostValue = m_iBoost;
			}
			else
			{
				if(m_bBoost == true)
				{
					EndBoost();
				}
			}
			int production_num = m_pProduceUnit.GetProductionUnitNum();
			if(0 < production_num)
			{
				// The time text and the icon are created on the first frame the queue is
				// non-empty, and reused until it empties.
				if(m_pEmpltTimeObj == null)
				{
					GameObject pEmplyTimeObj = (GameObject)Object.Instantiate(m_pMapMng.GetTimeFontObject());
					pEmplyTimeObj.SetActive(true);
					pEmplyTimeObj.name = "EmplyTime";
					pEmplyTimeObj.transform.parent = this.transform;
					m_pEmplyTime = pEmplyTimeObj.GetComponent<TextMesh>();
					m_pEmplyTime.transform.localPosition = new Vector3(0.0f, 3.0f, -5.0f);

					m_pEmpltTimeObj = pEmplyTimeObj;


					// アイコン
					{
						m_pEmplyIconObj = (GameObject)Object.Instantiate(Resources.Load("Prefab/UI/FacilityIcon"));
						m_pEmplyIconObj.name = "EmplyIcon";
						m_pEmplyIconObj.transform.parent = this.transform;
						m_pEmplyIconObj.transform.localPosition = new Vector3(0.0f, 1.0f, 0.0f);
						m_pEmplyIconObj.SetActive(true);
					}

				}

				// The displayed time is the head entry's complete time minus now; entries behind
				// the head are not shown.
				TimeSpan diff_time = m_pProduceUnit.GetProductionUnit(0).GetCompleteTime().Subtract(GlobalVariable.Instance.GetNowTime());
				m_pEmplyTime.text = GlobalVariable.Instance.GetTimeStr( diff_time, GlobalVariable.Instance.IsDispTimeSecond(diff_time) );

				// 生産ユニットアイコン更新
				m_eEmplyUnitType = m_pProduceUnit.GetProductionUnit(0).GetCharacterType();
				if(m_eEmplyUnitType != m_ePrevEmplyUnitType)
				{
					m_pEmplyIconMng = m_pEmplyIconObj.GetComponent<FacilityIcon>();
					m_pEmplyIconMng.Initalize();
					m_pEmplyIconMng.SetIcon(m_eEmplyUnitType);
					m_ePrevEmplyUnitType = m_eEmplyUnitType;
				}

				// 雇用最大値が変化したとき
				for(;;)
				{
					// Each pass credits finished units from the head entry. _CulcProductionNum
					// returns true only once that entry's remaining capacity reaches zero, so
					// several entries can finish in one frame after a long gap. The loop stops at
					// the first entry still in progress, or at a null head.
					ProductionUnitInfo pDoneUnit = m_pProduceUnit.GetProductionUnit(0);
					if(!_CulcProductionNum(pDoneUnit))
					{
						break;
					}
					m_pProduceUnit.PopUnitList();				// キューを後方へ押し出す
					// The next entry's time runs from when the last unit of this one was done.
					if(0 < m_pProduceUnit.GetProductionUnitNum())
					{
						ProductionUnitInfo pNextUnit = m_pProduceUnit.GetProductionUnit(0);
						TimeSpan tMakeTime = CharacterManager.Instance.GetCharaInfo(pNextUnit.GetCharacterType()).GetLevelItem(CharacterManager.Instance.GetUnitLevel(pNextUnit.GetCharacterType())).GetCreateTime();
						pNextUnit.SetLastUpdateTime(pDoneUnit.GetLastUpdateTime());
						// Suppose the done entry's last update is now minus 15 s, and the next
						// type takes 60 s at boost 2. The next entry then starts at now minus 15 s
						// and completes 15 s from now.
						pNextUnit.SetCompleteTime(pDoneUnit.GetLastUpdateTime().AddSeconds(tMakeTime.TotalSeconds / m_iBoostValue));
					}

					bUpdate = true;
				}

				// Popping one or more entries triggers a single facility sync and a refresh of the
				// upgrade icons.
				if(bUpdate == true)
				{
					FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);
					MapManager.Instance.UpdateFacilityUpgradeIcon();
				}
			}
			else
			{
				// 生産していないので削除
				if(m_pEmpltTimeObj != null)
				{
					Object.Destroy(m_pEmpltTimeObj);
					m_pEmpltTimeObj = null;

					// アイコン削除
					Object.Destroy(m_pEmplyIconObj);
					m_pEmplyIconObj = null;
					m_pEmplyIconMng = null;
					m_eEmplyUnitType = CharacterType.CHR_NONE;
					m_ePrevEmplyUnitType = CharacterType.CHR_NONE;
				}
			}

			// 攻撃力UP
			if(0 < GlobalVariable.Instance.GetAttackUpValue() && m_pAttackValueObj == null)
			{
				GameObject pAttackValueObj = (GameObject)Object.Instantiate(m_pMapMng.GetTimeFontObject());
				pAttackValueObj.SetActive(true);
				pAttackValueObj.name = "AttackValue";
				pAttackValueObj.transform.parent = this.transform;
				pAttackValueObj.transform.FindChild("Window").gameObject.SetActive(false);
				m_pAttackValue = pAttackValueObj.GetComponent<TextMesh>();
				m_pAttackValue.color = new Color(255,0,0);
				m_pAttackValue.transform.localPosition = new Vector3(0.0f, 0.5f, -5.0f);
				m_pAttackValue.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
				m_pAttackValueObj = pAttackValueObj;
				m_pAttackValue.text = "+" + GlobalVariable.Instance.GetAttackUpValue().ToString() + "%";
			}

			// The two icons are exclusive, so reaching the cap also removes the can-hire icon.
			if(m_bMax == true)
			{
				// 最大数到達アイコン
				if(m_pMaxIcon == null)
				{
					GameObject	pMaxIcon	 = (GameObject)Object.Instantiate(Resources.Load("Prefab/UI/MaxIcon"));
					pMaxIcon.name = "MaxIcon";
					pMaxIcon.transform.parent = this.transform;
					m_pMaxIcon = pMaxIcon.gameObject;
					m_pMaxIcon.transform.localPosition = new Vector3(0.0f, -2.0f, 0.0f);
				}
				if(m_pCanbeIcon != null)
				{
					Object.Destroy(m_pCanbeIcon);
					m_pCanbeIcon = null;
				}
			}
			else if(m_bMax == false)
			{
				// 変換可能アイコン
				if(m_pMaxIcon != null)
				{
					Object.Destroy(m_pMaxIcon);
					m_pMaxIcon = null;
				}
				// The can-hire icon is built only when none exists, ErasePlate has not suppressed
				// it, and _CheckCanbeIcon passes. It is not removed when the check later fails,
				// only when m_bMax becomes true or ErasePlate runs.
				if(m_bDisableCanbeIcon == false && m_pCanbeIcon == null)
				{
					if(_CheckCanbeIcon() == true)
					{
						const float	c_CanbePosY = 5.0f;

						// The height steps with the block's x position modulo 3, so neighbouring
						// columns sit at 5, 6.5 or 8. For example, x = 7 gives 7 % 3 = 1 and a
						// height of 6.5.
						float   fHeight   = c_CanbePosY + 1.5f * (this.GetBlockPos().x % 3);
						m_pCanbeIcon = (GameObject)Object.Instantiate(Resources.Load("Prefab/UI/CanbeIcon"));
						m_pCanbeIcon.name = "CanbeIcon";
						m_pCanbeIcon.transform.parent = this.transform;
						m_pCanbeIcon.transform.localPosition = new Vector3(0.0f, fHeight, 0.0f);

						// 文字
						m_pCanbeIcon.transform.FindChild("offset/Window/Font").GetComponent<TextMesh>().text = MessageManager.Instance.GetText(Msg.LAB_EMPLOY_OK_LABEL);
					}
				}
			}
		}
	}

	/**
	 * プレート非表示
	 */
	protected override void ErasePlate()
	{
		// The suppress flag is set only when an existing icon is dismissed; with no icon present
		// the call changes nothing.
		if(m_pCanbeIcon != null)
		{
			Object.Destroy(m_pCanbeIcon);
			m_pCanbeIcon = null;
			m_bDisableCanbeIcon = true;
		}
	}

	/**
	 * 生産ユニット情報の取得
	 */
	public UnitProduceData GetUnitData()
	{
		return m_pProduceUnit;
	}

	/**
	 * 生産ユニット数情報の取得
	 */
	public NumberInfo GetEmployNum()
	{
		return m_iProduceNum;
	}

	/**
	 * 雇用候補ユニットへ
	 */
	public void SetEmployUnit()
	{
		// Moves every queued entry's remaining capacity into GlobalVariable at once, skipping null
		// entries and registering each unit individually through AddEmploymentUnit. It then
		// empties the queue without checking any build time.
		int production_num = m_pProduceUnit.GetProductionUnitNum();
		for (int i=0; i<production_num; i++) {
			ProductionUnitInfo productionUnitInfo = m_pProduceUnit.GetProductionUnit(i);
			if (productionUnitInfo == null){
				continue;
			}
			GlobalVariable.Instance.AddEmployUnit( productionUnitInfo.GetCharacterType(), productionUnitInfo.GetCapacityNum(), 0);

			for (int j=0; j<productionUnitInfo.GetCapacityNum(); j++) {
				GlobalVariable.Instance.AddEmploymentUnit(productionUnitInfo.GetCharacterType());
			}
		}
		m_pProduceUnit.ClearProductionUnitList();
	}

	/**
	 * キャラクター生産数計算
	 */
	private bool _CulcProductionNum(ProductionUnitInfo productionUnitInfo)
	{
		if (productionUnitInfo == null){
			return false;
		}

		CharaInfo character_info = CharacterManager.Instance.GetCharaInfo(productionUnitInfo.GetCharacterType());
		int json_level = CharacterManager.Instance.GetUnitLevel(productionUnitInfo.GetCharacterType());
		int work = 0;
		double now_time = 0;
		double produce_time = 0;
		if(character_info == null)
			return false;

		TimeSpan param_produce_time = character_info.GetLevelItem(json_level).GetCreateTime();
		DateTime nowTime = productionUnitInfo.GetLastUpdateTime();
		DateTime afterTime = GlobalVariable.Instance.GetNowTime();
		TimeSpan diffTime = afterTime.Subtract(nowTime);
		now_time = diffTime.TotalSeconds;
		// The per-unit build time is the level item's create time divided by m_iBoostValue, and
		// work is how many whole units fit into the time since the last update. For example, 60 s
		// at boost 2 gives 30 s per unit, and 75 s elapsed gives work 2.
		produce_time = (param_produce_time.TotalSeconds / m_iBoostValue);
		work = (int)(now_time / produce_time);

		if(0 < work)
		{
			int j = work;
			// Credited units are capped at the entry's remaining capacity, so any surplus time
			// beyond its last unit stays in the leftover below and passes to the next entry.
			if(productionUnitInfo.GetCapacityNum() < j)
			{
				j = productionUnitInfo.GetCapacityNum();
			}

			GlobalVariable.Instance.AddEmployUnit(productionUnitInfo.GetCharacterType(), j, 0);
			productionUnitInfo.SubCapacityNum(j);


			// Leftover seconds are rolled back into the last update time so partial progress is
			// kept. With the numbers above, 75 - 30 * 2 = 15, so the last update becomes now minus
			// 15 s. The long casts drop any fractions.
			long now_time_sec2 = (long)(now_time) - ((long)( produce_time ) * j);
			productionUnitInfo.SetLastUpdateTime(afterTime.Subtract(new TimeSpan(0,0,(int)now_time_sec2)));

			if(0<productionUnitInfo.GetCapacityNum())
			{
				param_produce_time = new TimeSpan(0,0,0);
				// The next completion is one boosted build time minus the leftover: 60 / 2 - 15 =
				// 15 s from now. GetBoostValue returns the same m_iBoostValue used above.
				long boost_prod_time = (long)(character_info.GetLevelItem(json_level).GetCreateTime().TotalSeconds)/GetBoostValue();
				param_produce_time = param_produce_time.Add(new TimeSpan(0,0,(int)( boost_prod_time - now_time_sec2 )));
				productionUnitInfo.SetCompleteTime((afterTime.Add(param_produce_time)));
			}

			for(int i=0; i<j; ++i)
			{
				GlobalVariable.Instance.AddEmploymentUnit(productionUnitInfo.GetCharacterType());
			}

			// ストレージを増設している可能性があるので、再送信
			FacilityAutoUpload.Instance.AddSyncUnitSaveData();
			// 施設のデータ書き込み
			FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE, GetBlockPos(), this);
			
			// Returns true only when the credits emptied the entry, which tells _Process to pop
			// it. An entry with capacity left, or one where no whole unit finished, gives false.
			if(0>=productionUnitInfo.GetCapacityNum())
			{
				return true;
			}
		}
		return false;

	}

	/**
	 * ブースト
	 */
	public override void	SetBoost(bool bTimeSet = true)
	{
		m_bBoost = true;
		// Passing true starts a new boost period of the facility item's boost time from now;
		// passing false keeps the existing m_tBoostEndTime.
		if(bTimeSet == true)
		{
			DateTime nowTime = GlobalVariable.Instance.GetNowTime();
			FacilityItem        pFacilityItem   = FacilityItemManager.Instance.GetItem(FacilityType.Inn);
			m_tBoostEndTime = nowTime.Add(pFacilityItem.GetBoostTime());
		}
		EffectBaseClass pEffectObj = m_pEffMng.CreateEffect(EffectType.FacilityBoost, GetPosition(), false);
		m_pBoostEffectObj = pEffectObj.transform.gameObject;
		m_pBoostEffectObj.transform.parent = this.transform;
		m_pBoostEffectObj.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
		m_pBoostEffectObj.transform.localScale = new Vector3(1.0f, 1.0f, 0);

		if(m_pProduceUnit != null)
		{
			int production_num = m_pProduceUnit.GetProductionUnitNum();
			if(0 < production_num)
			{
				// Each queued entry is compressed by m_iBoost directly, since m_iBoostValue is
				// raised only by _Process on the next frame.
				for(int i=0; i<production_num; ++i)
				{
					ProductionUnitInfo	productionUnitInfo;
					DateTime			work_time;
					long				now_time_sec;

					productionUnitInfo = m_pProduceUnit.GetProductionUnit(i);

					// 1つ目
					{
						work_time = productionUnitInfo.GetCompleteTime();

						TimeSpan diff_time = work_time.Subtract(GlobalVariable.Instance.GetNowTime());
						// The time left to completion is divided by the multiplier, so 60 s left
						// at boost 2 becomes 30 s.
						now_time_sec = (long)(diff_time.TotalSeconds / m_iBoost);
						work_time = GlobalVariable.Instance.GetNowTime().Add(new TimeSpan(0, 0, (int)now_time_sec));
						productionUnitInfo.SetCompleteTime(work_time);
					}

					// 2つ目
					{
						work_time = productionUnitInfo.GetLastUpdateTime();

						TimeSpan diff_time = GlobalVariable.Instance.GetNowTime().Subtract(work_time);
						// The last update moves forward by elapsed / m_iBoost. For example, 40 s
						// elapsed at boost 2 moves it 20 s later, leaving 20 s elapsed.
						now_time_sec = (long)(diff_time.TotalSeconds / m_iBoost);
						work_time = work_time.Add(new TimeSpan(0, 0, (int)now_time_sec));
						productionUnitInfo.SetLastUpdateTime(work_time);
					}
				}
			}
		}
	}

	/**
	 * ブースト倍率の取得
	 */
	public int GetBoostValue()
	{
		return m_iBoostValue;
	}

	/**
	 * ブースト終了
	 */
	public void	EndBoost()
	{
		// The multiplier is reset first, then every queued entry is stretched by m_iBoost, the
		// reverse of the scaling in SetBoost.
		m_bBoost = false;
		m_iBoostValue = 1;
		if(m_pBoostEffectObj != null)
		{
			Object.Destroy(m_pBoostEffectObj);
			m_pBoostEffectObj = null;
		}

		if(m_pProduceUnit != null)
		{
			int production_num = m_pProduceUnit.GetProductionUnitNum();
			if(0 < production_num)
			{
				for(int i=0; i<production_num; ++i)
				{
					ProductionUnitInfo	productionUnitInfo;
					DateTime			work_time;
					long				now_time_sec;

					productionUnitInfo = m_pProduceUnit.GetProductionUnit(i);

					// 1つ目
					{
						work_time = productionUnitInfo.GetCompleteTime();

						TimeSpan diff_time = work_time.Subtract(GlobalVariable.Instance.GetNowTime());
						// The remaining time is truncated to whole seconds before it is
						// multiplied, so 15.8 s left at boost 2 becomes 30 s.
						now_time_sec = (long)diff_time.TotalSeconds * m_iBoost;
						work_time = GlobalVariable.Instance.GetNowTime().Add(new TimeSpan(0, 0, (int)now_time_sec));
						productionUnitInfo.SetCompleteTime(work_time);
					}

					// 2つ目
					{
						work_time = productionUnitInfo.GetLastUpdateTime();

						TimeSpan diff_time = GlobalVariable.Instance.GetNowTime().Subtract(work_time);
						// The last update is pushed back so that elapsed time grows by the
						// multiplier. For example, 10 s elapsed at boost 2 makes the last update
						// 20 s before now.
						now_time_sec = (long)diff_time.TotalSeconds * m_iBoost;
						work_time = GlobalVariable.Instance.GetNowTime().Add(new TimeSpan(0, 0, (int)(now_time_sec * -1)));
						productionUnitInfo.SetLastUpdateTime(work_time);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets m_bMax when the load of employed non-hero units (capacity times recast size) meets the
	/// summed PramA of this inn and every other inn on the map. For example, inns with 20 and 30
	/// give a cap of 50, which ten units of size 5 reach. Queued orders are not counted here.
	/// </summary>
	public override void UpdateMaxIcon()
	{
		int				nInn;
		int				cnt;
		int				j;
		UnitInfo		pUnitInfo;
		CharaInfo		pCharaInfo;
		FacilityItem	    pFacilityItem   = FacilityItemManager.Instance.GetItem(FacilityType.Inn);
		FacilityLevelInfo   pLevelInfo      = FacilityItemManager.Instance.GetLevelInfo( pFacilityItem.GetItemID() );
		FacilityLevelItem   pLevelItem      = pLevelInfo.GetItem(GetLevel());

		// 施設の宿数
		cnt = 0;
		nInn = pLevelItem.GetPramA();
		int facilityNum = MapManager.Instance.GetFacilityDataCount();
		for(j=0; j<facilityNum; ++j)
		{
			FacilityBaseClass pFacilityBaseClass;
			pFacilityBaseClass = MapManager.Instance.GetFacilityData(j);
			if(pFacilityBaseClass == null)
				continue;
			if(pFacilityBaseClass == this)
				continue;
			if(pFacilityBaseClass.GetFacilityType() != FacilityType.Inn)
				continue;

			pLevelItem = pLevelInfo.GetItem(pFacilityBaseClass.GetLevel());
			nInn += pLevelItem.GetPramA();
		}

		// ユニット数取得
		int employUnitNum = GlobalVariable.Instance.GetEmployUnitDataNum();
		for(j=0; j<employUnitNum; ++j)
		{
			pUnitInfo = GlobalVariable.Instance.GetEmployUnitData(j);
			if(pUnitInfo == null)
				continue;
			if(CharacterManager.Instance.IsHeroType(pUnitInfo.GetCharacterType())==true)
				continue;

			pCharaInfo = CharacterManager.Instance.GetCharaInfo(pUnitInfo.GetCharacterType());
			cnt += pUnitInfo.GetCapacityNum() * pCharaInfo.GetRecastSize();
		}
		m_bMax = ((nInn <= cnt) ? true : false );
	}

	// 変換可能アイコン表示するか確認
	private bool _CheckCanbeIcon()
	{
		// An incomplete facility returns false; otherwise two checks must both pass. First, this
		// inn's own queued non-hero load must be below its own PramA.
		if(IsCompleteData() == false)
			return false;

		int			cnt;
		UnitInfo	pUnitInfo;
		ProductionUnitInfo	pProductInfo;
		UnitProduceData pProductDt;
		CharaInfo	pCharaInfo;
		cnt = 0;

		FacilityItem        pFacilityItem   = FacilityItemManager.Instance.GetItem(FacilityType.Inn);
		FacilityLevelInfo   pLevelInfo      = FacilityItemManager.Instance.GetLevelInfo( pFacilityItem.GetItemID() );
		FacilityLevelItem   pLevelItem      = pLevelInfo.GetItem(GetLevel());
		///// チェック1 /////
		// レベルが変わることがあるのでここで取得
		int max_num = pLevelItem.GetPramA();

		// 未使用ユニット以外
		int production_num = m_pProduceUnit.GetProductionUnitNum();
		for(int i=0; i<production_num; ++i)
		{
			pProductInfo = m_pProduceUnit.GetProductionUnit(i);
			if(pProductInfo == null)
				continue;
			if(CharacterManager.Instance.IsHeroType(pProductInfo.GetCharacterType())==true)
				continue;

			pCharaInfo = CharacterManager.Instance.GetCharaInfo(pProductInfo.GetCharacterType());
			cnt += pProductInfo.GetCapacityNum() * pCharaInfo.GetRecastSize();
		}

		// チェック1
		if(max_num <= cnt)
			return false;

		///// チェック2 /////
		// レベルが変わることがあるのでここで取得
		max_num = pLevelItem.GetPramA();

		// 全体し生産ユニット
		cnt = 0;
		production_num = m_pProduceUnit.GetProductionUnitNum();
		for(int i=0; i<production_num; ++i)
		{
			pProductInfo = m_pProduceUnit.GetProductionUnit(i);
			if(pProductInfo == null)
				continue;
			if(CharacterManager.Instance.IsHeroType(pProductInfo.GetCharacterType())==true)
				continue;

			pCharaInfo = CharacterManager.Instance.GetCharaInfo(pProductInfo.GetCharacterType());
			cnt += pProductInfo.GetCapacityNum() * pCharaInfo.GetRecastSize();
		}

		// 施設の宿数
		int facilityNum = MapManager.Instance.GetFacilityDataCount();
		for(int j=0; j<facilityNum; ++j)
		{
			FacilityBaseClass pFacilityBaseClass;
			pFacilityBaseClass = MapManager.Instance.GetFacilityData(j);
			if(pFacilityBaseClass == null)
				continue;
			if(pFacilityBaseClass == this)
				continue;
			if(pFacilityBaseClass.GetFacilityType() != FacilityType.Inn)
				continue;

			pLevelItem = pLevelInfo.GetItem(pFacilityBaseClass.GetLevel());
			max_num += pLevelItem.GetPramA();

			InnClass pInnClass;
			// This cast requires every facility that reports type Inn to be an InnClass.
			pInnClass = (InnClass)pFacilityBaseClass;

			pProductDt = pInnClass.GetUnitData();
			for(int k=0; k<pProductDt.GetProductionUnitNum(); ++k)
			{
				pProductInfo = pProductDt.GetProductionUnit(k);
				if(pProductInfo == null)
					continue;
				if(CharacterManager.Instance.IsHeroType(pProductInfo.GetCharacterType())==true)
					continue;

				pCharaInfo = CharacterManager.Instance.GetCharaInfo(pProductInfo.GetCharacterType());
				cnt += pProductInfo.GetCapacityNum() * pCharaInfo.GetRecastSize();
			}
		}
		// ユニット数取得
		int employUnitNum = GlobalVariable.Instance.GetEmployUnitDataNum();
		for(int j=0; j<employUnitNum; ++j)
		{
			pUnitInfo = GlobalVariable.Instance.GetEmployUnitData(j);
			if(pUnitInfo == null)
				continue;
			if(CharacterManager.Instance.IsHeroType(pUnitInfo.GetCharacterType())==true)
				continue;

			pCharaInfo = CharacterManager.Instance.GetCharaInfo(pUnitInfo.GetCharacterType());
			cnt += pUnitInfo.GetCapacityNum() * pCharaInfo.GetRecastSize();
		}

		// チェック2
		if(cnt < max_num)
			return true;

		return false;
	}

	public bool IsEndBoost()
	{
		// True once the stored end time is earlier than the current game time; _Process checks it
		// every frame.
		return (m_tBoostEndTime < GlobalVariable.Instance.GetNowTime());
	}

	public override void _Unlock()
	{
		CharacterType type;
		FacilityBaseClass pFacility;
		FacilityItemManager rItemManager = FacilityItemManager.Instance;
		int level = GetLevel();

		// 別の施設があったらレベルを取得
		int facility_num = m_pMapMng.GetFacilityNum( GetFacilityType() );
		// The unlock level is the highest level among this inn and the inns that m_pMapMng reports
		// for this facility type.
		for (int i = 0; i < facility_num; ++i) {
			pFacility = m_pMapMng.GetFacilityData( GetFacilityType(), i);
			if (level < pFacility.GetLevel()) {
				level = pFacility.GetLevel();
			}
		}

		// 出すニンジャを決定
		for (int i=0; i<48; ++i) {
			type = (CharacterType)i;
			if (rItemManager.IsUnlock(level, GetFacilityType(), 0, type)) {
				GlobalVariable.Instance.AddEmployUnit(type, 0, 0);
			} else {
				GlobalVariable.Instance.SubEmployUnit(type);
			}
		}
	}

	////////// プライベート ////////////////
	
	private class InnSaveData : FacilityBaseSaveData
	{
		/// <summary>
		/// LitJson maps these public fields by name, so renaming one stops saves written under the
		/// old name from filling it.
		/// </summary>
		public UnitProduceData	unitData;       // 生産キャラクターデータ
		public NumberInfo		num;		    // 生産数
		public string       m_sBoostEndTime;    // ブースト終了時間
		public bool         m_bBoost;           // ブースト
	};

};
