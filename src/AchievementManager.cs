/*
 * Loads achievement definitions from a comma-separated text resource into AchievementItem rows,
 * and counts how many achievements the player has reached. AchievementManager is a scene singleton
 * kept across scene loads. Awake fills a 69-slot threshold table, Initialize builds the item list,
 * and ProgressCheck compares each tracked achievement's stored progress with its threshold. The
 * item list and the table are both indexed by the integer value of Achieve, so their order must
 * match that enum. ProgressCheck must run before GetReleaseCount or IsNotReleaseCount can return
 * current figures. Reached achievements whose open flag is already set are reported through
 * SocialManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// アチーブメントデータ.
public class AchievementItem
{
    private	string		m_strID;                // アイテムID    
    private	string		m_strName;              // アイテム名
    private	string		m_strDesc;              // アイテムの説明.
    /// <summary>
    /// Both reward arrays hold exactly two entries, filled from fields 3 to 6 by Initialize. The
    /// getters therefore accept only index 0 or 1, and both arrays are null until Initialize runs.
    /// </summary>
    private string[]	m_strRemunerationType;  // 報酬タイプ.
    private int[]		m_strRemunerationNum;   // 報酬個数.
    private string		m_strIOS_ID;            // アイテムのIOSアイテムID.
    private string		m_strAndroid_ID;        // アイテムのアンドロイドアイテムID.
    
    //　コンストラクタ.
    public AchievementItem()
    {
    }
    
    // エクセルデータの作成.
    public bool Initialize( string[] itemData )
    {
        // データチェック.
        if( itemData[ 0 ] == string.Empty ) {
            // A row whose first field is empty is rejected, and the manager's loop then skips it.
            // This check comes before any other field is read, so a blank line passes safely:
            // splitting an empty line yields one empty field, and the method returns false.
            return false;
        }
        
        // 個数取得_メモリ確保.
        this.m_strRemunerationType = new string[2];
        this.m_strRemunerationNum = new int[2];
        
        // 各データ格納.
        m_strID			        = itemData[0];
        // Fields 1 and 2 are not stored as they are. The item keeps what MessageManager.GetText
        // returns for them.
        m_strName               = MessageManager.Instance.GetText( itemData[1] );
        m_strDesc               = MessageManager.Instance.GetText( itemData[2] );
        m_strRemunerationType[0]= itemData[3];
        // int.Parse throws FormatException on a non-numeric reward count. A row with fewer than
        // nine fields throws IndexOutOfRangeException. Neither exception is caught here or in the
        // manager's Initialize.
        m_strRemunerationNum[0]	= int.Parse( itemData[4] );
        m_strRemunerationType[1]= itemData[5];
        m_strRemunerationNum[1]	= int.Parse( itemData[6] );
        m_strIOS_ID             = itemData[7];
        m_strAndroid_ID         = itemData[8];
        
        return true;
    }
    // アイテムIDの取得.
    public string GetID()
    {
        return m_strID;
    }

    // アイテム名の取得.
    public string GetName()
    {
        return m_strName;
    }

    // 説明の取得.
    public string GetDesc()
    {
        return m_strDesc;
    }

    // 条件データの取得.
    public string GetRemunerationType(int index)
    {
        return m_strRemunerationType[index];
    }

    // 条件データの個数の取得.
    public int GetRemunerationNum(int index)
    {
        return m_strRemunerationNum[index];
    }

    // androidアイテムIDの取得.
    public string GetMobileID()
    {
        // Returns the Android ID taken from field 8 of the row.
        return m_strAndroid_ID;
    }
}
    

/// <summary>
/// アチーブメント管理クラス.
/// </summary>
public class AchievementManager : MonoBehaviour {
    
    // メンバ変数.
    private List<AchievementItem>   m_pItemList;                // データ
    private int                     m_iAchievedCount;           // 条件を満たしている達成状態の個数.
	private int						m_iNotReleaseCount;			// 未開放の達成状態の個数.
	/// <summary>
	/// Holds 69 progress thresholds, one for each Achieve value, used as an index. For example,
	/// slot 30 needs a progress of 500000 before _CheckAchievementContents counts it.
	/// </summary>
	private int[]					m_iReleaseNumTable;					// 条件数を外部ファイルのC++クラスのテーブルと統一するために使用.

    // [Slibleton]メンバ変数.
    protected static AchievementManager instance;
    
    // [Slibleton]Public メソッド.
    public static AchievementManager Instance {

		get {
            // The instance is found lazily with FindObjectOfType on first access. If no
            // AchievementManager exists, an error is logged and null is returned, and the search
            // repeats on the next access.
            if( instance == null ) {
                instance = ( AchievementManager )FindObjectOfType( typeof( AchievementManager ) );
                
                if ( instance == null ) {
                    DebugLog.LogError ("AchievementManager Instance Error");
                }
			}
            
			return instance;
		}
    }
    
    // [Slibleton]初期化.
    void Awake()
    {
        // The duplicate check counts objects tagged AchievementManager, so the manager's object
        // must carry that tag. When a new scene brings a second copy, that copy destroys itself
        // and the one kept by DontDestroyOnLoad remains.
        GameObject[] obj = GameObject.FindGameObjectsWithTag("AchievementManager");
        if( obj.Length > 1 ) {            
            Destroy( this.gameObject );
        }
        else {
            // DontDestroyOnLoad keeps the surviving manager alive across scene changes, so loaded
            // items and counters persist.
            DontDestroyOnLoad( this.gameObject );
        }

		// Slots come in groups of three rising thresholds. For example, slots 9 to 11 require 4,
		// 11 and 17.
		m_iReleaseNumTable = new int[ 69 ];
        m_iReleaseNumTable[0] = 5;
        m_iReleaseNumTable[1] = 10;
        m_iReleaseNumTable[2] = 15;

        m_iReleaseNumTable[3] = 5;
        m_iReleaseNumTable[4] = 10;
        m_iReleaseNumTable[5] = 15;

        m_iReleaseNumTable[6] = 5;
        m_iReleaseNumTable[7] = 10;
        m_iReleaseNumTable[8] = 15;

        m_iReleaseNumTable[9] = 4;
        m_iReleaseNumTable[10] = 11;
        m_iReleaseNumTable[11] = 17;

        m_iReleaseNumTable[12] = 2;
        m_iReleaseNumTable[13] = 3;
        m_iReleaseNumTable[14] = 4;

        m_iReleaseNumTable[15] = 2;
        m_iReleaseNumTable[16] = 3;
        m_iReleaseNumTable[17] = 4;

        m_iReleaseNumTable[18] = 1;
        m_iReleaseNumTable[19] = 2;
        m_iReleaseNumTable[20] = 3;

        m_iReleaseNumTable[21] = 5;
        m_iReleaseNumTable[22] = 10;
        m_iReleaseNumTable[23] = 15;

        m_iReleaseNumTable[24] = 5;
        m_iReleaseNumTable[25] = 10;
        m_iReleaseNumTable[26] = 15;

        m_iReleaseNumTable[27] = 2;
        m_iReleaseNumTable[28] = 3;
        m_iReleaseNumTable[29] = 5;

//-----------------------------
        m_iReleaseNumTable[30] = 500000;
        m_iReleaseNumTable[31] = 1000000;
        m_iReleaseNumTable[32] = 5000000;

        m_iReleaseNumTable[33] = 500000;
        m_iReleaseNumTable[34] = 1000000;
        m_iReleaseNumTable[35] = 5000000;

        m_iReleaseNumTable[36] = 100000;
        m_iReleaseNumTable[37] = 500000;
        m_iReleaseNumTable[38] = 1000000;

        m_iReleaseNumTable[39] = 1500;
        m_iReleaseNumTable[40] = 2000;
        m_iReleaseNumTable[41] = 2500;
//--------------------------------       

        m_iReleaseNumTable[42] = 2;
        m_iReleaseNumTable[43] = 3;
        m_iReleaseNumTable[44] = 5;

        m_iReleaseNumTable[45] = 10;
        m_iReleaseNumTable[46] = 20;
        m_iReleaseNumTable[47] = 30;

        m_iReleaseNumTable[48] = 10;
        m_iReleaseNumTable[49] = 30;
        m_iReleaseNumTable[50] = 50;

        m_iReleaseNumTable[51] = 100;
        m_iReleaseNumTable[52] = 300;
        m_iReleaseNumTable[53] = 500;

        m_iReleaseNumTable[54] = 50;
        m_iReleaseNumTable[55] = 200;
        m_iReleaseNumTable[56] = 500;

        m_iReleaseNumTable[57] = 50;
        m_iReleaseNumTable[58] = 200;
        m_iReleaseNumTable[59] = 500;

        m_iReleaseNumTable[60] = 50;
        m_iReleaseNumTable[61] = 100;
        m_iReleaseNumTable[62] = 200;

        m_iReleaseNumTable[63] = 50;
        m_iReleaseNumTable[64] = 100;
        m_iReleaseNumTable[65] = 200;

        m_iReleaseNumTable[66] = 2;
        m_iReleaseNumTable[67] = 5;
        m_iReleaseNumTable[68] = 10;
    }
    
    /// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize()
    {
		// Rebuilds the item list from scratch, so calling it again discards every item loaded
		// before.
		int i, num;
        AchievementItem item;
        
        // 既にデータがあった場合は初期化.
        if( m_pItemList != null ) {
            m_pItemList.Clear();
        }
        m_pItemList = null;
        m_pItemList = new List<AchievementItem>();
        
        // ファイルを読み込む.
        TextAsset txtFile = ( TextAsset )Resources.Load( "data/AchievementData" );
        // Resources.Load returns null when data/AchievementData is absent, and the .text access
        // then throws NullReferenceException.
        string[] rowData = txtFile.text.Split( new string[]{ "\r\n" }, StringSplitOptions.None );        
        // Rows are separated by CRLF. The loop stops one short of the split count, so the piece
        // after the last CRLF is never parsed. For a file that ends in CRLF, that piece is empty.
        num = rowData.Length - 1;
        for( i=0; i<num; i++ ) {
            // Fields are split on plain commas with no quoting, so no field value can contain a
            // comma.
            string[] twoData = rowData[i].Split( new string[]{","}, StringSplitOptions.None );
            item = new AchievementItem();
            
            // セット出来た場合にリストに追加.
            if( item.Initialize( twoData ) ) {
                // Rejected rows are not added, so a blank row shifts every later item down by one
                // list index. GetAchievementItem relies on list position matching the Achieve
                // value.
                m_pItemList.Add( item );
            }
        }
	}    
	
    // メソッド.
    // アイテム数の取得.
    public int GetAchievementNum()
    {
        // Throws NullReferenceException if Initialize has not run, because the list is created
        // there.
        return m_pItemList.Count;
    }
    
    // アイテムの取得.
    public AchievementItem GetAchievementItem( Achieve eAchieveType )
    {
        // アイテムの取得.
        return m_pItemList[(int)eAchieveType];
    }
    
    
    //リリースに必要な情報をテーブルから取得
    public int GetReleaseNum( Achieve eAchieveID )
    {
		// Reads the threshold directly, so any Achieve whose integer value is 69 or more throws
		// IndexOutOfRangeException.
		return m_iReleaseNumTable[(int)eAchieveID];
    }    
    
    
    // アチーブメントの内容のチェック.
    private void _CheckAchievementContents(Achieve eAchieveID)
    {
		// Compares the player's stored progress for this achievement with its threshold from the
		// table. Progress equal to the threshold already counts as reached.
		GlobalVariable GlobVal = GlobalVariable.Instance;;
    	
    	int iProgress	= GlobVal.GetPlayerInfo().GetAchievementProgress( (int)eAchieveID);
    	int ReleaseNum	= m_iReleaseNumTable[(int)eAchieveID];
    	
		// Example: slot 0 needs 5, so a progress of 5 or 7 increments m_iAchievedCount and a
		// progress of 4 does not. A reached achievement whose open flag is false is also counted
		// in m_iNotReleaseCount and is not reported. One that is already open is sent to
		// SocialManager.ReportProgress on every ProgressCheck.
		if( iProgress >= ReleaseNum)
		{
			m_iAchievedCount++;
			if( !GlobVal.GetPlayerInfo().GetAchievementOpenState( (int)eAchieveID ) )
				m_iNotReleaseCount++;
			else
				SocialManager.Instance.ReportProgress(eAchieveID);
		}
    }


    // アチーブメントの達成状態の進捗情報.
    public void ProgressCheck()
    {
    	GlobalVariable GlobVal = GlobalVariable.Instance;
        
        // カウント数の初期化.
        m_iAchievedCount = 0;
		// Both counters restart at zero on each call, so repeated checks do not accumulate. The
		// getters below report only the most recent pass.
		m_iNotReleaseCount = 0;
		
		///==プレイヤー情報登録==

		_CheckAchievementContents(Achieve.ACH_MAINBASE_RANK_3);
		// Each group of three checks rising thresholds for one kind of progress. The order of
		// these calls does not change the counts, but it does set the order of ReportProgress
		// calls.
		_CheckAchievementContents(Achieve.ACH_MAINBASE_RANK_5);
		_CheckAchievementContents(Achieve.ACH_MAINBASE_RANK_10);

		_CheckAchievementContents(Achieve.ACH_GOLDPOMP_RANK_2);
		_CheckAchievementContents(Achieve.ACH_GOLDPOMP_RANK_5);
		_CheckAchievementContents(Achieve.ACH_GOLDPOMP_RANK_10);

		_CheckAchievementContents(Achieve.ACH_MANAPOMP_RANK_2);
		_CheckAchievementContents(Achieve.ACH_MANAPOMP_RANK_5);
		_CheckAchievementContents(Achieve.ACH_MANAPOMP_RANK_10);

		_CheckAchievementContents(Achieve.ACH_HEROBASE_RANK_3);
		_CheckAchievementContents(Achieve.ACH_HEROBASE_RANK_5);
		_CheckAchievementContents(Achieve.ACH_HEROBASE_RANK_7);

		_CheckAchievementContents(Achieve.ACH_GOLDTANK_NUM_2);
		_CheckAchievementContents(Achieve.ACH_GOLDTANK_NUM_3);
		_CheckAchievementContents(Achieve.ACH_GOLDTANK_NUM_4);

		_CheckAchievementContents(Achieve.ACH_MANATANK_NUM_2);
		_CheckAchievementContents(Achieve.ACH_MANATANK_NUM_3);
		_CheckAchievementContents(Achieve.ACH_MANATANK_NUM_4);

		_CheckAchievementContents(Achieve.ACH_SNIPERTRANT_NUM_1);
		_CheckAchievementContents(Achieve.ACH_SNIPERTRANT_NUM_2);
		_CheckAchievementContents(Achieve.ACH_SNIPERTRANT_NUM_3);

		_CheckAchievementContents(Achieve.ACH_KNIGHT_LEVEL_3);
		_CheckAchievementContents(Achieve.ACH_KNIGHT_LEVEL_5);
		_CheckAchievementContents(Achieve.ACH_KNIGHT_LEVEL_8);

		_CheckAchievementContents(Achieve.ACH_GOLEM_LEVEL_3);
		_CheckAchievementContents(Achieve.ACH_GOLEM_LEVEL_5);
		_CheckAchievementContents(Achieve.ACH_GOLEM_LEVEL_7);

		_CheckAchievementContents(Achieve.ACH_FAIRY_LEVEL_2);
		_CheckAchievementContents(Achieve.ACH_FAIRY_LEVEL_3);
		_CheckAchievementContents(Achieve.ACH_FAIRY_LEVEL_5);

		_CheckAchievementContents(Achieve.ACH_MULTI_GET_GOLD_1);
		_CheckAchievementContents(Achieve.ACH_MULTI_GET_GOLD_2);
		_CheckAchievementContents(Achieve.ACH_MULTI_GET_GOLD_3);

		_CheckAchievementContents(Achieve.ACH_MULTI_GET_MANA_1);
		_CheckAchievementContents(Achieve.ACH_MULTI_GET_MANA_2);
		_CheckAchievementContents(Achieve.ACH_MULTI_GET_MANA_3);

		_CheckAchievementContents(Achieve.ACH_MULTI_GET_RESOURCE_1);
		_CheckAchievementContents(Achieve.ACH_MULTI_GET_RESOURCE_2);
		_CheckAchievementContents(Achieve.ACH_MULTI_GET_RESOURCE_3);

		_CheckAchievementContents(Achieve.ACH_HEROPOINT_1);
		_CheckAchievementContents(Achieve.ACH_HEROPOINT_2);
		_CheckAchievementContents(Achieve.ACH_HEROPOINT_3);

		_CheckAchievementContents(Achieve.ACH_BREAKRUSH_COMBO_2);
		_CheckAchievementContents(Achieve.ACH_BREAKRUSH_COMBO_3);
		_CheckAchievementContents(Achieve.ACH_BREAKRUSH_COMBO_5);

		_CheckAchievementContents(Achieve.ACH_SINGLE_STAGE5_CLEAR);
		_CheckAchievementContents(Achieve.ACH_SINGLE_STAGE15_CLEAR);
		_CheckAchievementContents(Achieve.ACH_SINGLE_STAGE30_CLEAR);

		_CheckAchievementContents(Achieve.ACH_HERO_RENTAL_1);
		_CheckAchievementContents(Achieve.ACH_HERO_RENTAL_2);
		_CheckAchievementContents(Achieve.ACH_HERO_RENTAL_3);

		_CheckAchievementContents(Achieve.ACH_MULTI_BREAK_MAINBASE_1);
		_CheckAchievementContents(Achieve.ACH_MULTI_BREAK_MAINBASE_2);
		_CheckAchievementContents(Achieve.ACH_MULTI_BREAK_MAINBASE_3);

		_CheckAchievementContents(Achieve.ACH_MULTI_WIN_NUM_1);
		_CheckAchievementContents(Achieve.ACH_MULTI_WIN_NUM_2);
		_CheckAchievementContents(Achieve.ACH_MULTI_WIN_NUM_3);

		_CheckAchievementContents(Achieve.ACH_MULTI_PERFECT_WIN_NUM_1);
		_CheckAchievementContents(Achieve.ACH_MULTI_PERFECT_WIN_NUM_2);
		_CheckAchievementContents(Achieve.ACH_MULTI_PERFECT_WIN_NUM_3);

		_CheckAchievementContents(Achieve.ACH_RECOVERY_WIN_NUM_1);
		_CheckAchievementContents(Achieve.ACH_RECOVERY_WIN_NUM_2);
		_CheckAchievementContents(Achieve.ACH_RECOVERY_WIN_NUM_3);

		_CheckAchievementContents(Achieve.ACH_DEFENSE_WIN_NUM_1);
		_CheckAchievementContents(Achieve.ACH_DEFENSE_WIN_NUM_2);
		_CheckAchievementContents(Achieve.ACH_DEFENSE_WIN_NUM_3);

		_CheckAchievementContents(Achieve.ACH_FRIEND_NUM_1);
		_CheckAchievementContents(Achieve.ACH_FRIEND_NUM_2);
		_CheckAchievementContents(Achieve.ACH_FRIEND_NUM_3);
    }


	// 条件を満たした各アチーブメントの個数の取得.
    public int GetReleaseCount()
    {
        // Includes reached achievements that are still unopened, so this value is always at least
        // IsNotReleaseCount.
        return m_iAchievedCount;
    }

	// 条件を満たしていても未開放のアチーブメントの個数の取得.
	public int IsNotReleaseCount()
	{
		// Returns a count, not a flag: the number of reached achievements whose open state was
		// false at the last ProgressCheck.
		return m_iNotReleaseCount;
	}
}
