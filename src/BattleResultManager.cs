using UnityEngine;

/// <summary>
/// バトルリザルト画面: shows what the battle earned, keeps it in a BattleResultDataClass for the
/// server, and reports which of its buttons (exit, rematch, restart) the player pressed. The
/// buttons appear once the result is sent (SetExitBtn); a rematch is offered only once.
/// </summary>
public class BattleResultManager : MonoBehaviour
{
	private ResultMode				m_eResultMode;
	private bool					m_bRematchBattle;
	private bool					m_bEscape;
	private BattleResultDataClass	m_pResultData = new BattleResultDataClass();

	private bool					m_bEnd;
	private bool					m_bRematch;
	private bool					m_bRestart;

	/// <summary>
	/// Opens the screen for a battle that ended with eResult; bRematch tells that this battle
	/// already was a rematch.
	/// </summary>
	public void Initialize(BattleManager pBattleMng, ResultMode eResult, bool bRematch)
	{
		gameObject.SetActive(true);
		m_eResultMode		= eResult;
		m_bRematchBattle	= bRematch;
		m_bEnd				= false;
		m_bRematch			= false;
		m_bRestart			= false;

		transform.FindChild("Window/ExitBtn").gameObject.SetActive(false);
		transform.FindChild("Window/RematchBtn").gameObject.SetActive(false);
		transform.FindChild("Window/RestartBtn").gameObject.SetActive(false);
	}

	/// <summary>
	/// The defender, whose name the screen shows.
	/// </summary>
	public void SetEnemyInfo(PlayerSaveData pData)
	{
		transform.FindChild("Window/EnemyName").GetComponent<UILabel>().text = pData.GetPlayerName();
	}

	public void SetEscape(bool bEscape)
	{
		m_bEscape = bEscape;
	}

	/// <summary>
	/// Takes the battle's earnings into the result data and shows them. A battle given up counts
	/// as lost.
	/// </summary>
	public void SetResultData(bool bEscape, ResultMode eResult)
	{
		GlobalVariable pGlobal = GlobalVariable.Instance;
		BattleGetMaterial pGet = pGlobal.GetBattleMaterial();

		m_bEscape		= m_bEscape || bEscape;
		m_eResultMode	= m_bEscape ? ResultMode.Lose : eResult;

		m_pResultData.m_iHeroLevel	= pGlobal.GetPlayerInfo().sLevel.GetValue();
		m_pResultData.m_iGold		= (int)pGet.GetGold();
		m_pResultData.m_iMana		= (int)pGet.GetMana();
		m_pResultData.m_iResource	= (int)pGet.GetResource();
		m_pResultData.m_iCrystal	= pGet.GetCrystal();
		m_pResultData.m_fRecoveryRatio = GameObject.Find("UI/Camera/Anchor/InformationContainer/Information").GetComponent<BattleInfomationMenuManager>().GetConpletePercent();

		// Against an NPC the player takes the stage's stock in the share conquered, as the battle
		// information shows it, into the base's own; against a player (and in a recovery, which
		// the server reflects) that share of what the battle information shows the base can lose.
		NpcMapData pNpc = pGlobal.GetBattleNpcMapData();
		BattlePlayType eType = pGlobal.GetBattlePlayType();
		float fRate = m_pResultData.m_fRecoveryRatio / 100.0f;
		if(eType == BattlePlayType.Singleplay && pNpc != null)
		{
			_SetShare(pNpc.GetGold(), pNpc.GetMana(), pNpc.GetResource(), fRate);
		}
		else if(eType == BattlePlayType.Multiplaye || eType == BattlePlayType.Recovery)
		{
			BattleGetMaterial pMax = pGlobal.GetBattleMaterialMax();
			_SetShare(pMax.GetGold(), pMax.GetMana(), pMax.GetResource(), fRate);
		}
		if((eType == BattlePlayType.Singleplay && pNpc != null) || eType == BattlePlayType.Multiplaye)
		{
			pGlobal.GetGoldValue().AddValue(m_pResultData.m_iGold);
			pGlobal.GetManaValue().AddValue(m_pResultData.m_iMana);
			pGlobal.GetResourceInfoValue().AddValue(m_pResultData.m_iResource);
		}
		// Against a player the hero points that the battle information offered for a win or a
		// loss move the player's own, the best kept as their maximum; the server moves the
		// defender's by the other side of them.
		if(eType == BattlePlayType.Multiplaye)
		{
			NumberInfo pHero = pGlobal.GetHeroValue();
			m_pResultData.m_iEXP = GameObject.Find("UI/Camera/Anchor/InformationContainer/Information").GetComponent<BattleInfomationMenuManager>().GetHeroPoint(m_eResultMode != ResultMode.Lose);
			pHero.SetMaxValue(Mathf.Max(pHero.GetMaxValue(), pHero.GetValue() + m_pResultData.m_iEXP));
			pHero.AddValue(m_pResultData.m_iEXP);
		}

		transform.FindChild("Window/ResultLabel").GetComponent<UILabel>().text = m_eResultMode.ToString();
		transform.FindChild("Window/Gold/Label").GetComponent<UILabel>().text = m_pResultData.m_iGold.ToString();
		transform.FindChild("Window/Mana/Label").GetComponent<UILabel>().text = m_pResultData.m_iMana.ToString();
		transform.FindChild("Window/Resource/Label").GetComponent<UILabel>().text = m_pResultData.m_iResource.ToString();
		transform.FindChild("Window/Crystal/Label").GetComponent<UILabel>().text = m_pResultData.m_iCrystal.ToString();
	}

	private void _SetShare(float fGold, float fMana, float fResource, float fRate)
	{
		m_pResultData.m_iGold		= (int)(fGold * fRate);
		m_pResultData.m_iMana		= (int)(fMana * fRate);
		m_pResultData.m_iResource	= (int)(fResource * fRate);
	}

	public BattleResultDataClass GetBattleResultData()
	{
		return m_pResultData;
	}

	/// <summary>
	/// Shows the buttons that leave the screen.
	/// </summary>
	public void SetExitBtn()
	{
		transform.FindChild("Window/ExitBtn").gameObject.SetActive(true);
		transform.FindChild("Window/RestartBtn").gameObject.SetActive(true);
		transform.FindChild("Window/RematchBtn").gameObject.SetActive(!m_bRematchBattle);
	}

	public void ExitBtn()
	{
		m_bEnd = true;
	}

	public void RematchBtn()
	{
		m_bRematch	= true;
		m_bEnd		= true;
	}

	public void RestartBtn()
	{
		m_bRestart	= true;
		m_bEnd		= true;
	}

	public bool IsEnd()
	{
		return m_bEnd;
	}

	public bool IsRematch()
	{
		return m_bRematch;
	}

	public bool IsRestart()
	{
		return m_bRestart;
	}
}
