/*
 * Opens an external community page as soon as this menu entry is initialized. On Android it asks
 * the package manager for the launch intent of a specific app. If none comes back, or the lookup
 * throws, the page opens in the browser from m_sURL. Otherwise a VIEW intent with a custom-scheme
 * URI is started from the current activity.
 */
using UnityEngine;

public class OfficialCommunityMenuManager : OptionMenuBase {
	//=========================================================================
	//	定数定義
	//=========================================================================
	const string	m_sURL = "https://web.lobi.co/category/199876";

	//=========================================================================
	//	メソッド
	//=========================================================================

	/*
	 * Awake.
	 */
	void Awake() {
		MessageManager cMsgManager = MessageManager.Instance;
		m_sTitle = cMsgManager.GetText( Msg.OPT_OFFICIAL_COMMUNITY_TITLE );
	}

	/*
	 * 初期化.
	 */
	public override void _Init( MapEditorProc pMapEditor ) {
		// Lobiのアプリを開く
		OpenOfficialCommunity();
	}

	/*
	 * 項目名取得.
	 */
	public override string GetTitle() {
		return m_sTitle;
	}

	/*
	 * 公式コミュニティを開く.
	 */
	void OpenOfficialCommunity() {
		// Androidのみの処理
		using (var activityClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer"))
		using (var activity = activityClass.GetStatic<AndroidJavaObject>( "currentActivity" ))
		using (var packageManager = activity.Call<AndroidJavaObject>( "getPackageManager" ))
		{
			// An exception from the lookup is swallowed and leaves intent null, which leads to the
			// browser path.
			AndroidJavaObject intent = null;
			try
			{
				intent = packageManager.Call<AndroidJavaObject>( "getLaunchIntentForPackage", "com.kayac.nakamap" );
			}
			catch(System.Exception)
			{
			}

			if(intent == null)
			{
				Application.OpenURL( m_sURL );
			}
			else
			{
				// This intent only shows that the app is installed; it is released, and a new VIEW
				// intent is built.
				intent.Dispose();

				// Lobiを起動
				using (AndroidJavaObject jo = new AndroidJavaObject("android.content.Intent")) {
					using (var uri = new AndroidJavaClass("android.net.Uri")) {
						jo.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
						jo.Call<AndroidJavaObject>("setData", uri.CallStatic<AndroidJavaObject>("parse", "lobi://public_groups_tree?category=199876") );
						activity.Call("startActivity", jo);
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing; the page opens from _Init.
	/// </summary>
	public void InuOnButtonClick( GameObject obj ) {
	}
}
