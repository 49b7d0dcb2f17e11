/*
 * Keeps a single persistent NoahManager in the scene and exposes its query and request methods as
 * fixed answers. The connection, offer and banner calls do nothing, the queries return constant
 * values, and GetGUID passes through to GlobalVariable's player GUID.
 */
using UnityEngine;

public class NoahManager : MonoBehaviour
{
	public static bool noahInitialize = false;
	public static readonly bool noahDebug = false;
	
	private bool m_bConnect;
	private int	m_iConnectCount;
	private bool m_bRequestEnd;
	private bool m_bBannnerFailure;
	
	protected static NoahManager instance;

	private static readonly bool noahUse = true;
	
	public static readonly string app_name = "HeroesFortress";
	public static readonly string consumer_key = "APP_PLACEHOLDER";	// 【CPUM対応版】テストアプリ用*コンシューマーキー
	public static readonly string secret_key = "KEY_PLACEHOLDER";		// 【CPUM対応版】テストアプリ用*シークレットキー
	public static readonly string action_id = "OFF_PLACEHOLDER";		// 【CPUM対応版】テストアプリ用*アクションID
	
	public static readonly int	CONNECT_MAX	= 5;
	
	//----------------------------------------
	#region [ Noah ]
	//----------------------------------------
	public static NoahManager Instance
	{
		get{
			if(instance == null){
				instance = (NoahManager)FindObjectOfType(typeof(NoahManager));
				if(instance == null){
					Debug.LogError("NoahManager Instance Error");
				}
			}
			return instance;
		}
	}
	
	
	private void Awake()
	{
		GameObject[] obj = GameObject.FindGameObjectsWithTag( "NoahManager" );
		// As in NetworkManager, a second tagged object destroys itself. The return stops it from
		// also being marked to persist.
		if( obj != null ) {
			if ( 1 < obj.Length )
			{
				Destroy( this.gameObject );
				return;
			}
			else
			{
				DontDestroyOnLoad( gameObject );
			}
		}
	}

	public void OnApplicationPause(bool flag) {}
	public void Initialize(bool bUse) {}
	public void SetConnect(bool flag) {m_bConnect = flag;}
	/// <summary>
	/// Always reports no connection, whatever SetConnect stored.
	/// </summary>
	public bool IsConnect() {return false;}
	public bool ExistsOffer() {return false;}
	public string GetNoahID() {return string.Empty;}
	public string GetGUID() {return GlobalVariable.Instance.GetPlayerGUID();}
	public void SetGUID() {}
	public int GetRewardNum() {return 0;}
	public Vector2 GetBannerSize() {return new Vector2(1.0f, 1.0f);}
	/// <summary>
	/// Always reports the request as finished, so callers waiting on it never block.
	/// </summary>
	public bool IsRequestEnd() {return true;}
	public void ConnectRequest() {}
	public void BannerFailure() {}
	public void ReBannerRequest() {}
	public void ShowBannerRequest() {}
	public void CloseBannerRequest() {}
	public void ShowBannerView() {}
	public void Offer() {}
	public void BannerWall() {}
	#endregion
}
