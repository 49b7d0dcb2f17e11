/// <summary>
/// ソーシャル(ゲームサービス)管理. No platform game service or push service is here: Initialize
/// completes without signing in, and the notification token and social ID stay empty.
/// </summary>
public class SocialManager : SingletonMonoBehaviourBase<SocialManager>
{
	private bool	m_bInitialize = false;					// 初期化済み
	private bool	m_bSignin = false;						// サインイン済み
	private string	m_strNotificationToken = string.Empty;	// プッシュトークン
	private string	m_strSocialID = string.Empty;			// ソーシャルID

	/// <summary>
	/// 初期化(サインイン). Nothing to sign in to, so it ends signed out.
	/// </summary>
	public void Initialize()
	{
		m_bSignin = false;
		m_bInitialize = true;
	}

	public bool IsInitialize()
	{
		return m_bInitialize;
	}

	public bool IsSignin()
	{
		return m_bSignin;
	}

	/// <summary>
	/// プッシュ通知登録. No push service gives a token.
	/// </summary>
	public void InitNotificationServices()
	{
		m_strNotificationToken = string.Empty;
	}

	public string GetNotificationToken()
	{
		return m_strNotificationToken;
	}

	public string GetSosialID()
	{
		return m_strSocialID;
	}

	/// <summary>
	/// アイコンバッジ消去. There is no app icon badge to clear.
	/// </summary>
	public void ResetBadge()
	{
	}

	/// <summary>
	/// 実績報告. It goes to the platform's game service when signed in, which never happens here.
	/// </summary>
	public void ReportProgress( Achieve eAchieveID )
	{
	}
}
