/*
 * Shows one event in a special sortie list. Initialize stores the event record and sets its name.
 * For event kinds 1 to 3 it also picks the window, icon and type label. Update then rewrites the
 * time label every frame with the time left until the event's end date, doing nothing until
 * Initialize has supplied a record. The getters pass fields of the stored record through to
 * callers.
 */
using UnityEngine;
using System;

//==========================================================
// 特別出陣情報テキストリストアイテム
//==========================================================
public class SpecialMapListItem : MonoBehaviour
{
	private EventListData	m_pEventItem;		// イベント情報
	private UILabel			m_pTimeLabel;		// 終了時刻

	//----------------------------
	// 起動
	public void Awake()
	{
		// Starting as null lets Update skip its work until Initialize runs.
		m_pEventItem = null;
		m_pTimeLabel = transform.FindChild( "Time" ).GetComponent< UILabel >();
	}

	//----------------------------
	// 初期化
	public void Initialize( EventListData pData )
	{
		UILabel			pLabel;
		GlobalVariable	gv = GlobalVariable.Instance;
		MessageManager	mm = MessageManager.Instance;

		m_pEventItem = pData;

		// イベント名
		pLabel = transform.FindChild( "Name" ).GetComponent< UILabel >();
		pLabel.text = m_pEventItem.GetEventName();
		
		// イベントの種類に応じた表示
		if( m_pEventItem.eventkind == 1 )
		{
			transform.FindChild( "Window" ).GetComponent< UISprite >().spriteName = "btn_0245";
			transform.FindChild( "Window/Sprite" ).GetComponent< UISprite >().spriteName = "btn_0246";

			transform.FindChild( "Icon" ).GetComponent< UISprite >().spriteName = "icon_0228";

			transform.FindChild( "EventType" ).GetComponent< UILabel >().text = mm.GetText( Msg.SMP_SPECIAL_EVENT_LABEL );
		}
		else if( m_pEventItem.eventkind == 2 )
		{
			transform.FindChild( "Window" ).GetComponent< UISprite >().spriteName = "btn_0243";
			transform.FindChild( "Window/Sprite" ).GetComponent< UISprite >().spriteName = "btn_0244";

			transform.FindChild( "Icon" ).GetComponent< UISprite >().spriteName = "icon_0227";

			transform.FindChild( "EventType" ).GetComponent< UILabel >().text = mm.GetText( Msg.SMP_DAILY_EVENT_LABEL );
		}
		else if( m_pEventItem.eventkind == 3 )
		{
			transform.FindChild( "Window" ).GetComponent< UISprite >().spriteName = "btn_0241";
			transform.FindChild( "Window/Sprite" ).GetComponent< UISprite >().spriteName = "btn_0242";

			transform.FindChild( "Icon" ).GetComponent< UISprite >().spriteName = "icon_0226";

			transform.FindChild( "EventType" ).GetComponent< UILabel >().text = mm.GetText( Msg.SMP_GUERRILLA_EVENT_LABEL );
		}
	}

	//----------------------------
	// IDを取得
	public int GetEventID()
	{
		// The getters read m_pEventItem directly, so calling them before Initialize throws.
		return m_pEventItem.eventid;
	}

	//----------------------------
	// 種類を取得
	public int GetEventKind()
	{
		return m_pEventItem.eventkind;
	}

	//----------------------------
	// 特別出陣用テキスト表記を取得
	public string GetEventDesc()
	{
		return m_pEventItem.eventdescription;
	}

	//----------------------------
	// テクスチャバージョンを取得
	public int GetTextureVer()
	{
		return m_pEventItem.bannerversion;
	}

	//----------------------------
	// 毎フレーム更新
	void Update()
	{
		long			lTimeBinary;
		TimeSpan		pLastTime;					// 期間

		if( m_pEventItem == null )
		{
			return ;
		}

		GlobalVariable	gv = GlobalVariable.Instance;
		MessageManager	mm = MessageManager.Instance;

		//------ 表示時間更新
		long.TryParse( m_pEventItem.eventenddate, out lTimeBinary );
		// The remaining time is end date minus the game's current time, recomputed each frame so
		// the label counts down. After the end passes, the negative span goes to GetTimeStr
		// unchanged.
		pLastTime = DateTime.FromBinary( lTimeBinary ).Subtract( gv.GetNowTime() );
		m_pTimeLabel.text = mm.GetText( Msg.DLG_PRESENT_DATE_LABEL,
										gv.GetTimeStr( pLastTime, false, false, false, false, false ) );
	}
}
