/*
 * Builds and runs the laboratory selection menu, with one scrolling icon tab for units and one for
 * magic. Awake localises the fixed labels, binds the gold, mana and resource gauges, and caches
 * each tab's grid and hidden template icon. Initialize must then be called to fill the grids: it
 * clones the template for each entry and greys out entries that are locked by facility level or by
 * the training level passed in. Clicks only set flags and the selected icon, and the caller polls
 * IsEnd, IsSelect, IsInfo and GetSelectItem to learn the outcome.
 */
using UnityEngine;
using System.Collections.Generic;
public class LaboMenuManager : MonoBehaviour
{
    /// <summary>
    /// Tab index: Unit fills the Offense panel and Magic fills the Defense panel. Max sizes every
    /// per-tab array.
    /// </summary>
    private enum BtnType
    {
        Unit = 0,
        Magic,

        Max,
    }

    /// <summary>
    /// Entry count returned by the last sort call; Initialize overwrites it for each tab.
    /// </summary>
    private int                         m_iNum ;
    /// <summary>
    /// Per tab, the number of icons created so far; each new icon is also given this value as its
    /// index.
    /// </summary>
    private int[]                       m_iButtonNum ;
    /// <summary>
    /// Set when a pushable icon is clicked; that click also closes the menu.
    /// </summary>
    private bool                        m_bSelected ;
    /// <summary>
    /// Raised by every handled click (close, select or info) and read through IsEnd.
    /// </summary>
    private bool                        m_bClose ;
    /// <summary>
    /// Set when an icon's info button is clicked rather than the icon itself.
    /// </summary>
    private bool                        m_bInfo ;
    
    private GameObject                  m_pCloseBtn ;
    
    /// <summary>
    /// Per tab, the grid object that parents the icons.
    /// </summary>
    private GameObject[]                m_pButtonWindowObj ;
    /// <summary>
    /// Per tab, the inactive template icon found under the grid. Initialize reuses it as the first
    /// icon and clones it for the rest.
    /// </summary>
    private GameObject[]                m_pButtonBaseObject ;
    private UIScrollView[]               m_pScrollViewObj ;
    
    /// <summary>
    /// Per tab, the live icon objects in display order. Whenever the list is filled, slot 0 is the
    /// template itself.
    /// </summary>
    private List<GameObject>[]          m_pIconObjectList ;
    private Vector3[]                   m_vInitPos ;
    
    /// <summary>
    /// Icon picked by a select click or an info click; GetSelectItem reads its LB_IconItem.
    /// </summary>
    private GameObject                  m_pSelectedObject ;
    
    private PlateMenuBase               m_pGoldNumUI ;
    private PlateMenuBase               m_pManaNumUI ;
    private PlateMenuBase               m_pResourceNumUI ;
    
    /// <summary>
    /// Runs once per instance, before Initialize. It localises the fixed texts, sets each gauge's
    /// current and maximum value from GlobalVariable, and caches the per-tab objects that
    /// Initialize fills.
    /// </summary>
    private void Awake()
    {
        MessageManager       pMessageManager    = MessageManager.Instance ;
        
        // UI
        m_pCloseBtn      = this.transform.FindChild("Window/CloseBtn").gameObject ;
        
        UILabel label = this.transform.FindChild("Window/Title").GetComponent<UILabel>();
        label.text = pMessageManager.GetText( Msg.LAB_LABO_TITLE ) ;

        label      = this.transform.FindChild("MessageWindow/Title").GetComponent<UILabel>();
        label.text = pMessageManager.GetText( Msg.LAB_SELECT ) ;
        
        label      = this.transform.FindChild("Label").GetComponent<UILabel>();
        label.text = pMessageManager.GetText( Msg.LAB_LABO_MESSAGE ) ;
        
        m_pGoldNumUI          = this.transform.FindChild("Window/GoldNumUI").GetComponent<PlateMenuBase>();
        m_pGoldNumUI.InitNumber( GlobalVariable.Instance.GetGoldValue().GetValue(), GlobalVariable.Instance.GetGoldValue().GetMaxValue(), true );
        
        m_pManaNumUI         = this.transform.FindChild("Window/ManaNumUI").GetComponent<PlateMenuBase>();
        m_pManaNumUI.InitNumber( GlobalVariable.Instance.GetManaValue().GetValue(), GlobalVariable.Instance.GetManaValue().GetMaxValue(), true );
        
        m_pResourceNumUI     = this.transform.FindChild("Window/ResourceNumUI").GetComponent<PlateMenuBase>();
        m_pResourceNumUI.InitNumber( GlobalVariable.Instance.GetResourceInfoValue().GetValue(), GlobalVariable.Instance.GetResourceInfoValue().GetMaxValue(), true );
        
        // Both ScrollOffset panels are switched off here and switched on again one by one in the
        // loop below, before their children are looked up.
        GameObject gameObj = this.transform.FindChild("Offense/ScrollOffset").gameObject ;
        gameObj.SetActive( false ) ;
        gameObj = this.transform.FindChild("Defense/ScrollOffset").gameObject;
        gameObj.SetActive( false ) ;
        
        // Every per-tab array has BtnType.Max (2) entries and is indexed by the BtnType value.
        m_iButtonNum      = new int[(int)BtnType.Max] ;
        m_vInitPos        = new Vector3[(int)BtnType.Max] ;
        
        string[] strType  = { "Offense", "Defense" } ;
        
        m_pIconObjectList     = new List<GameObject>[(int)BtnType.Max] ;
        m_pButtonWindowObj    = new GameObject[(int)BtnType.Max] ;
        m_pButtonBaseObject   = new GameObject[(int)BtnType.Max] ;
        m_pScrollViewObj     = new UIScrollView[(int)BtnType.Max] ;
        
        // strType maps a tab index to its panel name, so it must keep the BtnType order: Unit to
        // Offense, Magic to Defense.
        for(int i = 0; i < (int)BtnType.Max; ++i )
        {
            m_pIconObjectList[i]   = new List<GameObject>();
            gameObj                = this.transform.FindChild( strType[i] + "/ScrollOffset" ).gameObject ;
            gameObj.SetActive( true );
            m_pButtonWindowObj[i]  = this.transform.FindChild( strType[i] + "/ScrollOffset/ScrollPanel/Grid" ).gameObject ;
            m_pScrollViewObj[i]   = this.transform.FindChild(strType[i] + "/ScrollOffset/ScrollPanel").gameObject.GetComponent<UIScrollView>();
            m_vInitPos[i]          = m_pButtonWindowObj[i].transform.position ;
            
            // The grid's "item" child is the template. It stays hidden until Initialize activates
            // it as the first icon.
            gameObj                = m_pButtonWindowObj[i].transform.FindChild( "item" ).gameObject ;
            gameObj.SetActive( false );
            m_pButtonBaseObject[i] = gameObj ;
        }
        
        label              = this.transform.FindChild("Window/Label").GetComponent<UILabel>();
        label.text         = pMessageManager.GetText(Msg.LAB_WINDOW_LABEL) ;
        
        // Places the window icon just left of the centred label. With a label width of 200, the
        // icon's x becomes -(30 + 100) = -130.
        float               width       = this.transform.FindChild("Window/Label").GetComponent<UILabel>().width / 2f ;
        
        Vector3            vector3     = this.transform.FindChild("Window/Icon").gameObject.transform.localPosition ;
        vector3.x = -(30f + width);
        this.transform.FindChild( "Window/Icon" ).gameObject.transform.localPosition = vector3;
    }
    
    /// <summary>
    /// Rebuilds both tabs from scratch and resets the click flags, so it can be called again to
    /// refresh the menu. iLevel is the level checked for the Training unlock; each tab works out
    /// its own facility level from the map and from storage.
    /// </summary>
    public void Initialize( int iLevel )
    {
        int                 iTempLevel = 0 ;
        int                 unLockLevel=0;
        int                 iItemLevel ;

        int                 i ;
        int                 j ;
        bool bTrainingUnLock;
        bool bFacilityLockup;
        
        UnitInfo            pUnitInfo = null ;
        UnitInfo[]          unitList = null ;
        MagicInfo           pMagicInfo = null ;
        MagicInfo[]         magicList = null ;
        
        GlobalVariable      pGlobalVariable = GlobalVariable.Instance ;
        UIGrid               tGrid ;
        UIScrollView         pScrollView ;
        GameObject          gameObj ;
        
        m_bSelected        = false ;
        m_bClose           = false ;
        m_bInfo            = false ;
        
        m_pSelectedObject  = null ;
        Vector3             vPos ;
        LB_IconItem          pLBIconItem ;
        
        for( j =0 ; j < (int)BtnType.Max ; ++j )
        {
            // iTempLevel ends as the highest level of any Inn (unit tab) or MagicLabo (magic tab),
            // counting both placed and stored facilities, and stays 0 if there is none. For
            // example, an Inn at level 3 on the map and one at level 5 in storage give 5.
            iTempLevel = 0 ;
            
            if( j == (int)BtnType.Unit )
            {
                for( i = 0; i < MapManager.Instance.GetFacilityDataCount(); ++i )
                {
                    FacilityBaseClass pFacility = MapManager.Instance.GetFacilityData(i);
                    if( pFacility == null ){ continue; }
                    
                    if( pFacility.GetFacilityType() != FacilityType.Inn ){ continue; }
                    
                    if( iTempLevel < pFacility.GetLevel() )
                    {
                        iTempLevel   = pFacility.GetLevel();
                    }
                }
                for( i = 0; i < pGlobalVariable.GetStorageItemNum(); ++i )
                {
                    StorageSaveItem pTempStorage = pGlobalVariable.GetStorageItem( i );
                    if( pTempStorage == null ){ continue; }
                    
                    if( pTempStorage.GetFacilityType() != FacilityType.Inn ){ continue; }
                    
                    if( iTempLevel < pTempStorage.GetLevel() )
                    {
                        iTempLevel   = pTempStorage.GetLevel();
                    }
                }
            }
            else
            {
                for( i = 0; i < MapManager.Instance.GetFacilityDataCount(); ++i )
                {
                    FacilityBaseClass pFacility = MapManager.Instance.GetFacilityData(i);
                    if( pFacility == null ){ continue; }
                    
                    if( pFacility.GetFacilityType() != FacilityType.MagicLabo ){ continue; }
                    
                    if( iTempLevel < pFacility.GetLevel() )
                    {
                        iTempLevel   = pFacility.GetLevel();
                    }
                }
                for( i = 0; i < pGlobalVariable.GetStorageItemNum(); ++i )
                {
                    StorageSaveItem pTempStorage = pGlobalVariable.GetStorageItem( i );
                    if( pTempStorage == null ){ continue; }
                    
                    if( pTempStorage.GetFacilityType() != FacilityType.MagicLabo ){ continue; }
                    
                    if( iTempLevel < pTempStorage.GetLevel() )
                    {
                        iTempLevel   = pTempStorage.GetLevel();
                    }
                }
            }
            
            
            // This grid gets repositionNow after the icons are created, so the scratch positions
            // set below are laid out again.
            tGrid = (UIGrid)m_pButtonWindowObj[j].GetComponent("UIGrid") ;
            
            // The loop starts at 1 because slot 0 holds the template object, which must survive so
            // it can be reused and cloned on the next rebuild. On the first call the count is 0
            // and nothing is destroyed.
            for( i = 1 ; i < m_iButtonNum[j] ; ++i )
            {
                gameObj = m_pIconObjectList[j][i] ;
                if( gameObj != null )
                {
                    GameObject.Destroy( gameObj ) ;
                }
                m_pIconObjectList[j][i] = null ;
            }
            // After the clones are destroyed, the list and count restart at zero; the surviving
            // template is added back as the first icon below.
            m_pIconObjectList[j].Clear();
            m_iButtonNum[j] = 0 ;
            
            // Both sorters return a fixed display order and set m_iNum to its length.
            if( j == (int)BtnType.Unit )
            {
                unitList = _SortUnitList( out m_iNum ) ;
            }
            else
            {
                magicList     = _SortMagicList( out m_iNum );
            }
            
            int cnt = 0;
            // cnt counts only the icons actually shown, so a skipped entry leaves no gap in names
            // or positions.
            for( i = 0; i < m_iNum; ++i )
            {
                if( j == (int)BtnType.Unit )
                {
                    pUnitInfo = unitList[i];
                    // Hero units are never listed in the unit tab.
                    if( CharacterManager.Instance.IsHeroType( pUnitInfo.GetCharacterType() ) )
                    {
                        continue ;
                    }
                }
                else
                {
                    pMagicInfo    = magicList[i];
                }
                
                // The first entry shown takes over the template itself and later ones are clones
                // of it, which is why the clean-up above never destroys slot 0.
                if( cnt == 0 )
                {
                    gameObj = m_pButtonBaseObject[j];
                }
                else
                {
                    gameObj = (GameObject)GameObject.Instantiate( m_pButtonBaseObject[j] );
                }
                gameObj.SetActive( true );
                // Names are zero-padded to three digits: item000, item001, and so on.
                gameObj.name            = "item" + cnt.ToString("d3");
                
                gameObj.transform.parent = m_pButtonWindowObj[j].transform ;
                gameObj.transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f ) ;
                // Scratch x offsets only; the grid lays the icons out after repositionNow is set
                // below.
                gameObj.transform.localPosition = new Vector3( 0.1f + cnt * 0.1f, 0f, 0f );
                
                pLBIconItem    = gameObj.GetComponent<LB_IconItem>() ;
                
                if( j == (int)BtnType.Unit )
                {
                    // The icon receives its index within the tab, its type and its current level.
                    // Units and magic read their levels from separate managers.
                    pLBIconItem.Initialize( m_iButtonNum[j], pUnitInfo.GetCharacterType(), CharacterManager.Instance.GetUnitLevel(pUnitInfo.GetCharacterType()) );
                }
                else
                {
                    pLBIconItem.Initialize( m_iButtonNum[j], pMagicInfo.GetMagicType(), MagicManager.Instance.GetMagicLevel( pMagicInfo.GetMagicType() ) );
                }
                m_pIconObjectList[j].Add( gameObj );
                m_iButtonNum[j] ++;
                cnt ++;
                
                // Both flags start as unlocked, and the checks below can only clear them.
                bTrainingUnLock = true;
                bFacilityLockup = true;
                
                if( j == (int)BtnType.Unit )
                {
                    iItemLevel    = CharacterManager.Instance.GetUnitLevel(pUnitInfo.GetCharacterType()) ;
                    
                    // Training unlock is judged against the iLevel argument. When it fails,
                    // unLockLevel records the level needed so that the icon can show it.
                    if( !FacilityItemManager.Instance.IsUnlock( iLevel, FacilityType.Training, iItemLevel, pUnitInfo.GetCharacterType() ) )
                    {
                        bTrainingUnLock = false ;
                        unLockLevel = FacilityItemManager.Instance.GetUnlockLevel( FacilityType.Training, iItemLevel, pUnitInfo.GetCharacterType(), MagicType.None );
                    }
                    
                    // Facility unlock is judged against the highest Inn level found above.
                    if( !FacilityItemManager.Instance.IsUnlock( iTempLevel, FacilityType.Inn, iItemLevel, pUnitInfo.GetCharacterType() ) )
                    {
                        bFacilityLockup = false ;
                    }
                }
                else
                {
                    iItemLevel    = MagicManager.Instance.GetMagicLevel(pMagicInfo.GetMagicType()) ;
                    
                    if( !FacilityItemManager.Instance.IsUnlock( iLevel, FacilityType.Training, iItemLevel, pMagicInfo.GetMagicType() ) )
                    {
                        bTrainingUnLock = false ;
                        unLockLevel = FacilityItemManager.Instance.GetUnlockLevel( FacilityType.Training, iItemLevel, CharacterType.CHR_NONE, pMagicInfo.GetMagicType() );
                    }
                    
                    // Magic uses a different IsUnlock overload that takes only the MagicLabo level
                    // and the magic type.
                    if( !FacilityItemManager.Instance.IsUnlock( iTempLevel, pMagicInfo.GetMagicType() ) )
                    {
                        bFacilityLockup = false ;
                    }
                }
                
                // A facility lock takes precedence over a training lock: the icon is made
                // unpushable and drawn dark grey. A training lock on its own draws thin grey with
                // the required level. Unlocked icons keep their default push state.
                if( !bFacilityLockup )
                {
                    pLBIconItem.SetPush( false ) ;
                    pLBIconItem.SetDarkGray() ;
                }
                else if( !bTrainingUnLock )
                {
                    pLBIconItem.SetPush( false ) ;
                    pLBIconItem.SetThinGray(unLockLevel) ;
                }
            }
            
            // The panel is looked up again by path here. The path is the same one cached in
            // m_pScrollViewObj for this tab.
            if( j == (int)BtnType.Unit )
            {
                pScrollView = this.transform.FindChild("Offense/ScrollOffset/ScrollPanel").GetComponent<UIScrollView>();
            }
            else
            {
                pScrollView = this.transform.FindChild("Defense/ScrollOffset/ScrollPanel").GetComponent<UIScrollView>();
            }
            
            // Scrolling is turned on only when at least 7 icons are shown; with 6 or fewer the
            // list stays fixed.
            if( cnt < 7 )
            {
                pScrollView.enabled = false ;
            }
            else
            {
                pScrollView.enabled = true ;
            }
            
            // Flags the NGUI grid to lay its children out again. The loop then forces each icon's
            // local z to 0 and leaves x and y to the grid.
            tGrid.repositionNow = true ;
            for( i = 0; i < m_iButtonNum[j]; ++i )
            {
                gameObj           = m_pIconObjectList[j][i] ;
                vPos              = gameObj.transform.localPosition ;
                vPos.z            = 0.0f ;
                gameObj.transform.localPosition = vPos ;
            }
        }
    }
    
    
    /// <summary>
    /// Returns one UnitInfo per entry of the fixed display order below and sets iButtonNum to that
    /// order's length (8). Each slot starts as a fresh UnitInfo. Unit data entries 0 to 7 from
    /// GlobalVariable are then placed into the slot whose character type matches, and a slot with
    /// no match keeps its fresh object.
    /// </summary>
    private UnitInfo[] _SortUnitList( out int iButtonNum )
    {
        UnitInfo    pUnitInfo ;
        UnitInfo[]  pUnitInfoList ;
        
        CharacterType[] enSortCharacterList = { CharacterType.PC_KNIGHT,       CharacterType.PC_ARCHER,       CharacterType.PC_GOLEM,         CharacterType.PC_DRAGONAR,
                                         CharacterType.PC_WIZARD,     CharacterType.PC_SUCCUBUS,     CharacterType.PC_CARBUNCLE,     CharacterType.PC_FAIRY          } ;
                                         
        pUnitInfoList     = new UnitInfo[enSortCharacterList.Length] ;
        
        for( int i = 0; i < pUnitInfoList.Length; ++i )
        {
            pUnitInfoList[i] = new UnitInfo() ;
        }
        
        // Only as many unit data entries are read as there are slots, so data past index 7 is
        // never examined.
        for( int j = 0; j < pUnitInfoList.Length; j++ )
        {
            pUnitInfo  = GlobalVariable.Instance.GetUnitData(j) ;
            
            for( int i = 0; i < enSortCharacterList.Length; ++i )
            {
                if( enSortCharacterList[i] == pUnitInfo.GetCharacterType() )
                {
                    pUnitInfoList[i] = pUnitInfo ;
                    break ;
                }
            }
        }
        
        iButtonNum      = enSortCharacterList.Length ;
        
        return pUnitInfoList ;
    }
    
    /// <summary>
    /// Same scheme as _SortUnitList, for magic: six fixed slots in the order below are filled from
    /// magic data entries 0 to 5 by matching type, and iButtonNum is set to 6.
    /// </summary>
    private MagicInfo[] _SortMagicList( out int iButtonNum )
    {
        MagicInfo       pMagicInfo ;
        MagicInfo[]     pMagicInfoList ;
        
        MagicType[]     enSortMagicList = { MagicType.Explosion, MagicType.Rolling, MagicType.Typhoon, MagicType.ClockUp, MagicType.Fever, MagicType.FreshFlash } ;
                                        
        pMagicInfoList    = new MagicInfo[enSortMagicList.Length] ;
        
        for( int i = 0; i < pMagicInfoList.Length; ++i )
        {
            pMagicInfoList[i] = new MagicInfo() ;
        }
        
        for( int j = 0; j < pMagicInfoList.Length; j++ )
        {
            pMagicInfo      = GlobalVariable.Instance.GetMagicData(j) ;
            
            for( int i = 0; i < enSortMagicList.Length; ++i )
            {
                if( enSortMagicList[i] == pMagicInfo.GetMagicType() )
                {
                    pMagicInfoList[i] = pMagicInfo ;
                    break ;
                }
            }
        }
        
        iButtonNum      = enSortMagicList.Length ;
        
        return pMagicInfoList ;
    }
    
    private void Update()
    {
        // The back key takes the close path and skips this frame's gauge refresh.
        if( GlobalVariable.Instance.IsPressBackKey() )
        {
            InuOnButtonClick( m_pCloseBtn ) ;
            return ;
        }
        
        // The gauges follow the current values every frame; their maxima were set once in Awake.
        m_pGoldNumUI.UpdateSlider( GlobalVariable.Instance.GetGoldValue().GetValue() );
        m_pManaNumUI.UpdateSlider( GlobalVariable.Instance.GetManaValue().GetValue() );
        m_pResourceNumUI.UpdateSlider( GlobalVariable.Instance.GetResourceInfoValue().GetValue() );
        
    }
    
    /// <summary>
    /// True after any handled click; callers poll it to learn that the menu has finished.
    /// </summary>
    public bool IsEnd()
    {
        return m_bClose ;
    }

    public bool IsSelect()
    {
        return m_bSelected ;
    }
    
    public bool IsInfo()
    {
        return m_bInfo;
    }
    
    /// <summary>
    /// Returns null when nothing was picked. After an info click it returns the icon whose info
    /// button was pressed.
    /// </summary>
    public LB_IconItem GetSelectItem()
    {
        if( m_pSelectedObject != null )
        {
            return m_pSelectedObject.GetComponent<LB_IconItem>();
        }
        return null;
    }

    /// <summary>
    /// Handles the close button, an icon, or an icon's info button. A click on an icon that is not
    /// pushable returns without setting any flag, so locked icons neither close the menu nor select
    /// anything. An object that matches none of these is ignored.
    /// </summary>
    public void InuOnButtonClick( GameObject obj )
    {
        if( obj == m_pCloseBtn )
        {
            m_bClose    = true ;
            SoundManager.Instance.PlaySE( SE_LIST.SYS_CANCEL, false ) ;
        }
        else
        {
            int     i ;            
            GameObject gameObj ;
            for( int j = 0; j < (int)BtnType.Max; j++ )
            {
                for( i = 0; i < m_pIconObjectList[j].Count; i++ )
                {
                    gameObj      = m_pIconObjectList[j][i] ;
                    
                    // Each icon is checked both as the clicked object and as the owner of the
                    // clicked info button. break leaves only the inner loop, but icons in the
                    // other tab are distinct objects and cannot match again.
                    LB_IconItem pLBIconItem = gameObj.GetComponent<LB_IconItem>();
                    
                    if( obj == gameObj )
                    {
                        if( !pLBIconItem.IsPush() ) { return ; }

                        m_bClose    = true ;
                        m_bSelected = true ;
                        m_pSelectedObject = obj ;
                        
                        SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false ) ;
                        
                        break ;
                    }
                    else if( obj == pLBIconItem.GetInfoBtnObj() )
                    {
                        m_bClose    = true ;
                        m_bInfo     = true ;
                        m_pSelectedObject = gameObj ;
                        SoundManager.Instance.PlaySE( SE_LIST.SYS_ENTER, false ) ;
                        
                        break ;
                    }
                }
            
            }
            
        }
    }
    
    /// <summary>
    /// Same effect as clicking the close button, for callers that have no button object to pass.
    /// </summary>
    public void OnCloseButtonClick()
    {
        InuOnButtonClick( m_pCloseBtn );
    }
    
}
