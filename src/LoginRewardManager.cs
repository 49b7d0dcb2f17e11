/*
 * Shows the daily login reward window each time its object is enabled. OnEnable re-caches the
 * seven day buttons and starts a check that fetches the current time from an internet time service
 * and compares it with the saved last collection time. Once a full reward cycle has passed, the
 * check moves to the next day slot and lays out the week. Clicking the open slot sends the gift to
 * the server; on success the new week, day and time are saved and synced, and the close button
 * becomes usable. IsDone tells the caller the window has finished, by failure or by closing.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using LitJson;
public class LoginRewardManager : MonoBehaviour
{
    private LoginRewardButton[] rewardButtonArray;
    private UIButton            closeButton;
    private Transform           tr;
    /// <summary>
    /// Week index of the row currently offered; the check sets it and reward clicks use it.
    /// </summary>
    private int                 currentWeekIndex;
    /// <summary>
    /// Internet time of this check; it is DateTime.MinValue until parsing succeeds.
    /// </summary>
    private DateTime            currentDateTime;
    private UISprite            sprite_window;

    [HideInInspector] public bool   HasCheckedLoginRewardYet;   //check if we have checked LoginRewarInfo
    [HideInInspector] public bool   IsDone;
    
    // Use this for initialization
    void Initialize ()
    {
        tr  = GetComponent<Transform>();
        
        // Exactly seven slots, one for each day index 0 to 6, found by child name.
        rewardButtonArray = new LoginRewardButton[7];
        rewardButtonArray[0] = tr.FindChild("button_reward0").gameObject.GetComponent<LoginRewardButton>();
        rewardButtonArray[0].Initialize();
        
        rewardButtonArray[1] = tr.FindChild("button_reward1").gameObject.GetComponent<LoginRewardButton>();
        rewardButtonArray[1].Initialize();
        
        rewardButtonArray[2] = tr.FindChild("button_reward2").gameObject.GetComponent<LoginRewardButton>();
        rewardButtonArray[2].Initialize();
        
        rewardButtonArray[3] = tr.FindChild("button_reward3").gameObject.GetComponent<LoginRewardButton>();
        rewardButtonArray[3].Initialize();
        
        rewardButtonArray[4] = tr.FindChild("button_reward4").gameObject.GetComponent<LoginRewardButton>();
        rewardButtonArray[4].Initialize();
        
        rewardButtonArray[5] = tr.FindChild("button_reward5").gameObject.GetComponent<LoginRewardButton>();
        rewardButtonArray[5].Initialize();
        
        rewardButtonArray[6] = tr.FindChild("button_reward6").gameObject.GetComponent<LoginRewardButton>();
        rewardButtonArray[6].Initialize();
        
        closeButton = tr.FindChild("sprite_window").FindChild("button_close").gameObject.GetComponent<UIButton>();
        // Closing stays disabled until a reward has been sent, and the window sprite stays hidden
        // until a reward is available.
        closeButton.enabled = false;

        sprite_window = tr.FindChild("sprite_window").gameObject.GetComponent<UISprite>();
        sprite_window.cachedGameObject.SetActive(false);

        LoginReward.Initialize();
    }
    
    /// <summary>
    /// Runs on every activation, so the buttons and the reward table are set up again each time
    /// before the check starts.
    /// </summary>
    void OnEnable()
    {
        IsDone = false;
        HasCheckedLoginRewardYet = true;
        Initialize();
        StartCoroutine(CheckLoginRewardAvailable());
    }
    
    
    IEnumerator GetInternetTime( string url )
    {
        WWW www = new WWW( url );
        
        while( !www.isDone && string.IsNullOrEmpty( www.error ) )
        {
            yield return null;
        }
        
        string timeText = www.text;
        string time     = Regex.Match( timeText, "(?<=\\btime=\")[^\"]*" ).Value;
        
        double milliseconds     = Convert.ToDouble( time ) * 0.001f;
        System.TimeSpan ts      = System.TimeSpan.FromMilliseconds( milliseconds );
        currentDateTime         = new DateTime( 1970, 1, 1 ) + ts;
        currentDateTime         = currentDateTime.ToLocalTime();
    }
    
    IEnumerator CheckLoginRewardAvailable()
    {
        foreach( LoginRewardButton button in rewardButtonArray )
        {
            button.gameObject.SetActive(false);
        }
        
        GlobalVariable.Instance.LoadingObjDispOn() ;
        
        currentDateTime = DateTime.MinValue;
        int nRetry      = 3;
        int retryCount  = 0;
        string html     = null;

        // Up to three attempts are made. An error or an empty reply counts as a failed attempt,
        // and a non-empty reply ends the loop by setting retryCount to nRetry.
        while( retryCount < nRetry )
        {
            using( WWW www = new WWW("http://nist.time.gov/actualtime.cgi") )
            {
                yield return www;
                
                if( string.IsNullOrEmpty( www.error ) )
                {
                    if( string.IsNullOrEmpty( www.text ) )
                    {
                        retryCount++;
                    }
                    else
                    {
                        // The reply is kept in html before the using block disposes the request.
                        html = www.text + string.Empty;
                        retryCount = nRetry;
                    }
                }
                else
                {
                    retryCount++;
                }
            }
        }
        
        // If no attempt gave a usable reply, the window ends through the failure path.
        if( html == null )
        {
            OnFailedRetrieveData(   "internet time" );
            yield break;
        }
    
        
        // Takes the text inside the quotes after time=. A missing or unparsable value also ends
        // through the failure path.
        string time             = Regex.Match(html, "(?<=\\btime=\")[^\"]*").Value;
        double parsedTime;
        if( !double.TryParse( time, out parsedTime ) )
        {
            OnFailedRetrieveData(   "internet time" );
            yield break;
        }
        // Scaling by 0.001 and reading the result as milliseconds treats the value as microseconds
        // since the epoch built below: 5,000,000 becomes 5,000 ms, five seconds after it. The
        // result is converted to local time before it is compared with the saved collection time.
        double milliseconds     = parsedTime * 0.001f;
        System.TimeSpan ts      = System.TimeSpan.FromMilliseconds( milliseconds );
        currentDateTime         = new DateTime( 1970, 1, 1 ) + ts;
        currentDateTime         = currentDateTime.ToLocalTime();
        
        
        LoginRewardInfo lastInfo = null;
        
        lastInfo    = GlobalVariable.Instance.GetLoginRewardInfo();

        // If less than one reward cycle has passed since the last collection, nothing is offered
        // and the window closes.
        if( ( currentDateTime - lastInfo.lastCollectedTime ) < LoginReward.REWARD_CYCLE_DURATION )
        {
            OnFailedRetrieveData( "timespan less than reward cycle" );
            yield break;
        }
        
        sprite_window.cachedGameObject.SetActive(true);

        LoginRewardInfo currentInfo = new LoginRewardInfo();
        
        // Day indices reuse the DayOfWeek values 0 to 6. After Saturday (6) the next slot is
        // Sunday (0) of the following week, wrapping to week 0 at NUMBER_OF_WEEKS; for example,
        // with 4 weeks, week 3 day 6 becomes week 0 day 0. Otherwise only the day advances.
        if( lastInfo.lastDayIndex == (int)DayOfWeek.Saturday )
        {
            currentInfo.lastDayIndex = (int)DayOfWeek.Sunday;
            
            if( lastInfo.lastWeekIndex + 1 >= LoginReward.NUMBER_OF_WEEKS )
            {
                currentInfo.lastWeekIndex = 0;
            }
            else
            {
                currentInfo.lastWeekIndex = lastInfo.lastWeekIndex + 1;
            }
        }
        else
        {
            currentInfo.lastDayIndex = lastInfo.lastDayIndex + 1;
            currentInfo.lastWeekIndex = lastInfo.lastWeekIndex;
        }
        
        currentWeekIndex    = currentInfo.lastWeekIndex;
        
        // Days before the current one show as collected, the current day is the only clickable
        // slot, and later days are visible but locked.
        for( int i = 0; i < 7; i++ )
        {
            rewardButtonArray[i].gameObject.SetActive(true);
            rewardButtonArray[i].SetData( currentInfo.lastWeekIndex, i );
            
            if( i < currentInfo.lastDayIndex )
            {
                rewardButtonArray[i].SetCollectedYet( true );
                rewardButtonArray[i].SetCollectible( false );
                rewardButtonArray[i].normalRibbon.SetActive(true);
                rewardButtonArray[i].collected.SetActive(true);
                rewardButtonArray[i].collecting.SetActive(false);
            }
            else if( i == currentInfo.lastDayIndex )
            {
                rewardButtonArray[i].SetCollectedYet( false );
                rewardButtonArray[i].SetCollectible( true );
                rewardButtonArray[i].normalRibbon.SetActive(false);
                rewardButtonArray[i].collected.SetActive(false);
                rewardButtonArray[i].collecting.SetActive(true);
            }
            else
            {
                rewardButtonArray[i].SetCollectedYet( false );
                rewardButtonArray[i].SetCollectible( false );
                rewardButtonArray[i].normalRibbon.SetActive(true);
                rewardButtonArray[i].collected.SetActive(false);
                rewardButtonArray[i].collecting.SetActive(false);
            }
        }

        GlobalVariable.Instance.LoadingObjDispOff() ;
    }
    
    /// <summary>
    /// Shared failure exit: marks the window as done, removes the loading display and deactivates
    /// the object.
    /// </summary>
    void OnFailedRetrieveData( string reason )
    {
        IsDone = true;
        GlobalVariable.Instance.LoadingObjDispOff() ;
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// The week comes from the check's currentWeekIndex and the day from the clicked slot; after
    /// the check, only the current day's slot is enabled.
    /// </summary>
    public void OnClickRewardButton( GameObject buttonObj )
    {
        LoginRewardButton button    = buttonObj.GetComponent<LoginRewardButton>();
        
        if( button == null )
        {
            Debug.LogError( "Cannot find component LoginRewardButton in " + buttonObj.name + "\nIgnore click on button" );
            return;
        }
        
        int dayIndex                = button.DayIndex;
        StartCoroutine( OnSendingReward( currentWeekIndex, dayIndex ) );
        
        return;
    }
    
    IEnumerator OnSendingReward( int weekIndex, int dayIndex )
    {
        GlobalVariable.Instance.LoadingObjDispOn() ;
        
        // The slot is disabled before sending so that a second click cannot send the gift twice.
        // It is enabled again if the request reports an error.
        rewardButtonArray[ dayIndex ].SetCollectible( false );
        LoginReward rewardData      = LoginReward.GetReward( weekIndex, dayIndex );
        
        _send_login_reward_info     sendInfo;
        
        // headline repeats the Day number shown on the slot, and presentid is the gift id mapped
        // from the reward's item id.
        sendInfo.receipttimeflg     = 0;
        sendInfo.headline           = "Day " + (weekIndex * 7  + dayIndex + 1);
        sendInfo.presentid          = LoginReward.GetGiftId( rewardData.ItemId ).ToString();
        sendInfo.presentnum         = rewardData.RewardAmount;
        sendInfo.presentgetflg      = 1;
        sendInfo.cause              = "1";

        ConnectionInfo  sendingRewardInfo   = NetworkManager.Instance.Connect( "insert_present_data",
                                                                               GlobalVariable.Instance.GetPlayerUID(),
                                                                               GlobalVariable.Instance.GetServerSID(),
                                                                               JsonMapper.ToJson( sendInfo ),
                                                                               false ) ;

        // Polls the connection each frame until it ends. An error seen while polling restores the
        // button and stops without saving.
        while( !sendingRewardInfo.IsEnd() )
        {
            if( sendingRewardInfo.IsError() )
            {
                GlobalVariable.Instance.LoadingObjDispOff() ;
                rewardButtonArray[ dayIndex ].SetCollectible( true );
                Debug.Log( "Sending gift failed" );
                yield break;
            }
            
            yield return null;
        }
        
        Debug.Log( "Sending gift success" );
        // Saves the internet time fetched when the window was enabled; the next check measures
        // REWARD_CYCLE_DURATION from it.
        GlobalVariable.Instance.SetLoginRewardInfo( weekIndex, dayIndex, currentDateTime );
        
        FacilityAutoUpload.Instance.AddSyncPlayerSaveData();
        FacilityAutoUpload.Instance.SendAllData();

        // Only at this point can the window be closed.
        rewardButtonArray[ dayIndex ].SetCollectedYet( true );
        closeButton.enabled     = true;
        GlobalVariable.Instance.LoadingObjDispOff() ;
    }
    
    /// <summary>
    /// Sets IsDone for the caller and hides the window; the next activation runs the whole check
    /// again through OnEnable.
    /// </summary>
    public void OnClickCloseButton()
    {
        IsDone = true;
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Request payload for insert_present_data. LitJson serializes the public fields by name, so
    /// renaming a field changes the JSON key sent.
    /// </summary>
    private struct _send_login_reward_info
    {
        public int      receipttimeflg;
        public string   headline;
        public string   presentid;              //present id
        public int      presentnum;             //present num
        public int      presentgetflg;
        public string   cause;
    }
}
