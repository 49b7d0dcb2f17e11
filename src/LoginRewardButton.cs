/*
 * Shows one day slot of the login reward calendar. SetData loads the icon and amount for a given
 * week and day and labels the slot; SetCollectedYet and SetCollectible toggle its collected mark,
 * its button and its ribbon.
 */
using UnityEngine;

public class LoginRewardButton : MonoBehaviour
{
    [SerializeField]
    private UITexture       texture_rewardIcon;
    [SerializeField]
    private UILabel         label_day;
    [SerializeField]
    private UILabel         label_rewardAmount;
    public GameObject normalRibbon;
    public GameObject collected;
    public GameObject collecting;
    public UISprite         sprite_collect;
    public UIButton         button;
    private int             weekIndex;
    private int             dayIndex;
    
    [SerializeField]
    private UISprite        sprite_ribbon;
    
    
    public int DayIndex
    {
        get
        {
            return dayIndex;
        }
    }
    
    /// <summary>
    /// Resets both indices to 0 and hides the slot until its data is set.
    /// </summary>
    public void Initialize()
    {
        Transform   tr  = gameObject.GetComponent<Transform>();
        weekIndex = 0;
        dayIndex = 0;
        gameObject.SetActive(false);
    }
    
    public void SetData( int weekIndex, int dayIndex )
    {
        LoginReward     data    = LoginReward.GetReward( weekIndex, dayIndex );
        
        this.weekIndex          = weekIndex;
        this.dayIndex           = dayIndex;
        
        // The icon is loaded from Resources under the ShopIcon folder, using the reward's
        // RewardSprite as its name.
        texture_rewardIcon.mainTexture      = Resources.Load<Texture>("design/UI/ShopIcon/" + data.RewardSprite);
        label_rewardAmount.text             = data.RewardAmount.ToString();
        // Day numbers continue across weeks: week 1 with day index 2 gives 1 * 7 + 2 + 1 = Day 10.
        label_day.text                      = ("Day " + (weekIndex * 7  + dayIndex + 1));
    }
    
    public void SetCollectedYet( bool collectedYet )
    {
        sprite_collect.gameObject.SetActive( collectedYet );
    }
    
    public void SetCollectible( bool collectible )
    {
        button.enabled      = collectible;
        sprite_ribbon.cachedGameObject.SetActive( collectible );
    }
}
