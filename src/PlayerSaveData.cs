/*
 * Holds the whole player save state as public fields meant for serialization, plus helpers that
 * read and write packed parts of it. The parameterless constructor sets new-game defaults. The
 * copy constructor rebuilds an instance from another one, tolerates null members and fixes the
 * sizes of the NPC and special-event arrays. Tutorial progress lives in indexed slots of
 * sTutorial, achievements in two parallel arrays bounded by ACHIEVE_USE_MAX, and special events in
 * five-int records packed into sSpEventFlag. Stamina sits in a StaminaClass whose count the
 * helpers cap at three.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

using System.Text;
/*---------------------------------------------------
	プレイヤーセーブデータクラス
---------------------------------------------------*/
public class PlayerSaveData {

	/// <summary>
	/// The achievement arrays are sized 100, but every accessor below rejects indices from
	/// ACHIEVE_USE_MAX (69) upward, so slots 69 to 99 are never read or written through them.
	/// </summary>
	private const int	ACHIEVE_NUM_MAX	= 100; // とりあえず これで。。
	private const int	ACHIEVE_USE_MAX	= 69;  // 使用するアチーブメント数
	private const int	NPC_NUM_MAX		= 400; // とりあえず これで。。
	private const int	TUTORIAL_NUM_MAX = 10;
	/// <summary>
	/// This is the number of five-int records in sSpEventFlag; 50 records times 5 matches the
	/// 250-element array that both constructors allocate.
	/// </summary>
	private const int	SP_EVENT_NUM_MAX = 50; // 特殊イベント数
	public	int		iVer;			// バージョンチェック

	public string	sName;			// 勇者の名前
	/// <summary>
	/// Base64 of the UTF-8 name. The copy constructor rebuilds sName from this field instead of
	/// copying sName, so both must be set together through SetPlayerName or
	/// SetPlayerNameFromBase64.
	/// </summary>
	public string	sNameArray;		// 勇者の名前(バイナリ配列化)
	public NumberInfo sLevel;		// 主人公レベル
	public NumberInfo sHero;
	public NumberInfo sGold;
	public NumberInfo sMana;
	public NumberInfo sResource;
	public int iExp;
	public int iFreeCrystal;		// クリスタル無料
	public int iCrystal;			// クリスタル有料
	public	UnitLevelInfo[]			pUnitLevel;		// 送り返しレベルデータ
	public List<UnitInfo>			pUnit;			// ユニットデータ（シリアライズ用）
	public List<EmploymentUnitInfo>	pEmployUnit;	// 捨石ユニットデータ（シリアライズ用）
	public List<HeroInfo>			pHero;			// 勇者データ（シリアライズ用）
	public List<HeroInfo>			pPossessHero;	// 所持勇者データ（シリアライズ用）
	public	MagicLevelInfo[]		pMagicLevel;	// 魔法レベルデータ
	public List<MagicInfo>			pMagic;			// 魔法データ（シリアライズ用）
	public List<FacilitySaveItem>	pFactoryData;	// 施設データリスト（シリアライズ用）
	public List<StorageSaveItem>	pStorageData;	// 資材データリスト（シリアライズ用）
	public	int						iAttackUp;
	public List<MonumentSaveInfo>	pMonument;		// リゾート開発物データリスト（シリアライズ用）
	public List<SpDecoSaveInfo>		pSpDecoData;	// 特殊デコデータリスト（シリアライズ用）
	public List<SpDecoSaveInfo>		pSpDecoPutData;	// 特殊デコデータリスト（シリアライズ用）
	public int[]					sAchieveOpen;	// アチーブメントのオープン状態
	public int[]					sAchieve;	// アチーブメントのカウンタ
	public int[]					sNpcTable;	// 現在対象としているNPC
	public int[]					sTutorial;	// チュートリアルの進捗状態
	public	int						iTutorialStep;	// チュートリアルの進捗連番

	public string			sSocialID;		// ソーシャルＩＤ文字列
	public NumberInfo	sWorker;				//人数
	public int			iStorageMax;
	public int			iHeroUseNum;

	public string sSlimeLastTime;

	public List<SlimeRetentionInfo> pSlimeList; // レア獲得リスト
	public string					sRedSlimeLastTime;
	public List<SlimeRetentionInfo> pRedSlimeList; 
	public string					sGoldSlimeLastTime;
	public List<SlimeRetentionInfo> pGoldSlimeList;
	public	int						iFriendMax;		// フレンド上限
	public int[] 					sPushList; 		//通知ON/OFF リスト
	public int[] 					sSpEventFlag; //特殊フラグ　所持 武具 スライム　プレゼント ログインX３日目　ログイン条件クリア状態
													//0　なし1所持2武具３スライム4プレゼント5ログインログイン回数　０なしそのほか１達成３日目は４プレゼントの有無６０ｎｐｃ戦のみ０なし１出現２所持
	public StaminaClass sStamina; //スタミナ
	public string sLastLoginReward; //最後のログイン報酬

	
	/**
	*@brief コンストラクタ
	*/
	public PlayerSaveData(){
		iVer				= 0;

		// Sets both sName and sNameArray from the default name through the Base64 path.
		SetPlayerName();

		sLevel				= new NumberInfo();
		sHero				= new NumberInfo();
		sGold				= new NumberInfo();	// 所持Gの初期化
		sMana				= new NumberInfo();
		sResource			= new NumberInfo();
		iExp				= 0;
		// A new save starts with 350 free crystals and no paid ones.
		iFreeCrystal		= 350;
		iCrystal			= 0;
		// Slots are allocated but left null, and only the array lengths are fixed here: 48 unit
		// levels, and one magic level per MagicType below.
		pUnitLevel			= new UnitLevelInfo[48];
		pUnit				= new List<UnitInfo>();
		pEmployUnit			= new List<EmploymentUnitInfo>();
		pHero				= new List<HeroInfo>();
		pPossessHero		= new List<HeroInfo>();
		pMagicLevel 		= new MagicLevelInfo[(int)MagicType.Max];
		pMagic				= new List<MagicInfo>();
		pFactoryData 		= null;
		pStorageData 		= null;
		iAttackUp			= 0;
		pMonument			= new List<MonumentSaveInfo>();
		pSpDecoData			= new List<SpDecoSaveInfo>();
		pSpDecoPutData		= new List<SpDecoSaveInfo>();
		sAchieveOpen		= new int[ACHIEVE_NUM_MAX];
		sAchieve			= new int[ACHIEVE_NUM_MAX];
		sNpcTable			= new int[NPC_NUM_MAX];
		// Slot 0 starts as a new stage (NewStage) for the tutorial opponent.
		sNpcTable[0] = (int)NpcReleaseStatus.NewStage; // チュートリアルのプレイヤーは交戦
		sTutorial			= new int[TUTORIAL_NUM_MAX];
		// Slot 0 holds the main tutorial's current Tutorial value; SetTutorialIndex(Tutorial, int)
		// writes slots 1, 3, 4 and 5.
		sTutorial[0] = (int)Tutorial.Single1; // デフォルト値設定
		iTutorialStep		= 0;
		sSocialID			= string.Empty;;
		sWorker				= new NumberInfo(1,1);
		iStorageMax			= 10;
		sSlimeLastTime		= string.Empty;;
		pSlimeList			= new List<SlimeRetentionInfo>();

		sRedSlimeLastTime	= string.Empty;;
		pRedSlimeList		= new List<SlimeRetentionInfo>();
		sGoldSlimeLastTime	= string.Empty;;
		pGoldSlimeList		= new List<SlimeRetentionInfo>();
		iFriendMax			= 20; // 20人にします

		// Twenty notification switches, all starting at 1 (on).
		sPushList			= new int[]{ 1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1,1 }; // スライム通知ONOFNリスト

		// This replaces the null set earlier in this constructor, so a new save has an empty
		// storage list while pFactoryData stays null.
		pStorageData		= new List<StorageSaveItem>();
		// The 250 ints give SP_EVENT_NUM_MAX records of five ints each, all zero, which
		// SetFreeEventFlag treats as free.
		sSpEventFlag		= new int[250];

		sStamina			= new StaminaClass(3,string.Empty); //スタミナ
		// Serializes a LoginRewardInfo built from 0, -1 and DateTime.MinValue, so a new save holds
		// JSON text here rather than null.
		sLastLoginReward = JsonMapper.ToJson(new LoginRewardInfo(0, -1, DateTime.MinValue)); //最後のログイン報酬
		
	}

	/*---------------------------------------------------
		コンストラクタ
	---------------------------------------------------*/
	public PlayerSaveData( PlayerSaveData pData ){
		iVer = pData.iVer;

		if( pData.sNameArray != null )
		{
			sNameArray = (string)pData.sNameArray.Clone();
			// The display name is decoded from the Base64 field; when the source has none, both
			// name fields stay null.
			sName = GlobalVariable.Instance.ConvertBase64ToString( sNameArray );
		}

		// NumberInfo's copy constructor leaves value and maximum at zero for a null source, so
		// missing counters come back as 0/0 rather than null.
		sLevel =  new NumberInfo( pData.sLevel );
		sHero =  new NumberInfo( pData.sHero );
		sGold =  new NumberInfo( pData.sGold );	// 所持Gの初期化
		sMana =  new NumberInfo( pData.sMana );
		sResource =  new NumberInfo( pData.sResource );
		iExp = pData.iExp;
		iFreeCrystal		= pData.iFreeCrystal;
		iCrystal			= pData.iCrystal;
		// Array.Clone and new List<T>(source) below copy only references, so the new instance
		// shares its element objects with pData.
		pUnitLevel =  (UnitLevelInfo[])pData.pUnitLevel.Clone();
		pUnit =   new List<UnitInfo>();
		pEmployUnit =   new List<EmploymentUnitInfo>();
		pHero =  new List<HeroInfo>();
		pPossessHero =  new List<HeroInfo>();
		pMagicLevel =  new MagicLevelInfo[(int)MagicType.Max];
		pMagic =  new List<MagicInfo>();
		pFactoryData =    new List<FacilitySaveItem>();
		pStorageData =  new List<StorageSaveItem>();
		pMonument = new List<MonumentSaveInfo>();
		pSpDecoData =	  new List<SpDecoSaveInfo>();
		pSpDecoPutData =	 new List<SpDecoSaveInfo>();
		sAchieveOpen = new int[ ACHIEVE_NUM_MAX ];
		sAchieve = new int[ ACHIEVE_NUM_MAX ];
		// Fixed-size arrays are allocated first, so members missing from pData still come out
		// non-null and at their standard length.
		sNpcTable = new int[ NPC_NUM_MAX ];
		sSpEventFlag = new int[250];

		if( pData.pUnit != null ){
			pUnit =   new List<UnitInfo>( pData.pUnit );
		}
		if( pData.pEmployUnit != null ){
			pEmployUnit =   new List<EmploymentUnitInfo>( pData.pEmployUnit );
		}
		if( pData.pHero != null ){
			pHero =   new List<HeroInfo>( pData.pHero );
		}
		if( pData.pPossessHero != null ){
			pPossessHero =   new List<HeroInfo>( pData.pPossessHero );
		}
		if( pData.pMagicLevel != null ){
			pMagicLevel =  (MagicLevelInfo[])pData.pMagicLevel.Clone();
		}
		if( pData.pMagic != null ){
			pMagic =   new List<MagicInfo>( pData.pMagic );
		}
		if( pData.pFactoryData != null ){
			pFactoryData =     new List<FacilitySaveItem>( pData.pFactoryData );
		}
		if( pData.pStorageData != null ){
			pStorageData =   new List<StorageSaveItem>( pData.pStorageData );
		}
		iAttackUp = pData.iAttackUp;
		if( pData.pMonument != null ){
			pMonument =  new List<MonumentSaveInfo>( pData.pMonument );
		}
		if( pData.pSpDecoData != null ){
			pSpDecoData =	   new List<SpDecoSaveInfo>( pData.pSpDecoData );
		}
		if( pData.pSpDecoPutData != null ){
			pSpDecoPutData =	  new List<SpDecoSaveInfo>( pData.pSpDecoPutData );
		}
		if( pData.sAchieveOpen != null ){ 
			sAchieveOpen = (int[])pData.sAchieveOpen.Clone();
		}
		if( pData.sAchieve != null ){ 
			sAchieve = (int[])pData.sAchieve.Clone();
		}
		if( pData.sNpcTable != null ){ 
			// Copies element by element into the 400-slot table instead of cloning, so a shorter
			// saved table is padded with zeros up to NPC_NUM_MAX.
			for( int i = 0; i < pData.sNpcTable.Length; ++ i ){
				sNpcTable[i] = pData.sNpcTable[i];
			}
		}
		if( pData.sTutorial != null ){ 
			sTutorial = (int[])pData.sTutorial.Clone();
		}
		iTutorialStep = pData.iTutorialStep;
		sSocialID = string.Empty;
		if( pData.sSocialID != null ){
			sSocialID = (string)pData.sSocialID.Clone();
		}
		sWorker = new NumberInfo(pData.sWorker);
		iStorageMax = pData.iStorageMax;

		if( pData.sSlimeLastTime != null ){
			sSlimeLastTime = (string)pData.sSlimeLastTime.Clone();
		}
		pSlimeList = new List<SlimeRetentionInfo>();
		if( pData.pSlimeList != null ){
			pSlimeList = new List<SlimeRetentionInfo>(pData.pSlimeList);
		}

		if( pData.sRedSlimeLastTime != null ){
			sRedSlimeLastTime = (string)pData.sRedSlimeLastTime.Clone();
		}
		pRedSlimeList = new List<SlimeRetentionInfo>();
		if( pData.pRedSlimeList != null ){
			pRedSlimeList = new List<SlimeRetentionInfo>(pData.pRedSlimeList);
		}
		if( pData.sGoldSlimeLastTime != null ){
			sGoldSlimeLastTime = (string)pData.sGoldSlimeLastTime.Clone();
		}
		pGoldSlimeList = new List<SlimeRetentionInfo>();
		if( pData.pGoldSlimeList != null ){
			pGoldSlimeList = new List<SlimeRetentionInfo>(pData.pGoldSlimeList);
		}
		iFriendMax = pData.iFriendMax;
		
		if( pData.sPushList != null ){
			sPushList = (int[])pData.sPushList.Clone();
		}

		if( pData.pStorageData != null ){
			pStorageData = new List<StorageSaveItem>(pData.pStorageData);
		}

		if (pData.sSpEventFlag != null){
			// Copies only the overlapping length: a 100-element source fills the first 100 slots
			// and the rest stay zero, and a longer source is cut to 250.
			int	iCntS	= Mathf.Min( sSpEventFlag.Length, pData.sSpEventFlag.Length );
			for( int i = 0; i < iCntS; i++ ){
				sSpEventFlag[i]  = pData.sSpEventFlag[i];
			}
		}

		if (pData.sStamina != null){ //スタミナフラグ
			// A new StaminaClass is built, so the copy does not share its stamina object with
			// pData.
			sStamina = new StaminaClass(pData.sStamina.staminaNum, pData.sStamina.m_tLastTime);
		}
		if (pData.sLastLoginReward != null){  //最後のログイン報酬
			sLastLoginReward = (string)pData.sLastLoginReward.Clone();
		}
	}

	public	void	SetPlayerName()
	{
		SetPlayerName( "勇者太郎" );
	}

	public	void	SetPlayerName( string name )
	{
		//UTF-8でエンコーディングしてからBase64で変換する

		// 文字列をバイナリに
		byte[] binary = System.Text.Encoding.UTF8.GetBytes( name );
		string base64 = Convert.ToBase64String( binary );

		SetPlayerNameFromBase64( base64 );
	}

	public	void	SetPlayerNameFromBase64( string base64 )
	{
		sNameArray = base64;

		//バイナリから文字列に戻す
		sName = GlobalVariable.Instance.ConvertBase64ToString( sNameArray );
	}

	public	string	GetPlayerName()
	{
		return(	sName );
	}

	public	int	GetTutorialIndex()
	{
		return(  sTutorial[0] );
	}
	
	public	void	SetTutorialIndex( int iVal )
	{
		sTutorial[0] = 	iVal;
	}
	
	
	/// <summary>
	/// Routes each tutorial type to its own slot. Start01, Start02 and Start03 share slot 5. Any
	/// other type writes its own enum value into slot 0 and ignores index.
	/// </summary>
	public	void	SetTutorialIndex( Tutorial eType,int index )
	{
		switch(eType)
		{
			case Tutorial.Single3:
				sTutorial[1] = index;
				break;
			case Tutorial.Recovery:
				sTutorial[3] = index;
				break;
			case Tutorial.Recovery2:
				sTutorial[4] = index;
				break;
			case Tutorial.Start01:
				sTutorial[5] = index;
				break;
			case Tutorial.Start02:
				sTutorial[5] = index;
				break;
			case Tutorial.Start03:
				sTutorial[5] = index;
				break;
			default:
				sTutorial[0] = (int)eType;// 通常はない
				break;
		}
	}

	/**
	*@brief	チュートリアル進捗状態
	*/
	public	int		GetTutorialIndex( TutorialIndex eIndex )
	{
		return( sTutorial[(int)eIndex] );
	}

	/// <summary>
	/// Follows the slot layout of SetTutorialIndex. Single3, Recovery and Recovery2 are in progress
	/// when their slot holds 1. The three Start types are told apart by slot 5 holding 14, 15 or
	/// 16. Any other type checks whether slot 0 equals its enum value.
	/// </summary>
	public	bool	IsTutorialProgress( Tutorial eType )
	{
		switch(eType)
		{
			case Tutorial.Single3:
				return(sTutorial[1]==1);
			case Tutorial.Recovery:
				return(sTutorial[3]==1);
			case Tutorial.Recovery2:
				return(sTutorial[4]==1);
			case Tutorial.Start01:
				return(sTutorial[5]==14);
			case Tutorial.Start02:
				return(sTutorial[5]==15);
			case Tutorial.Start03:
				return(sTutorial[5]==16);
			default:
				 return(sTutorial[0] == (int)eType);
		}
	}

	/**
	*@brief	チュートリアル進捗状態
	*/
	public	int		GetTutorialStep()
	{
		return(  iTutorialStep );
	}
	
	public	void	SetTutorialStep( int iVal )
	{
		iTutorialStep = 	iVal;
	}

	/**
	*@brief	アチーブメントが解放されているか取得
	*/
	public	bool	GetAchievementOpenState( int index )
	{
		// Indices at or above 69 report closed even though the array has room, so index 70 returns
		// false.
		if( index >= ACHIEVE_USE_MAX ){
			return( false );
		}
		return( sAchieveOpen[ index ] == 1 );
	}
	
	/**
	*@brief	アチーブメントのオープン状態を設定
	*/
	public	void	SetAchievementOpenState( int index )
	{
		// Out-of-range indices are ignored. An opened achievement is marked with 1, and this class
		// has no call that closes it again.
		if( index >= ACHIEVE_USE_MAX ){
			return;
		}
		sAchieveOpen[ index ] = 1;
	}

	/**
	*@brief	アチーブメントの進捗カウンターを取得
	*/
	public	int	GetAchievementProgress( int index )
	{
		if( index >= ACHIEVE_USE_MAX ){
			return( 0 );
		}
		return( sAchieve[ index ] );
	}
	
	/**
	*@brief	アチーブメントの進捗カウンターを設定
	*/
	public	void	SetAchievementProgress( int index, int iCount )
	{
		if( index >= ACHIEVE_USE_MAX ){
			return;
		}
		sAchieve[ index ] = iCount;
	}

	/**
	*@brief	アチーブメントの進捗カウンターを加算
	*/
	public	void	AddAchievementProgress( int index, int iCount )
	{
		// Adds to the existing counter with no cap; like the other achievement accessors it does
		// nothing for index 69 or above.
		if( index >= ACHIEVE_USE_MAX ){
			return;
		}
		sAchieve[ index ] += iCount;
	}

	// クリスタルを代入
	public void SetCrystalValue(int free, int pay)
	{
		iFreeCrystal = free;
		iCrystal = pay;
	}
	
	/*******************TUTORIAL MANAGER*******************/
	/**
	*@brief	 データの登録
	*/	
	public void SetEventFlag(int eventID, int eventKind, int x,  int iValue){
		// Matches a record on the fixed offsets 0 and 3 and writes iValue at offset x of the first
		// match. When no record matches, nothing is written.
		for( int i = 0; i < SP_EVENT_NUM_MAX; ++i ){
			if( sSpEventFlag[i * 5]  == eventID  && sSpEventFlag[i * 5 + 3] ==  eventKind)
			{
				sSpEventFlag[i * 5 + x] = iValue;
				break;
			}
		}
	}
	/**
	*@brief	 新規データの生成
	*/	
	public void SetFreeEventFlag(int eventID, int eventKind){
		for( int i = 0; i < SP_EVENT_NUM_MAX; ++i ){
			//未使用データを探す
			if( sSpEventFlag[i * 5 + TutorialManager.SpEventID]   == 0 && sSpEventFlag[i * 5 + TutorialManager.SpEventKindID]  == 0){
				//データを生成
				sSpEventFlag[i * 5 + TutorialManager.SpEventID]  			= eventID; 		//雑魚、ネメシス、ユニーク
				sSpEventFlag[i * 5 + TutorialManager.SpEventKindID] 		= eventKind; 	//イベントを識別する値
				break;
			}
		}
	}
	/**
	*@brief	データの有無を確認
	*/
	public int IsEventFlag(int eventID, int eventKind){
		for( int i = 0; i < SP_EVENT_NUM_MAX; ++i ){
			// すでにデータが生成されているか
			if( sSpEventFlag[i * 5 + TutorialManager.SpEventID]  == eventID && sSpEventFlag[i * 5 + TutorialManager.SpEventKindID] == eventKind){
				// Returns the record's base offset into sSpEventFlag, not its record number, so
				// the third record (i = 2) returns 10.
				return i * 5;
			}
		}
		return -1;
	}
	/**
	*@brief	値を取るよ
	*@param	
	*/
	public int GetEventFlag(int eventID, int eventKind, int index){
		for( int i = 0; i < SP_EVENT_NUM_MAX; ++i ){
			// すでにデータが生成されているか
			if( sSpEventFlag[i * 5 + TutorialManager.SpEventID]  == eventID && sSpEventFlag[i * 5 + TutorialManager.SpEventKindID] == eventKind){
				return sSpEventFlag[i * 5 + index];
			}
		}
		// -1 means no matching record, and it cannot be told apart from a stored value of -1.
		return -1;
	}

	public int GetEventFlagFromIndex(int index, int x){
		// Takes a record number and multiplies it by five itself, so record 2 with x = 1 reads
		// element 11; it does not take the base offset that IsEventFlag returns.
		return sSpEventFlag[index * 5 + x];
	}

	//特殊イベントフラグ(読み込み専用)
	public int[] GetSpEventFlag()
	{
		// Returns the live array, not a copy, so writes through it change this save.
		return sSpEventFlag;
	}

	//スタミナ
	public StaminaClass GetStamina(){
		return sStamina;
	}
	
	//スタミナ所持数を加算する処理
	public void AddStaminaNum( int iValue )
	{
		sStamina.staminaNum += iValue;
		// The count is capped at three, the value a new StaminaClass starts with; a negative
		// iValue is applied with no floor.
		if( sStamina.staminaNum >= 3 ){
			sStamina.staminaNum = 3;
		}
	}
	
	//スタミナ所持数を取得
	public int GetStaminaNum(){
		return sStamina.staminaNum;
	}
	
	//スタミナの最後の時間を更新
	//保存したりロードしたりするところは StaminaManagerで行ってねっ
	public void UpdateStaminaLastTime(DateTime time){
		// Stored as DateTime.ToBinary in decimal text, so readers must parse it as a long and pass
		// it to DateTime.FromBinary.
		sStamina.m_tLastTime = time.ToBinary().ToString();
	}
	//スタミナの最後の時間を取得
	public String GetStaminaLastTime(){
		return sStamina.m_tLastTime;
	}
}
