using UnityEngine;

/// <summary>
/// The age check asked before a purchase: Ok, Cansel, Years16 or Years19. Any button closes it.
/// </summary>
public class MinorDialogBoxManager : MonoBehaviour
{
	private MinorDialogBtnType	m_eSelectBtn;
	private bool				m_bClose;

	public void Initialize()
	{
		gameObject.SetActive( true );
		m_eSelectBtn	= MinorDialogBtnType.None;
		m_bClose		= false;
	}

	public bool IsClose()						{ return m_bClose; }
	public MinorDialogBtnType GetSelectBtn()	{ return m_eSelectBtn; }

	public void OnOkButtonClick()		{ _Select( MinorDialogBtnType.OkBtn ); }
	public void OnCanselButtonClick()	{ _Select( MinorDialogBtnType.CanselBtn ); }
	public void OnYears16ButtonClick()	{ _Select( MinorDialogBtnType.Years16 ); }
	public void OnYears19ButtonClick()	{ _Select( MinorDialogBtnType.Years19 ); }

	private void _Select( MinorDialogBtnType eBtn )
	{
		m_eSelectBtn	= eBtn;
		m_bClose		= true;
	}
}
