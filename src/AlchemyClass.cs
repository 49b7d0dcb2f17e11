/**
 * @brief	錬金施設用機能処理
 */
using UnityEngine;
using LitJson;
using System;

/**
 * @class	AlchemyClass
 * @brief	錬金施設用機能処理
 */
public class AlchemyClass : FacilityBaseClass
{
	/// <summary>
	/// The save record written by ToJsonString and read by LoadFromJsonString. Beyond the base
	/// facility fields, it adds the collectable amount, the pending amount, the refund cost and the
	/// end time. The end time is kept as the decimal text of DateTime.ToBinary.
	/// </summary>
	private class AlchemySaveData : FacilityBaseSaveData
	{
		public	int		iValue;
		public	int		iAlchemyValue;
		public	int		iReturnCost;
		public	string	sEndTime;
	}

	/**
	* 回収ボタン状態
	*/
	enum DispTexture
	{
		/// <summary>
		/// The button state last applied. _Process compares against it so the texture is reloaded
		/// and the collider toggled only when the state changes.
		/// </summary>
		None = 0,			///<その他
		CollectBtn,			///<回収ボタン
		CollectDisableBtn,	///<回収していない時のボタン
	}
	
	/**
	* @var		m_bInitAnime;
	* @brief	初期化アニメーションをしたかのフラグ
	*/
	bool m_bInitAnime;
	
	/**
	* @var		m_bCollectButtonTouch;
	* @brief	ボタンをタッチしているかのフラグ
	*/
	bool m_bCollectButtonTouch;
	
	/**
	* @var		m_pCollectButton;
	* @brief	回収ボタンゲームオブジェクト
	*/
	GameObject m_pCollectButton;
	
	/**
	* @var		m_pCollectBtnMaterial
	* @brief	回収ボタンのマテリアル
	*/
	Material m_pCollectBtnMaterial;
	
	/**
	* @var		m_eCollectButtonType;
	* @brief	タッチ状態
	*/
	DispTexture m_eCollectButtonType;
	
	/**
	* @var		m_pTimeObj
	* @brief	残り錬金時間表示用GameObj
	*/
	GameObject m_pTimeObj;
	
	/**
	* @var		m_pTimeText
	* @brief	錬金時間表示用テキスト
	*/
	TextMesh m_pTimeText;
	
	/**
	* @var		m_pEffectObj
	* @brief	錬金中エフェクトGameObj
	*/
	GameObject m_pEffectObj;
	
	/**
	* @var		m_iResourceValue
	* @brief	回収可能リソース量
	*/
	int m_iResourceValue;
	
	/**
	* @var		m_iAlchemyValue
	* @brief	予定増加分リソース
	*/
	int m_iAlchemyValue;
	
	/**
	* @var		m_iReturnValue
	* @brief	返却予定コスト
	*/
	int m_iReturnValue;
	
	/**
	* @var		m_tEndTime
	* @brief	錬金終了予定時刻
	*/
	DateTime m_tEndTime;
	
	/**
	 * @brief	データをJSONシリアライズ
	 * @return	JSON文字列
	 * @note	JSON化データはAlchemySaveDataクラスに記載
	 */
	public override string ToJsonString()
	{
		var d = new AlchemySaveData();
		// Must stay 1, because LoadFromJsonString only applies data whose Ver is 1.
		d.Ver = 1;
		d.Hp = m_iHitPoint.GetValue();
		d.Lv = m_iLevel;
		d.Type = (int)m_eFacilityType;
		// Both dates are saved as ToBinary text and read back with long.Parse and
		// DateTime.FromBinary, which keeps the DateTimeKind.
		d.Date = m_completeDate.ToBinary().ToString();
		d.Make = m_iMakingFlag;
		d.iValue = m_iResourceValue;
		d.iAlchemyValue = m_iAlchemyValue;
		d.iReturnCost = m_iReturnValue;
		d.sEndTime = m_tEndTime.ToBinary().ToString();
		
		string JsonStr = JsonMapper.ToJson(d);
		return JsonStr;
	}
	
	/**
	 * @brief	JSON文字列からデータを取得
	 * @param	データ本体が入ったJSON文字列
	 */
	public override void LoadFromJsonString(string data)
	{
		var json = JsonMapper.ToObject<AlchemySaveData>(data);
		// Data with any other Ver is ignored, and the facility keeps its current state.
		if (json.Ver == 1)
		{
			SetLevel(json.Lv);
			SetHitPoint(json.Hp);
			SetFacilityType((FacilityType)json.Type);
			m_completeDate = DateTime.FromBinary(long.Parse(json.Date));
			m_iMakingFlag = json.Make;
			m_iResourceValue = json.iValue;
			m_iAlchemyValue = json.iAlchemyValue;
			m_iReturnValue = json.iReturnCost;
			// Data without an end time keeps the current m_tEndTime. If that is still the field's
			// default, IsEndTime reports the alchemy as finished.
			if (json.sEndTime != null)
			{
				m_tEndTime = DateTime.FromBinary(long.Parse(json.sEndTime));
			}
			// The running effect is rebuilt only while alchemy is still in progress and the main
			// scene is shown. _Process destroys it once the end time passes.
			if(!this.IsEndTime() && m_eSceneType == FacilityBaseClass.SceneType.Main)
			{
				this.SetEffect();
			}
		}
	}
	
	/**
	 * @brief	初期化
	 */
	protected override void _Initialize()
	{
		// 設置施設データ取得
		FacilityItem	item = FacilityItemManager.Instance.GetItem(FacilityType.AlchemyLab);
		//レベル取得
		FacilityLevelInfo nLevel = FacilityItemManager.Instance.GetLevelInfo(item.GetItemID());
		
		// The hierarchy needs children named "offset", "chr_skin" and "ResCollectButton". If
		// FindChild finds none, reading .gameObject throws.
		m_pRootObj = this.transform.FindChild("offset").gameObject;
		GameObject m_skin = m_pRootObj.transform.FindChild("chr_skin").gameObject;
		//マテリアルリスト取得
		m_pRenderer = new System.Collections.Generic.List<Renderer>();
		// One entry is added per child of chr_skin. A child without a MeshRenderer adds null.
		for(int i=0;i<m_skin.transform.childCount;i++)
		{
			MeshRenderer skin = m_skin.transform.GetChild(i).GetComponent<MeshRenderer>();
			m_pRenderer.Add(skin);
		}
		
		//コライダー関係
		m_pCollider = this.GetComponent<BoxCollider>();
		m_vCenterPos = m_pCollider.bounds.center;
		// Bounds.extents is half the collider's world-space size.
		m_vSize = m_pCollider.bounds.extents;
		//コライダー以外
		m_pAnimation = m_skin.GetComponent<Animation>();
		m_pCollectButton = this.transform.FindChild("ResCollectButton").gameObject;
		m_pCollectBtnMaterial = m_pCollectButton.GetComponent<MeshRenderer>().material;
		// The collect button starts hidden with its collider off. _Process shows it only once
		// there is something to collect.
		m_pCollectButton.GetComponent<Collider>().enabled = false;
		m_pCollectButton.SetActive(false);
		
		//設置施設のサイズ取得
		m_iBlockSize = item.GetBlockSize();
		
		//施設の占有範囲サイズ
		m_iZocSize = item.GetZocSize();
		
		//可能性のあるヒット数
		InitHitPoint(item.GetHP(0));
		
		// This is the menu for the idle state. GetOperationMenuMode replaces it with the cancel
		// menu while alchemy is running.
		m_eMenuMode = OperationMenuMode.AlchemyBtn;
		
		//親クラスの初期化処理
		this._initFacilityBase();

		SetGroupMask(2);
	}
	
	/**
	 * @brief	操作画面のメニューを取得
	 * @return	メニューのモード
	 */
	public override OperationMenuMode GetOperationMenuMode()
	{
		if(!IsEndTime())
		{
			return OperationMenuMode.CanselAlchemyBtn;
		}
		else
		{
			return m_eMenuMode;
		}
	}
	
	/**
	 * @brief	ストレージかチェック
	 * @return	結果
	 */
	public override bool IsStorageType()
	{
		// Always counts as storage. IsStorageDisp decides when the storage is shown.
		return true;
	}
	
	/**
	 * @brief	ストレージを表示するかチェック
	 * @return	表示するかの結果
	 */
	public override bool IsStorageDisp()
	{
		// Shown only when alchemy is over and nothing is waiting to be collected. For example, a
		// finished lab with 50 stored gives false.
		if(!IsEndTime())
		{
			return false;
		}
		else
		{
			if(0 < GetRecourceValue())
			{
				return false;
			}
		}
		return true;
	}

	/**
	 * @brief	プロセス
	 */
	protected override void _Process()
	{
		//全機能ストップ中
		if(m_bAllStop){return;}
		
		//初期化処理にアニメーションを割り当てたら
		if(!m_bInitAnime && !m_pAnimation.IsPlaying("Init"))
		{
			// Once the "Init" clip has stopped, the idle clip starts a single time. The flag keeps
			// it from restarting every frame.
			m_bInitAnime = true;
			m_pAnimation.Play("Wait");
		}
		
		//タップ操作にて別画面に移行している時は、操作を全て受け付けない
		if(m_eSceneType != FacilityBaseClass.SceneType.Main){return;}
		
		//錬金中は時間を表示
		if(!IsEndTime())
		{
			if(m_pTimeObj == null)
			{
				// The label height cycles through 6, 7.5 and 9 with the block's x position. For
				// example, x = 4 gives 4 % 3 = 1, so the height is 6 + 1.5 = 7.5.
				float height = 6.0f+1.5f*(GetBlockPos().x%3);
				// The label is created on the first running frame and reused until the alchemy
				// ends.
				GameObject pTimeObj = (GameObject)Instantiate(m_pMapMng.GetTimeFontObject());
				pTimeObj.SetActive(true);
				pTimeObj.name = "Time";
				pTimeObj.transform.parent = this.transform;
				m_pTimeText = pTimeObj.GetComponent<TextMesh>();
				m_pTimeText.transform.localPosition = new Vector3(0,height,-5);
				m_pTimeObj = pTimeObj;
			}
			
			//残り時間の文字列を載せる
			TimeSpan pLeftTime = m_tEndTime.Subtract(GlobalVariable.Instance.GetNowTime());
			m_pTimeText.text = GlobalVariable.Instance.GetTimeStr(pLeftTime, true, false, false,false,false);
			m_pCollectButton.SetActive(false);
		}
		else
		{
			
			//返却コストを0にする
			m_iReturnValue = 0;
			// The pending amount moves into the collectable amount, then is zeroed so later frames
			// don't add it again. For example, 0 stored and 200 pending become 200 stored and 0
			// pending. Because the refund was just set to 0, a cancel after this point refunds
			// nothing.
			if(0 < GetAlchemyValue())
			{
				AddResourceValue(GetAlchemyValue());
				SetAlchemyValue(0);
			}
			if(0 < GetRecourceValue())
			{
				m_pCollectButton.SetActive(true);
				// When the player's resource is full, the button shows the disabled texture and
				// its collider is off. The raycast below then cannot hit it.
				if(GlobalVariable.Instance.GetResourceInfoValue().IsMax())
				{
					if(m_eCollectButtonType != DispTexture.CollectDisableBtn)
					{
						m_pCollectBtnMaterial.mainTexture = (Texture)GlobalVariable.ResourceLoad("design/UI/EditMenu/etc/btn_0251");
						m_pCollectButton.GetComponent<Collider>().enabled = false;
						m_eCollectButtonType = DispTexture.CollectDisableBtn;
					}
				}
				else
				{
					if(m_eCollectButtonType != DispTexture.CollectBtn)
					{
						m_pCollectBtnMaterial.mainTexture = (Texture)GlobalVariable.ResourceLoad("design/UI/EditMenu/etc/btn_0250");
						m_pCollectButton.GetComponent<Collider>().enabled = true;
						m_eCollectButtonType = DispTexture.CollectBtn;
					}
				}
				
				//タッチイベント
				if (InputManager.Instance.IsTouch())
				{
					// Collecting needs the touch to both start and end on the button. Begin
					// records whether the press started on it.
					if (InputManager.Instance.GetState() == InputManager.State.Begin)
					{
						//ボタンをタッチしているか
						m_bCollectButtonTouch = false;
				
						//射線処理
						Ray ray = Camera.main.ScreenPointToRay(InputManager.Instance.GetTouchPos());
						RaycastHit hit = new RaycastHit();
						
						// The ray reaches 100 units and takes the first collider hit. Anything in
						// front of the button therefore blocks the tap.
						if (Physics.Raycast(ray, out hit,100))
						{
							if(m_pCollectButton == hit.collider.gameObject)
							{
								m_bCollectButtonTouch = true;
							}
						}
					}
				
					//ワンフィンガータッチ終了の場合
					if (InputManager.Instance.GetState() == InputManager.State.Ended)
					{
						//射線処理
						Ray ray = Camera.main.ScreenPointToRay(InputManager.Instance.GetTouchPos());
						RaycastHit hit = new RaycastHit();
						
						if (Physics.Raycast(ray, out hit,100))
						{
							if(m_pCollectButton == hit.collider.gameObject && m_bCollectButtonTouch)
							{
								//リソース回収
								GetResource();
							}
						}
						// Cleared after every release, so the next collect needs a fresh press on
						// the button.
						m_bCollectButtonTouch = false;
					}
				}
			}
			else
			{
				m_pCollectButton.SetActive(false);
				m_pCollectButton.GetComponent<Collider>().enabled = false;
				// Resetting to None makes the texture and collider be applied again the next time
				// something is stored.
				m_eCollectButtonType = DispTexture.None;
			}
			// The time label and the running effect are removed on the first finished frame.
			if(m_pTimeObj != null)
			{
				Destroy(m_pTimeObj);
				m_pTimeObj = null;
			}
			if(m_pEffectObj != null)
			{
				Destroy(m_pEffectObj);
				m_pEffectObj = null;
			}
		}
	}
	
	/**
	 * @brief	リソース回収処理
	 */
	public void GetResource()
	{
		// With nothing stored, this returns without effects, sound or sync.
		if(GetRecourceValue() <= 0)
		{
			return;
		}
		//プレイヤーのリソースの空き容量分まで回収
		int iNum = GlobalVariable.Instance.GetResourceInfoValue().GetValue();
		int iMax = GlobalVariable.Instance.GetResourceInfoValue().GetMaxValue();
		// Only the player's free capacity is taken, capped at the stored amount. For example, max
		// 1000, held 900 and stored 250 give iAdd = 100. The player ends at 1000 and 150 stays
		// stored.
		int iAdd = iMax - iNum;
		
		if(GetRecourceValue() < iAdd)
		{
			iAdd = GetRecourceValue();
		}
		
		SubResourceValue(iAdd);
		GlobalVariable.Instance.GetResourceInfoValue().AddValue( iAdd);
		// The info bar shows what was collected.
		GlobalVariable.Instance.UpdateMaxResourceValue();
		
		//エフェクト
		Vector3 pos = new Vector3();
		// The effect sits at the model's height above the facility's origin.
		pos.y = GetModelSize().y;
				
		EffectBaseClass pEffect = m_pEffMng.CreateEffect(EffectType.GetResource,pos,true,false,string.Empty);
		pEffect.gameObject.transform.parent = this.transform;
		// The position is set again after parenting, so it applies relative to this facility.
		pEffect.SetPosition(pos);
		
		//プラス数表示オブジェクトをロードと初期化、自動消滅
		GameObject pObj = (GameObject)Instantiate(Resources.Load("Prefab/UI/UpNumber"));
		UpNumberClass pUp = pObj.GetComponent<UpNumberClass>();
		// The floating number shows the amount actually moved, not the amount stored.
		pUp.Initialize(iAdd,new Color32(0x00,0xa2,0xff,255), transform.position);
		//音
		SoundManager.Instance.PlaySE(SE_LIST.EFFECT_GOLD, false);
		
		//自動アップロード
		FacilityAutoUpload.Instance.AddSyncData(SYNC_DATA_TYPE.UPDATE,GetBlockPos(),this);
		
		//プレイヤーデータも送る
		FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
	}
	
	/**
	 * @brief	錬金キャンセル
	 */
	public void AlchemyCancel()
	{
		//終了を現在時刻にする
		SetEndTime(GlobalVariable.Instance.GetNowTime());
		// Clearing the pending amount keeps _Process from adding it once the end time passes.
		SetAlchemyValue(0);
		// The same stored refund amount is added to both Mana and Gold.
		GlobalVariable.Instance.AddAssetCost(AssetCostKind.Mana,m_iReturnValue);
		GlobalVariable.Instance.AddAssetCost(AssetCostKind.Gold,m_iReturnValue);
		
		//プレイヤー情報を送るのと、サーバーに即送る
		FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
		// Sends everything queued at once instead of waiting for the automatic upload.
		FacilityAutoUpload.Instance.SendAllData();
	}
	
	/**
	 * @brief	エフェクトセット
	 */
	public void SetEffect()
	{
		Vector3 pPos = GetPosition();
		pPos.y += 6.0f;
		// The effect is created at the lab's position raised by 6, then reparented below.
		EffectBaseClass pEffect = EffectManager.Instance.CreateEffect(EffectType.AlchemyLabo, pPos, false, false, string.Empty);
		m_pEffectObj = pEffect.transform.gameObject;
		m_pEffectObj.transform.parent = this.transform;
		// After parenting, the local offset (0,6,-5) replaces the creation position, matching the
		// time label's z. A z scale of 0 flattens the effect.
		m_pEffectObj.transform.localPosition = new Vector3(0,6,-5);
		m_pEffectObj.transform.localScale = new Vector3(1,1,0);
	}
	
	/**
	 * @brief	リソース回収可能量セット
	 * @param	リソース量
	 */
	public void SetRecourceValue(int iValue)
	{
		m_iResourceValue = iValue;
	}
	
	/**
	 * @brief	リソース回収可能量プラス
	 * @param	足したいリソース
	 */
	public void AddResourceValue(int iValue)
	{
		m_iResourceValue += iValue;
	}
	
	/**
	 * @brief	リソース回収可能量マイナス
	 * @param	引きたいリソース
	 */
	public void SubResourceValue(int iValue)
	{
		// No bounds check. GetResource never subtracts more than is stored.
		m_iResourceValue -= iValue;
	}
	
	/**
	 * @brief	リソース回収可能量取得
	 * @return	回収可能量
	 */
	public int GetRecourceValue()
	{
		return m_iResourceValue;
	}
	
	/**
	 * @brief	錬金予定量セット
	 * @param	セットしたい値
	 */
	public void SetAlchemyValue(int iValue)
	{
		m_iAlchemyValue = iValue;
	}
	
	/**
	 * @brief	錬金予定量取得
	 * @return	錬金予定量
	 */
	public int GetAlchemyValue()
	{
		return m_iAlchemyValue;
	}
	
	/**
	 * @brief	返却予定コストセット
	 * @param	セットしたい値
	 */
	public void SetReturnCost(int iValue)
	{
		m_iReturnValue = iValue;
	}
	
	/**
	 * @brief	錬金終了時刻セット
	 * @param	錬金終了予定時刻
	 */
	public void SetEndTime(DateTime tTime)
	{
		m_tEndTime = tTime;
	}
	
	/**
	 * @brief	錬金終了チェック
	 * @return	終了してるかどうか
	 */
	public bool IsEndTime()
	{
		// Strictly earlier than now: at exactly the end time the alchemy still counts as running.
		// The same holds for the instant AlchemyCancel sets, until the clock moves on.
		if(m_tEndTime < GlobalVariable.Instance.GetNowTime())
		{
			return true;
		}
		return false;
	}
}
