using UnityEngine;

/// <summary>
/// The dialog that offers to buy one, two or three stamina points. Any button closes it.
/// </summary>
public class StaminaDialogBoxManager : MonoBehaviour
{
	private StaminaDialogBtnType	m_eSelectBtn;
	private bool					m_bClose;

	public void Initialize()
	{
		gameObject.SetActive( true );
		m_eSelectBtn	= StaminaDialogBtnType.None;
		m_bClose		= false;
	}

	public bool IsClose()						{ return m_bClose; }
	public StaminaDialogBtnType GetSelectBtn()	{ return m_eSelectBtn; }

	public void OnCloseButtonClick()	{ _Select( StaminaDialogBtnType.CanselBtn ); }
	public void OnOneButtonClick()		{ _Select( StaminaDialogBtnType.One ); }
	public void OnTowButtonClick()		{ _Select( StaminaDialogBtnType.Tow ); }
	public void OnThreeButtonClick()	{ _Select( StaminaDialogBtnType.Three ); }

	private void _Select( StaminaDialogBtnType eBtn )
	{
		m_eSelectBtn	= eBtn;
		m_bClose		= true;
	}
}
