using UnityEngine;

/// <summary>
/// 戦績メニュー: shows the player's name, level and records, the battle counts and takings that the
/// achievement progress holds; the owner polls IsClose.
/// </summary>
public class RecordMenuManager : MonoBehaviour {
	// 戦績として見せる実績の進捗と、その表示先
	private static readonly Achieve[]	RECORD_ACHIEVE	= { Achieve.ACH_MULTI_WIN_NUM_1, Achieve.ACH_MULTI_PERFECT_WIN_NUM_1, Achieve.ACH_MULTI_BREAK_MAINBASE_1, Achieve.ACH_DEFENSE_WIN_NUM_1, Achieve.ACH_RECOVERY_WIN_NUM_1, Achieve.ACH_SINGLE_STAGE5_CLEAR, Achieve.ACH_MULTI_GET_GOLD_1, Achieve.ACH_MULTI_GET_MANA_1, Achieve.ACH_MULTI_GET_RESOURCE_1, Achieve.ACH_HEROPOINT_1 };
	private static readonly string[]	RECORD_LABEL	= { "Win", "PerfectWin", "BreakMainBase", "DefenseWin", "RecoveryWin", "SingleStage", "Gold", "Mana", "Resource", "HeroPoint" };

	private GameObject	m_pCloseBtn;
	private bool		m_bClose;

	void Awake() {
		m_pCloseBtn = transform.FindChild( "Window/CloseBtn" ).gameObject;
	}

	public void Initialize() {
		GlobalVariable pGlobal = GlobalVariable.Instance;
		m_bClose = false;
		gameObject.SetActive( true );
		transform.FindChild( "Window/Name" ).GetComponent<UILabel>().text = pGlobal.GetUserName();
		transform.FindChild( "Window/Level" ).GetComponent<UILabel>().text = ( pGlobal.GetLevelValue().GetValue() + 1 ).ToString();
		SetRecord( transform.FindChild( "Window/Record" ), pGlobal.GetPlayerInfo() );
	}

	/// <summary>
	/// 戦績の表示: one label a record under pRecord, from the save data's achievement progress.
	/// </summary>
	public static void SetRecord( Transform pRecord, PlayerSaveData pData ) {
		for( int i = 0; i < RECORD_ACHIEVE.Length; i++ ) {
			pRecord.FindChild( RECORD_LABEL[ i ] ).GetComponent<UILabel>().text = pData.GetAchievementProgress( (int)RECORD_ACHIEVE[ i ] ).ToString();
		}
	}

	public bool IsClose() {
		return m_bClose;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( obj == m_pCloseBtn ) {
			m_bClose = true;
			SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false );
		}
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pCloseBtn );
	}
}
