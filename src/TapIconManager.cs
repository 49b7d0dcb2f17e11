using UnityEngine;

/// <summary>
/// The "tap here" icon of the battle, with its label.
/// </summary>
public class TapIconManager : MonoBehaviour
{
	private UILabel	m_pLabel;
	private bool	m_bDisp;

	void Awake()
	{
		m_pLabel = transform.FindChild( "Label" ).GetComponent<UILabel>();
	}

	public void Initialize( Vector3 vPos )
	{
		transform.localPosition = vPos;
	}

	public void Disp( bool bDisp )
	{
		m_bDisp = bDisp;
		gameObject.SetActive( bDisp );
	}

	public bool IsDisp()
	{
		return m_bDisp;
	}

	public void SetText( string strText )
	{
		m_pLabel.text = strText;
	}
}
