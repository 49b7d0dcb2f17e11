/*
 * Drives one entry in a special map list. Awake looks up the title label, stamina display and two
 * sprites among the children by name. Initialize, which relies on those references and so must
 * follow Awake, fills them from the stage arguments and from the NPC table status for the stage
 * index. The getters return the values Initialize stored, so callers can tell which stage, map ID,
 * stamina cost and last-map flag the entry stands for.
 */
using UnityEngine;

//==========================================================
// 特殊マップアイテム表示用
//==========================================================
public class SpeciaMapItem : MonoBehaviour
{
	private UILabel			m_pTitle			= null;					// タイトル
	private StaminaDispManager	m_pStamina			= null;				// スタミナ
	private UISprite		m_pDominationIcon	= null;					// 制圧アイコン
	private UISprite		m_pNewIcon			= null;					// NEWアイコン

	private int				m_iStageIndex;								// ステージインデックス
	private string			m_strStageID;								// マップID
	private int				m_iStaminaNum;								// スタミナ値
	private bool			m_bLastMap			= false;				// 最終バトル

	//==========================================================
	// MonoBehaviour継承
	//==========================================================
	// 起動
	void Awake()
	{
		// FindChild returns null when no child has that name, so renaming a child in the prefab
		// makes the GetComponent call throw here.
		m_pTitle = transform.FindChild( "Name" ).GetComponent< UILabel >();
		m_pStamina = transform.FindChild( "Stamina" ).GetComponent< StaminaDispManager >();
		m_pDominationIcon = transform.FindChild( "ResultObj" ).GetComponent< UISprite >();
		m_pNewIcon = transform.FindChild( "New" ).GetComponent< UISprite >();
	}

	//==========================================================
	// 関数
	//==========================================================
	//----------------------------------------------------------
	// @brief		初期化
	// @param		stageIndex			ステージインデックス
	// @param		stageName			ステージ名
	// @param		stageID				ステージID
	// @param		stamina				消費スタミナ値
	// @param		bLastMap			最終マップか
	//----------------------------------------------------------
	public void Initialize( int stageIndex, string stageName, string stageID, int stamina, bool bLastMap )
	{
		GlobalVariable		gv			= GlobalVariable.Instance;
		NpcReleaseStatus	eStatus;

		m_pTitle.text		= gv.ConvertBase64ToString( stageName );
		m_iStageIndex		= stageIndex;
		m_strStageID		= stageID;
		m_iStaminaNum		= stamina;
		m_bLastMap			= bLastMap;

		// スタミナ
		m_pStamina.Initialize( StaminaDispMode.Fix, StaminaDispSize.Small, m_iStaminaNum );
		
		// 制圧アイコン
		eStatus = ( NpcReleaseStatus )gv.GetNpcTable( stageIndex );
		// The table value for this stage index is cast to NpcReleaseStatus. None and NewStage
		// share one sprite. A value that matches none of the five branches leaves whatever sprite
		// the prefab or an earlier Initialize set.
		if( eStatus == NpcReleaseStatus.None )
		{
			m_pDominationIcon.spriteName = "icon_0017";
		}
		else if( eStatus == NpcReleaseStatus.NewStage )
		{
			m_pDominationIcon.spriteName = "icon_0017";
		}
		else if( eStatus == NpcReleaseStatus.ReleaseStage )
		{
			m_pDominationIcon.spriteName = "icon_0018";
		}
		else if( eStatus == NpcReleaseStatus.CompleteStage )
		{
			m_pDominationIcon.spriteName = "icon_0020";
		}
		else if( eStatus == NpcReleaseStatus.ReleaseStage2 )
		{
			m_pDominationIcon.spriteName = "icon_0019";
		}

		// Newアイコン
		m_pNewIcon.enabled = false;
		// The NEW icon is hidden first and shown only for None or NewStage, so re-initializing a
		// reused item clears a NEW mark left from an earlier stage.
		if( eStatus == NpcReleaseStatus.None ||
			eStatus == NpcReleaseStatus.NewStage )
		{
			m_pNewIcon.enabled = true;
		}
	}

	//----------------------------------------------------------
	// @brief		ステージインデックス取得
	//----------------------------------------------------------
	public int GetNpcIndex()
	{
		// The stage index is also the key Initialize passed to GetNpcTable.
		return m_iStageIndex;
	}

	//----------------------------------------------------------
	// @brief		マップID取得
	//----------------------------------------------------------
	public string GetMapID()
	{
		return m_strStageID;
	}

	//----------------------------------------------------------
	// @brief		スタミナ値取得
	//----------------------------------------------------------
	public  int GetStaminaNum()
	{
		return m_iStaminaNum;
	}

	//----------------------------------------------------------
	// @brief		最終マップかどうか
	//----------------------------------------------------------
	public bool IsLastMap()
	{
		return m_bLastMap;
	}
}
