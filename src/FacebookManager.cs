/*
 * Wraps the Facebook SDK for login, logout, fetching the player's friends, and logging app events
 * and purchases. Initialize calls FB.Init, and Login, Logout and RequestDownloadFriendData do
 * nothing until CB_InitComplete sets m_bInitialize. Requests finish in SDK callbacks, so callers
 * poll IsFinishLogin and IsFinishDownloadFriendData. Each flag is cleared when a request starts
 * and set again by its callback, whatever the outcome. A successful friend request fills two
 * parallel lists, where index i of the id list and of the name list refer to the same friend.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;

/// <summary>
/// FacebookManager
/// </summary>
public class FacebookManager : MonoBehaviour
{
    /// <summary>
    /// Set to true only by CB_InitComplete; it gates the request methods.
    /// </summary>
    private bool m_bInitialize;
    private bool m_bFinishLogin;
    private bool m_bFinishDownloadFriendData;
    private Dictionary<string, string> m_Profile;
    /// <summary>
    /// Filled from the friend response and cleared by InitDownloadFriendData, so null means no
    /// successful download since the last request.
    /// </summary>
    private List<object> m_Friends;
    private List<string> m_FriendUserIdList;
    private List<string> m_FriendNameList;
    /// <summary>
    /// Instance
    /// </summary>
	protected static FacebookManager instance;
    /// <summary>
    /// FacebookManager
    /// </summary>
	public FacebookManager()
    {
	}
    /// <summary>
    /// Instance
    /// </summary>
    public static  FacebookManager Instance
    {
        get{
            if(instance == null)
            {
                instance  = (FacebookManager)FindObjectOfType(typeof (FacebookManager));
                if ( instance == null) {
                    Debug.LogError("FacebookManager Instance Error");
                }
            }
            return instance;
        }
    }

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // A duplicate tagged FacebookManager is destroyed; the first one survives scene loads.
        GameObject[]		objs = GameObject.FindGameObjectsWithTag( "FacebookManager" );
        if(objs != null){
            if ( objs.Length > 1 ){
                Destroy ( gameObject );
            }
            else {
                DontDestroyOnLoad ( gameObject );
            }
        }
        
        m_bInitialize           = false;
        m_bFinishLogin          = false;
        // Starts true so that a caller polling before any request is not left waiting.
        m_bFinishDownloadFriendData = true;
        m_Profile               = null;
        m_Friends               = null;
        m_FriendUserIdList      = null;
        m_FriendNameList        = null;
    }

    /// <summary>
    /// true = os has been initialized
    /// </summary>
    /// <returns>true = os has been initialized</returns>
    public bool IsInitialized()
    {
        return m_bInitialize;
    }
	/// <summary>
    /// FacebookManager Initialize processing.
	/// </summary>
	public void Initialize ()
	{
        Debug.Log("FacebookManager Initialize");
        // CB_InitComplete is the only place that marks the manager ready; CB_HideUnity just logs
        // visibility changes.
        FB.Init(CB_InitComplete, CB_HideUnity, null);
	}

    /// <summary>
    /// Facebook login
    /// </summary>
	public void Login()
    {
        if(m_bInitialize == false){
            return;
        }
        // When the user is already logged in, the login counts as finished at once; otherwise the
        // flag stays false until CB_Login runs.
        m_bFinishLogin = true;
        
        if (!FB.IsLoggedIn)
        {
            Debug.Log("FacebookManager Login");
            m_bFinishLogin = false;
            FB.Login("email", CB_Login);
        }
        // Runs before the login callback, so it logs the state as it was before this login.
        DebugShowParams();
    }
    /// <summary>
    /// Facebook logout
    /// </summary>
    public void Logout()
    {
        if(m_bInitialize == false){
            return;
        }
        // m_bFinishLogin is not changed here; IsLogin reflects the SDK's own state.
        FB.Logout();
    }
    /// <summary>
    /// Initialize FindFriend's acquisition processing
    /// </summary>
    public void InitDownloadFriendData()
    {
        // Marks a download as pending and drops earlier results, so ExistsFriendData and the
        // getters return false or null until a new success.
        m_bFinishDownloadFriendData = false;

        m_Profile               = null;
        m_Friends               = null;
        m_FriendUserIdList      = null;
        m_FriendNameList        = null;
    }
    /// <summary>
    /// Acquisition request of friend information
    /// </summary>
	public void RequestDownloadFriendData()
    {
		if(m_bInitialize == false){
			return;
		}
		InitDownloadFriendData();
        Debug.Log("FacebookManager RequestDownloadFriendData");
        // Asks the Graph API in one call for the user's id and first name, plus up to 100 friends
        // with their first name and id.
        FB.API("/me?fields=id,first_name,friends.limit(100).fields(first_name,id)", HttpMethod.GET, CB_RequestDownloadFriendData, null);
    }

    /// <summary>
    /// end of login processing
    /// </summary>
    /// <returns></returns>
    public bool IsFinishLogin()
    {
        return m_bFinishLogin;
    }
    /// <summary>
    /// Retrieval of friend information is finished
    /// </summary>
    /// <returns></returns>
    public bool IsFinishDownloadFriendData()
    {
        return m_bFinishDownloadFriendData;
    }
    /// <summary>
    /// login state
    /// </summary>
    /// <returns></returns>
    public bool IsLogin()
    {
        return FB.IsLoggedIn;
    }
    /// <summary>
    /// Acquire friend information
    /// </summary>
    /// <returns></returns>
    public bool ExistsFriendData()
    {
        // True only after a successful friend callback; a response without a friends field still
        // counts and gives an empty list.
        return (m_Friends == null) == false;
    }
    /// <summary>
    /// Get own userId
    /// </summary>
    /// <returns></returns>
    public string GetMyUserId()
    {
        return FB.UserId;
    }
    /// <summary>
    /// Get friend list
    /// </summary>
    /// <returns></returns>
    public string[] GetFriendUserIds()
    {
        if(m_FriendUserIdList == null){
            return null;
        }
        // ToArray returns a new array, so callers cannot alter the stored list; null means there
        // is no friend data.
        return m_FriendUserIdList.ToArray();
    }
    public string[] GetFriendNames()
    {
        if(m_FriendNameList == null){
            return null;
        }
        return m_FriendNameList.ToArray();
    }
	
    /// <summary>
    /// Completion of initialization
    /// </summary>
    private void CB_InitComplete()
    {
        Debug.Log("FacebookManager CB_InitComplete");
        m_bInitialize = true;

        DebugShowParams();
    }
    /// <summary>
    /// Callback when Unity's window or FacebookWindow becomes active
    /// </summary>
    /// <param name="isGameShown"></param>
    private void CB_HideUnity(bool isGameShown)
    {
        Debug.Log("FacebookManager CB_HideUnity : " + isGameShown);
    }
    /// <summary>
    /// Login callback
    /// </summary>
    /// <param name="result"></param>
    private void CB_Login(FBResult result)
    {
        // Set before branching, so a failed or cancelled login also ends the polling.
        m_bFinishLogin = true;
        
        if (result.Error != null) {
            Debug.Log("FacebookManager CB_Login ERROR : " + result.Error);
        } else if (FB.IsLoggedIn) {
            Debug.Log("FacebookManager CB_Login Success");
            // On success, the social user id is stored in the system data and saved at once.
            GlobalVariable.Instance.GetSystemData().accountID = GetMyUserId();
            FacilityDataManager.Instance.SaveSystemData();
			DebugLog.Log( "SocialID[" + GetMyUserId() + "]");
        } else {
            Debug.Log("FacebookManager CB_Login Cancel");
        }

        DebugShowParams();
    }
    /// <summary>
    /// Callback of friend list acquisition
    /// </summary>
    /// <param name="result"></param>
    private void CB_RequestDownloadFriendData(FBResult result)
    {
        // Set first, so an error response also ends polling; the cached data then stays null
        // because the request cleared it.
        m_bFinishDownloadFriendData = true;

        if (result.Error != null)
        {
            Debug.Log("FacebookManager CB_RequestDownloadFriendData error : " + result.Error);
        }
        else
        {
            int ii;
            Debug.Log("FacebookManager CB_RequestDownloadFriendData success");
            Debug.Log("[Text]");
            Debug.Log(result.Text);
            m_Profile       = DeserializeJSONProfile(result.Text);
            m_Friends       = DeserializeJSONFriends(result.Text);
            m_FriendNameList      = new List<string>();
            m_FriendUserIdList    = new List<string>();

            Debug.Log("-----");
            // Copies each entry into the two lists in the same order, keeping them index-aligned;
            // an entry lacking id or first_name makes the dictionary indexer throw.
            for(ii = 0; ii < m_Friends.Count; ii++)
            {
                Dictionary<string, string> friend = GetFriend(m_Friends, ii);
                Debug.Log(friend["id"] + ":" + friend["first_name"]);
                m_FriendUserIdList.Add(friend["id"]);
                m_FriendNameList.Add(friend[ "first_name" ] );
            }
            Debug.Log("-----");
        }
    }

    /// <summary>
    /// json analysis
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    private static Dictionary<string, string> DeserializeJSONProfile(string response) {
        // Expects the response to be a JSON object; only first_name is copied into the profile.
        var responseObject  = Facebook.MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
        object nameH;
        var    profile      = new Dictionary<string, string>();
        if (responseObject.TryGetValue ("first_name", out nameH)) {
            profile ["first_name"] = (string) nameH;
        }

        return profile;
    }
    /// <summary>
    /// friend list analysis
    /// </summary>
    /// <param name="response"></param>
    /// <returns></returns>
    private static List<object> DeserializeJSONFriends(string response) {
        var responseObject  = Facebook.MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
        object friendsH;
        List<object> friends = new List<object>();
        if (responseObject.TryGetValue ("friends", out friendsH)) {
            // Friends sit under friends.data, e.g.
            // {"friends":{"data":[{"id":"1","first_name":"A"}]}} yields a list of one dictionary;
            // without a friends field the empty list is returned.
            friends = (List<object>) (((Dictionary<string, object>)friendsH) ["data"]);
        }

        return friends;
    }
    /// <summary>
    /// Retrieve friend information
    /// </summary>
    /// <param name="friends"></param>
    /// <param name="index"></param>
    /// <returns></returns>
    private static Dictionary<string, string> GetFriend(List<object> friends, int index)
    {
        // Each friend element is a dictionary whose id and first_name values are cast to strings.
        var friend      = (Dictionary<string, object>)friends[index];
        var responseObject  = new Dictionary<string, string>();

        responseObject["id"]         = (string)friend["id"];
        responseObject["first_name"] = (string)friend["first_name"];

        return responseObject;
    }
    /// <summary>
    /// Debug
    /// </summary>
    private void DebugShowParams()
    {
        Debug.Log("FacebookManager IsLoggedIn  : " + FB.IsLoggedIn);
        Debug.Log("FacebookManager UserId      : " + FB.UserId);
        // Logs only whether an access token exists, never its value.
        Debug.Log("FacebookManager AccessToken : " + (string.IsNullOrEmpty(FB.AccessToken) ? "(none)" : "(set)"));
    }

    public void LogEvent(string eventName)
    {
        // Logs a named app event with no value or parameters.
        FB.AppEvents.LogEvent(eventName, null, null);
    }
    /// <summary>
    /// Send purchase log to Facebook
    /// </summary>
    /// <param name="logPurchase"></param>
    /// <param name="currency"></param>
    public void LogPurchase(float logPurchase, string currency = "USD")
    {
        // Currency defaults to USD when none is given.
        FB.AppEvents.LogPurchase(logPurchase, currency, null);
    }
}
