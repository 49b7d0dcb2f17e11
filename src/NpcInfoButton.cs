using UnityEngine;
using System;

/// <summary>
/// A stage button on the single play map, made from one row of data/NpcDataList:
/// map ID, page (1 up), x, y, the Msg name of the stage name. Its release state comes from the
/// player's NPC table and shows in its icons; a released stage can be chosen (IsSelect).
/// </summary>
public class NpcInfoButton : MonoBehaviour {
	private int					m_iNpcIndex;		// NPCテーブルの番号
	private string				m_strID;			// マップID
	private string				m_strStageName;
	private int					m_iPageIndex;
	private Vector3				m_vPos;
	private NpcReleaseStatus	m_eStatus;

	/// <summary>False for a row that cannot be read; the caller then drops the button.</summary>
	public bool Initialize( int iIndex, string[] pRow ) {
		int iPage, iX, iY;
		Msg eName;
		if( pRow.Length < 5 ||
			!int.TryParse( pRow[ 1 ], out iPage ) || iPage < 1 ||
			!int.TryParse( pRow[ 2 ], out iX ) ||
			!int.TryParse( pRow[ 3 ], out iY ) ||
			!Enum.TryParse( pRow[ 4 ], out eName ) ) {
			return false;
		}
		m_iPageIndex = iPage;
		InitDummy( iIndex, pRow[ 0 ], eName, iX, iY, (NpcReleaseStatus)GlobalVariable.Instance.GetNpcTable( iIndex ) );
		return true;
	}

	/// <summary>A fixed (tutorial) stage; Msg.Max means the map ID is the key of its name.</summary>
	public void InitDummy( int iIndex, string strID, Msg eName, int iX, int iY, NpcReleaseStatus eStatus ) {
		m_iNpcIndex		= iIndex;
		m_strID			= strID;
		m_strStageName	= eName == Msg.Max ? MessageManager.Instance.GetText( strID ) : MessageManager.Instance.GetText( eName );
		m_vPos			= new Vector3( iX, iY, 0.0f );
		m_eStatus		= eStatus;
		transform.FindChild( "Label" ).GetComponent<UILabel>().text = m_strStageName;
		_SetStatusIcon();
	}

	/// <summary>制圧アイコンとNEWアイコン: the conquest icons of the battle and the event stages
	/// (SpeciaMapItem); a closed stage shows neither, a new one its NEW mark.</summary>
	private void _SetStatusIcon() {
		GameObject pResultObj = transform.FindChild( "ResultObj" ).gameObject;
		UISprite pIcon = pResultObj.GetComponent<UISprite>();
		pResultObj.SetActive( m_eStatus != NpcReleaseStatus.None );
		if( m_eStatus == NpcReleaseStatus.NewStage ) {
			pIcon.spriteName = "icon_0017";
		}
		else if( m_eStatus == NpcReleaseStatus.ReleaseStage ) {
			pIcon.spriteName = "icon_0018";
		}
		else if( m_eStatus == NpcReleaseStatus.ReleaseStage2 ) {
			pIcon.spriteName = "icon_0019";
		}
		else if( m_eStatus == NpcReleaseStatus.CompleteStage ) {
			pIcon.spriteName = "icon_0020";
		}
		transform.FindChild( "New" ).gameObject.SetActive( m_eStatus == NpcReleaseStatus.NewStage );
	}

	public void SetPosition() {
		transform.localPosition = m_vPos;
	}

	/// <summary>デバッグ: every stage becomes playable.</summary>
	public void DebugRelease() {
		if( m_eStatus == NpcReleaseStatus.None ) {
			m_eStatus = NpcReleaseStatus.NewStage;
			_SetStatusIcon();
		}
	}

	public bool IsSelect() {
		return m_eStatus != NpcReleaseStatus.None;
	}

	public int GetNpcIndex() {
		return m_iNpcIndex;
	}

	public string GetID() {
		return m_strID;
	}

	public string GetStageName() {
		return m_strStageName;
	}

	public int GetPageIndex() {
		return m_iPageIndex;
	}
}
