using UnityEngine;

/// <summary>
/// The message dialog: a title, a message and the buttons of its BtnType (the child named after
/// the type). Ok, Crystal, English and Thai close the dialog as well; Shop and Facebook do not.
/// </summary>
public class DialogBoxManager : MonoBehaviour
{
	private UILabel		m_pTitleLabel;
	private UILabel		m_pMessageLabel;
	private UILabel		m_pNumLabel;

	private bool		m_bOk;
	private bool		m_bClose;
	private bool		m_bCrystal;
	private bool		m_bShop;
	private bool		m_bEnglish;
	private bool		m_bThai;
	private bool		m_bFacebook;

	private int			m_iResourceBuyValue;	// 石で補充する数
	private bool		m_bResourceBuy;
	private bool		m_bRemovalObj;
	private string		m_strErrorCode = string.Empty;

	void Awake()
	{
		m_pTitleLabel	= transform.FindChild( "Title" ).GetComponent<UILabel>();
		m_pMessageLabel	= transform.FindChild( "Message" ).GetComponent<UILabel>();
		m_pNumLabel		= transform.FindChild( "Num" ).GetComponent<UILabel>();
	}

	/// <summary>
	/// Shows the dialog. iNum is the cost shown beside the item icon of eItemType (none at 0);
	/// sWarningText, if any, is added in red. bDirectFont: the text is shown as given, in the
	/// device font (fonts are not drawn here).
	/// </summary>
	public void Initialize( BtnType eBtnType, string strTitle, string strMessage, bool bDirectFont = false, int iNum = 0, BtnItemType eItemType = BtnItemType.Crystal, string sWarningText = "" )
	{
		gameObject.SetActive( true );
		AllFlagOff();
		m_bResourceBuy		= false;
		m_bRemovalObj		= false;
		m_iResourceBuyValue	= 0;

		m_pTitleLabel.text		= strTitle;
		m_pMessageLabel.text	= strMessage;
		if( !string.IsNullOrEmpty( sWarningText ) )
		{
			AddRedMessage( sWarningText );
		}

		m_pNumLabel.gameObject.SetActive( iNum > 0 );
		m_pNumLabel.text = iNum.ToString();
		for( BtnItemType e = BtnItemType.Gold; e <= BtnItemType.Crystal; e++ )
		{
			m_pNumLabel.transform.FindChild( e.ToString() ).gameObject.SetActive( e == eItemType );
		}

		for( BtnType e = BtnType.OkBtn; e <= BtnType.Langage; e++ )
		{
			transform.FindChild( e.ToString() ).gameObject.SetActive( e == eBtnType );
		}
		SetActivePointer( false );
	}

	/// <summary>
	/// An error dialog: the code, with the text when there is one, and an Ok and a Facebook button.
	/// </summary>
	public void InitErrorDialog( string strCode, string strText )
	{
		Initialize( BtnType.ErrorBtn, "Error", string.IsNullOrEmpty( strText ) ? "Error code: " + strCode : strText + "\n(" + strCode + ")" );
		m_strErrorCode = strCode;
	}

	public void InitFriendRequestDialog( string strPid, string strUserName, Msg eType )
	{
		MessageManager pMsg = MessageManager.Instance;
		Initialize( BtnType.SelectBtn, pMsg.GetText( Msg.DLG_ADD_FRIEND_TITLE ), pMsg.GetText( eType, strUserName ) );
	}

	public void UpdateMessage( string strMessage )
	{
		m_pMessageLabel.text = strMessage;
	}

	/// <summary>
	/// Adds a line in red under the message.
	/// </summary>
	public void AddRedMessage( string strMessage )
	{
		m_pMessageLabel.text += "\n[ff0000]" + strMessage + "[-]";
	}

	/// <summary>
	/// The draw order: the dialog's panel depth.
	/// </summary>
	public void SetPriority( int iPriority )
	{
		GetComponent<UIPanel>().depth = iPriority;
	}

	/// <summary>
	/// Shows or hides the pointer that leads to the button.
	/// </summary>
	public void SetActivePointer( bool bActive )
	{
		transform.FindChild( "Pointer" ).gameObject.SetActive( bActive );
	}

	/// <summary>
	/// Marks the dialog as buying iValue of a resource with crystals; bRemovalObj when it is for
	/// removing an obstacle.
	/// </summary>
	public void SetResorceBuy( int iValue, bool bResourceBuy, bool bRemovalObj = false )
	{
		m_iResourceBuyValue	= iValue;
		m_bResourceBuy		= bResourceBuy;
		m_bRemovalObj		= bRemovalObj;
	}

	public int GetResourceBuyValue()	{ return m_iResourceBuyValue; }
	public bool IsResourceBuy()			{ return m_bResourceBuy; }
	public bool IsRemovalObj()			{ return m_bRemovalObj; }
	public string GetErrorCode()		{ return m_strErrorCode; }

	public bool IsOk()			{ return m_bOk; }
	public bool IsClose()		{ return m_bClose; }
	public bool IsCrystal()		{ return m_bCrystal; }
	public bool IsShop()		{ return m_bShop; }
	public bool IsEnglish()		{ return m_bEnglish; }
	public bool IsThai()		{ return m_bThai; }
	public bool IsFacebook()	{ return m_bFacebook; }

	/// <summary>
	/// Clears what the buttons have set.
	/// </summary>
	public void AllFlagOff()
	{
		m_bOk		= false;
		m_bClose	= false;
		m_bCrystal	= false;
		m_bShop		= false;
		m_bEnglish	= false;
		m_bThai		= false;
		m_bFacebook	= false;
	}

	//=========================================================================
	//	ボタン
	//=========================================================================
	public void OnOkButtonClick()
	{
		m_bOk		= true;
		m_bClose	= true;
	}

	public void OnCloseButtonClick()
	{
		m_bClose = true;
	}

	public void OnCrystalButtonClick()
	{
		m_bCrystal	= true;
		m_bClose	= true;
	}

	public void OnShopButtonClick()
	{
		m_bShop = true;
	}

	public void OnEnglishButtonClick()
	{
		m_bEnglish	= true;
		m_bClose	= true;
	}

	public void OnThaiButtonClick()
	{
		m_bThai		= true;
		m_bClose	= true;
	}

	public void OnFacebookButtonClick()
	{
		m_bFacebook = true;
	}
}
