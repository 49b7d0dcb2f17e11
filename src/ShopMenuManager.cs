using UnityEngine;

/// <summary>
/// ショップメニュー: the top menu lists the shop categories; picking one (or Close) ends the menu
/// and GetMenuItem tells which. Reset with a category other than the top menu picks it at once.
/// </summary>
public class ShopMenuManager : MonoBehaviour {
	private GameObject[]	m_pButton;		// ShopMenuItem順、Closeは閉じるボタン
	private ShopMenuItem	m_eMenuItem;
	private bool			m_bEnd;

	void Awake() {
		m_pButton = new GameObject[ (int)ShopMenuItem.Max ];
		for( int i = 0; i < (int)ShopMenuItem.Close; i++ ) {
			m_pButton[ i ] = transform.FindChild( "Button/" + ( (ShopMenuItem)i ).ToString() ).gameObject;
		}
		m_pButton[ (int)ShopMenuItem.Close ] = transform.FindChild( "Window/CloseBtn" ).gameObject;
	}

	public void Reset( ShopMenuDisp eDisp ) {
		m_bEnd		= false;
		m_eMenuItem	= ShopMenuItem.Close;
		gameObject.SetActive( true );
		if( eDisp == ShopMenuDisp.ShopFactory ) {
			_Select( ShopMenuItem.Factory );
		}
		else if( eDisp == ShopMenuDisp.ShopTreasure ) {
			_Select( ShopMenuItem.Treasure );
		}
		else if( eDisp == ShopMenuDisp.ShopShield ) {
			_Select( ShopMenuItem.Shield );
		}
	}

	public bool IsEnd() {
		return m_bEnd;
	}

	public ShopMenuItem GetMenuItem() {
		return m_eMenuItem;
	}

	private void _Select( ShopMenuItem eItem ) {
		m_eMenuItem	= eItem;
		m_bEnd		= true;
	}

	public void InuOnButtonClick( GameObject obj ) {
		if( m_bEnd ) {
			return;
		}
		for( int i = 0; i <= (int)ShopMenuItem.Close; i++ ) {
			if( obj == m_pButton[ i ] ) {
				_Select( (ShopMenuItem)i );
				SoundManager.Instance.PlaySE( i == (int)ShopMenuItem.Close ? SE_LIST.SYS_CANCEL : SE_LIST.SYS_ENTER, false );
				return;
			}
		}
	}

	public void OnCloseButtonClick() {
		InuOnButtonClick( m_pButton[ (int)ShopMenuItem.Close ] );
	}
}
