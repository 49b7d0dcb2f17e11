/*
 * Downloads the player's saved field data and related server state in one request, polled each
 * frame. ServerPlayerDataDownload starts the status_resume connection through NetworkManager. Proc
 * is then called every frame until it returns true, and only after that may the getters be used.
 * Proc parses the downloaded JSON into a ResultPlayerDataDownload, whose fields carry the save
 * data, unread notice counts and friend rental counts. A parse failure is recorded as result NG
 * with code 0500.
 */
using System.Collections.Generic;
using WsWebService.Ws.VsFriend;

/// <summary>
/// IDに関連づいたフィールドサーバーデータをDLする.
/// </summary>
public class PlayerSaveDataDownloadProc
{
	/// <summary>
	/// 未読件数.
	/// </summary>
	public class ResumeNotice
	{
		public int battle;		//!< バトル(誰か喧嘩を売ってきた)
		public int present;		//!< プレゼント(贈り物が来た)
		public int capture;		//!< 占拠.自分の陣地をNPCに侵略された.
		public int friend;

		public ResumeNotice()
		{
		}
	}

	/// <summary>
	/// プレイヤーセーブデータリザルト
	/// </summary>
	public class ResultPlayerDataDownload : ResultBase
	{
		public PlayerSaveData			fielddata;	//!< フィールドデータ
		public ResumeNotice				notice;		//!< コンティニュー情報
		public List<ServerRentalCount>	rentalcount;	//!< フレンドのレンタル回数情報

        protected override void _LoadFromJsonString()
        {
            // LitJson's ToObject returns a new instance built from the inherited data text, so its
            // fields are copied onto this object one by one.
            ResultPlayerDataDownload data = JsonMapper.ToObject<ResultPlayerDataDownload>(this.data);

            this.result			= data.result;
            this.code			= data.code;
            this.fielddata		= data.fielddata;
            this.notice			= data.notice;
            this.rentalcount	= data.rentalcount;
        }
    }

	private ConnectionInfo					m_pConnectInfo;					//!< コンタクト情報
	private ResultPlayerDataDownload		m_pResult;						//!< リザルト

	public PlayerSaveDataDownloadProc()
	{
	}

	/// <summary>
	/// セーブデータのダウンロードリクエスト
	/// </summary>
	public void ServerPlayerDataDownload()
	{
		GlobalVariable GlobVal = GlobalVariable.Instance;
		// Proc, IsError and every getter dereference m_pConnectInfo or m_pResult, so this method
		// must run first.
		m_pConnectInfo = NetworkManager.Instance.Connect("status_resume", GlobVal.GetPlayerUID(), GlobVal.GetServerSID(), null, false);
	}
	
	/// <summary>
	/// 毎フレーム呼び出しによる処理.
	/// </summary>
	/// <returns>終了したならtrue.</returns>
	public bool Proc()
	{
		//	通信中チェック
		if( !m_pConnectInfo.IsEnd() )	return false;
		
		DebugLog.Log(m_pConnectInfo.GetDownloadText());
		
		// Creating m_pResult here is what makes IsEnd report true, whatever the outcome of
		// parsing.
		m_pResult = new ResultPlayerDataDownload();
		
		try
		{
			m_pResult.LoadFromJsonString(m_pConnectInfo.GetDownloadText());
		}
		catch
		{
			// A JSON parse failure is recorded as result NG with code 0500, so callers see it
			// through GetErrorCode as a code other than 0000.
			m_pResult.result = "NG";		
			m_pResult.code = "0500";		
			return true;
		}
		
		if( m_pConnectInfo.IsError() || m_pResult.code != "0000" )
		{
			// Connection errors and server codes other than 0000 also end the polling. Callers
			// tell these apart with IsError and GetErrorCode.
			return true;
		}

		return true;
	}
	
	/// <summary>
	/// 終了チェック
	/// </summary>
	/// <returns>終了したならtrue.</returns>
	public bool	IsEnd()
	{
		return !( m_pResult == null );
	}
	
	/// <summary>
	/// エラーチェック
	/// </summary>
	/// <returns>エラーならtrue.</returns>
	public bool	IsError()
	{
		// Reflects only the connection's error state. A server-side failure shows up instead as a
		// code other than 0000 from GetErrorCode.
		return m_pConnectInfo.IsError();
	}
	
	/// <summary>
	/// エラーコードの取得.
	/// </summary>
	/// <returns>エラーコード.</returns>
	public string	GetErrorCode()
	{
		return m_pResult.code;
	}
	
	/// <summary>
	/// プレイヤーのセーブデータを取得.
	/// </summary>
	/// <returns>セーブデータ.</returns>
	public PlayerSaveData	GetPlayerSaveData()
	{
		return m_pResult.fielddata;
	}
	
	/// <summary>
	/// コンティニュー情報を取得.
	/// </summary>
	/// <returns>コンティニュー情報.</returns>
	public ResumeNotice	GetResumeNoticeData()
	{
		return m_pResult.notice;
	}
	
	/// <summary>
	/// フレンドのレンタル回数を取得.
	/// </summary>
	/// <returns>フレンドのレンタル回数.</returns>
	public List<ServerRentalCount> GetServerRentalCount()
	{
		return m_pResult.rentalcount;
	}
}
