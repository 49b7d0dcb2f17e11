using UnityEngine;

/// <summary>
/// Stamina shown as icons: the children "0", "1" and "2" of the size's group ("Small" or "Big"),
/// lit up to the number. MyParam follows the player's stamina; Fix shows the number given.
/// </summary>
public class StaminaDispManager : MonoBehaviour
{
	private const int	STAMINA_MAX = 3;

	private StaminaDispMode	m_eMode;
	private Transform		m_pGroup;

	public void Initialize( StaminaDispMode eMode, StaminaDispSize eSize, int iNum )
	{
		m_eMode = eMode;
		transform.FindChild( StaminaDispSize.Small.ToString() ).gameObject.SetActive( eSize == StaminaDispSize.Small );
		transform.FindChild( StaminaDispSize.Big.ToString() ).gameObject.SetActive( eSize == StaminaDispSize.Big );
		m_pGroup = transform.FindChild( eSize.ToString() );
		_Disp( eMode == StaminaDispMode.MyParam ? GlobalVariable.Instance.GetPlayerInfo().GetStaminaNum() : iNum );
	}

	void Update()
	{
		if( m_eMode == StaminaDispMode.MyParam && m_pGroup != null )
		{
			_Disp( GlobalVariable.Instance.GetPlayerInfo().GetStaminaNum() );
		}
	}

	private void _Disp( int iNum )
	{
		for( int i = 0; i < STAMINA_MAX; i++ )
		{
			m_pGroup.FindChild( i.ToString() ).gameObject.SetActive( i < iNum );
		}
	}
}
