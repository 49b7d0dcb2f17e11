/*
 * Loads character data tables from JSON resources once, then acts as the scene-surviving registry
 * that spawns, tracks, updates and tears down character objects. Initialize fills lookup lists of
 * level coefficients, character info, animation data and hero level data, and builds the texture
 * manager and two shader copies; the lookup methods scan these lists linearly by character type.
 * AddCharaResource caches hidden per-type template objects, Create clones a template or builds a
 * fresh one through _Create, and records it both in its type's list and in one list of every
 * character; ReleaseCharacter and DestroyCharaResource undo that registration. Batch methods
 * forward stop, AI, icon, animation-speed and update calls to every tracked character, and helper
 * methods derive icon paths and hero wait times from type and level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;


/// <summary>
/// The hero type list exists only after Awake, and the data lists, resource holder and texture
/// manager only after Initialize; calls made before those run dereference null fields.
/// </summary>
public class CharacterManager : MonoBehaviour
{
	/// <summary>
	/// Filled lazily by the Instance getter on first access; Awake does not assign it.
	/// </summary>
	protected static CharacterManager instance;
	
	// 共通で使うキャラの発見時のオブジェクト
	GameObject						m_pBaseObj;				// キャラクターを置くオブジェクト
	
	/// <summary>
	/// Created in Initialize; every template made by AddCharaResource is parented under it and kept
	/// inactive.
	/// </summary>
	GameObject						m_pCharaResourceObj;	// キャラクターのリソース
	/// <summary>
	/// Loaded before the character info list because each CharaInfo takes its growth entry from
	/// here during Initialize.
	/// </summary>
	List<CharaLevelInfo>			m_pCharaLevelInfoList;	// キャラクターの成長度を入れておくリスト
	List<CharaInfo>					m_pCharaInfoList;		// キャラクター情報

	List<CharaAnimeInfo>			m_pCharaAnimInfoList;	// キャラクターのアニメ管理データ
	List<HeroLevelDataInfo>			m_pHeroLevelInfoList;	// ユニットレベル情報
	
	/// <summary>
	/// Indexed directly by the integer value of a CharacterType, so the array given to
	/// SetUnitLevelInfo needs an entry at every type value that is queried.
	/// </summary>
	UnitLevelInfo[]					m_pUnitLevelList;		// ユニットレベル情報
	/// <summary>
	/// Same indexing rule as the player table, supplied through SetEnemyUnitLevelInfo.
	/// </summary>
	UnitLevelInfo[]					m_pEnemyUnitLevelList;	// ユニットレベル情報

	
	// キャラクター用テクスチャー管理
	TextureManager					m_pTextureManager;		// キャラクターテクスチャー管理

	// キャラクター配列
	List<CharaBaseClass>[]			m_pCharaList;			// 発見しているキャラ

	/// <summary>
	/// Both shaders are instantiated copies made in Initialize and handed out through
	/// GetDefaultShader and GetInfomationShader.
	/// </summary>
	Shader							m_pDefaultShader;		// 通常描画時に準備するシェーダー
	Shader							m_pInfomationShader;	// 戦闘する時に必要なパラメーターを描画時に使うシェーダー

	/// <summary>
	/// The order set in _InitializeHeroTypeList defines the index used by GetHeroType and the exact
	/// set IsHeroType accepts.
	/// </summary>
	List<CharacterType>				m_pHeroTypeList;		// ヒーロータイプリスト

	/// <summary>
	/// Holds at most one entry per character type, because AddCharaResource returns early when the
	/// type is already present.
	/// </summary>
	List<_CharaResourceInfo>		m_pCharaResourceList;	// キャラクターのリソースリスト

	/// <summary>
	/// Looks up the scene's CharacterManager with FindObjectOfType on first use; if none exists it
	/// logs an error and returns null, and because the cache stays null the lookup is retried on
	/// the next access.
	/// </summary>
	public static CharacterManager Instance {
		get
		{
			if(instance == null) {
				instance = (CharacterManager)FindObjectOfType(typeof(CharacterManager));
				if (instance == null) {
					DebugLog.LogError("CharacterManager Instance Error");
				}
			}
			
			return instance;
		}
	}

	void Awake()
	{
		// Duplicates are detected by the CharacterManager tag: when a later scene brings a second
		// copy, that newcomer destroys its own GameObject while the first copy, marked
		// DontDestroyOnLoad, remains.
		GameObject[] objs = GameObject.FindGameObjectsWithTag("CharacterManager");
		//２つ以上あったら破棄
		if (1 < objs.Length) {
			// Destroy is deferred to the end of the frame, so this copy still runs the hero list
			// setup below.
			Destroy(this.gameObject);
		}
		else
		{
			DontDestroyOnLoad(this.gameObject);
		}
		
		// ヒーローリストの作成
		_InitializeHeroTypeList();
	}
	
	/// <summary>
	/// Each call builds new lists and a new holder object rather than reusing earlier ones, so it
	/// is meant to run once before lookups and AddCharaResource.
	/// </summary>
	public void Initialize()
	{
		m_pCharaResourceObj = new GameObject("CharaResourceList");
		m_pCharaResourceObj.transform.parent = this.transform;
		DontDestroyOnLoad((Object)m_pCharaResourceObj);
		
		m_pCharaResourceList = new List<_CharaResourceInfo>();
		
		// キャラクターのレベル係数情報を取得
		m_pCharaLevelInfoList = new List<CharaLevelInfo>();
		TextAsset jsonData1 = (TextAsset)GlobalVariable.ResourceLoad("data/CharaLevelDataListJson");
		
		// Each JSON file must deserialize to a top-level array; every element is cast to
		// IDictionary and handed to the info constructor, and a non-array result leaves the list
		// null so the loop throws.
		IList jlist1 = Json.Deserialize(jsonData1.text) as IList;
		for(int i = 0 ; i < jlist1.Count ; i++ ) {
			m_pCharaLevelInfoList.Add(new CharaLevelInfo(jlist1[i] as IDictionary));
		}
		
		// キャラクター情報を取得
		m_pCharaInfoList = new List<CharaInfo>();
		// Loaded after the level coefficient list because each entry is linked to its growth data
		// by GetCharaLevelInfo inside this loop; a type missing from that table logs an error and
		// gets null.
		TextAsset jsonData2 = (TextAsset)GlobalVariable.ResourceLoad("data/CharaDataListJson");
		
		IList jlist2 = Json.Deserialize(jsonData2.text) as IList;
		for(int i = 0 ; i < jlist2.Count ; i++ ) {
			// キャラクター情報初期化
			CharaInfo pInfo = new CharaInfo(jlist2[i] as IDictionary);
			// キャラクター情報に成長率を入れる
			pInfo.SetLevelInfo(GetCharaLevelInfo(pInfo.GetCharaType()));
			m_pCharaInfoList.Add(pInfo);
		}

		// キャラクターアニメーション情報を取得
		m_pCharaAnimInfoList = new List<CharaAnimeInfo>();
		TextAsset jsonData3 = (TextAsset)GlobalVariable.ResourceLoad("data/CharaAnimationDataListJson");
		
		IList jlist3 = Json.Deserialize(jsonData3.text) as IList;
		for(int i = 0 ; i < jlist3.Count ; i++ ) {
			m_pCharaAnimInfoList.Add(new CharaAnimeInfo(jlist3[i] as IDictionary));
		}
		
		// キャラクターレベル情報を取得
		m_pHeroLevelInfoList = new List<HeroLevelDataInfo>();
		TextAsset jsonData4 = (TextAsset)GlobalVariable.ResourceLoad("data/HeroDataListJson");
		
		IList jlist4 = Json.Deserialize(jsonData4.text) as IList;
		for(int i = 0 ; i < jlist4.Count ; i++ ) {
			m_pHeroLevelInfoList.Add(new HeroLevelDataInfo(jlist4[i] as IDictionary));
		}
		
		//　テクスチャー管理の作成
		GameObject obj = new GameObject("TextureManagerObj");
		obj.transform.parent = this.transform;
		// Added by type name string; the new TextureManager is initialized immediately and
		// reinitialized again by DestroyCharaResource.
		m_pTextureManager = (TextureManager)obj.AddComponent("TextureManager");
		m_pTextureManager.Initialize();
		
		// シェーダーの作成
		m_pDefaultShader = (Shader)Instantiate(GlobalVariable.ResourceLoad("Shader/QrpgSkinnedMeshShader"));
		m_pInfomationShader = (Shader)Instantiate(GlobalVariable.ResourceLoad("Shader/testShader"));
	}

	// プレイヤーのヒーローデータ
	private void _InitializeHeroTypeList()
	{
		// Sixteen hero types; list position is the index callers pass to GetHeroType, e.g. index 0
		// yields HERO_MASTERKNIGHT and index 15 yields HERO_BAKE.
		m_pHeroTypeList = new List<CharacterType>();
		
		m_pHeroTypeList.Add(CharacterType.HERO_MASTERKNIGHT);
		m_pHeroTypeList.Add(CharacterType.HERO_BARUKYURIA);
		m_pHeroTypeList.Add(CharacterType.HERO_MASTERMAHO);
		m_pHeroTypeList.Add(CharacterType.HERO_MASTERMICHAEL);
		m_pHeroTypeList.Add(CharacterType.HERO_NIGUGURATOFU_1);
		m_pHeroTypeList.Add(CharacterType.HERO_REDDRAGON);
		m_pHeroTypeList.Add(CharacterType.HERO_LEVIATHAN);
		m_pHeroTypeList.Add(CharacterType.HERO_ECHIDNA);
		m_pHeroTypeList.Add(CharacterType.HERO_VALKYRIE);
		m_pHeroTypeList.Add(CharacterType.HERO_NIGUGURATOFU_2);
		m_pHeroTypeList.Add(CharacterType.HERO_ACQUIRE_CHAN);
		m_pHeroTypeList.Add(CharacterType.HERO_WEDDINGANGEL);
		m_pHeroTypeList.Add(CharacterType.HERO_WEDDINGKNIGHT);
		m_pHeroTypeList.Add(CharacterType.HERO_AI);
		m_pHeroTypeList.Add(CharacterType.HERO_KIBA);
		m_pHeroTypeList.Add(CharacterType.HERO_BAKE);
	}
	
	/// <summary>
	/// ヒーローデータの数取得
	/// </summary>
	public int GetHeroTypeNum()
	{
		return m_pHeroTypeList.Count;
	}
	
	/// <summary>
	/// ヒーロータイプを取得
	/// </summary>
	/// <param name='index'>
	/// ヒーローリストの番号
	/// </param>
	public CharacterType GetHeroType(int index)
	{
		// Out-of-range indices, negative or at least the count, yield CHR_NONE instead of
		// throwing.
		if(index < 0 || m_pHeroTypeList.Count <= index) {
			return CharacterType.CHR_NONE;
		}
		
		return m_pHeroTypeList[index];
	}

	/// <summary>
	/// NPCタイプを取得
	/// </summary>
	public bool IsNpcType(CharacterType eType)
	{
		// Ten NPC types are listed; any other value, including hero and PC types, returns false.
		switch(eType) {
		case CharacterType.NPC_AHRIMAN:
		case CharacterType.NPC_DRAGONA:
		case CharacterType.NPC_GOLEM:
		case CharacterType.NPC_KNIGHT:
		case CharacterType.NPC_MAMMY:
		case CharacterType.NPC_ORC:
		case CharacterType.NPC_SAMURAI:
		case CharacterType.NPC_SKELTON:
		case CharacterType.NPC_SUCCUBUS:
		case CharacterType.NPC_WIZARD:
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// ヒーロータイプを取得
	/// </summary>
	public bool IsHeroType(CharacterType eType)
	{
		// Linear scan of the sixteen-entry hero list, so membership follows exactly what
		// _InitializeHeroTypeList added.
		for(int i = 0 ; i < m_pHeroTypeList.Count ; i++) {
			if(m_pHeroTypeList[i] == eType) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// プレイヤーのユニットレベル設定
	/// </summary>
	public void SetUnitLevelInfo(UnitLevelInfo[] pVal)
	{
		// Keeps the caller's array itself, so level changes made through this manager land in that
		// same array.
		m_pUnitLevelList = pVal;
	}

	
	/// <summary>
	/// ユニットのレベルを取得する
	/// </summary>
	public int GetUnitLevel(CharacterType eType)
	{
		// Max is the value used elsewhere here as the count of types, so it is filtered out; every
		// other value, CHR_NONE included, indexes the table directly and needs a matching entry.
		if(CharacterType.Max == eType) {
			return 0;
		}
		
		return m_pUnitLevelList[(int)eType].GetLevel();
	}
	
	/// <summary>
	/// ユニットのレベルを１つ足す
	/// </summary>
	/// <param name='eType'>
	/// ユニットタイプ
	/// </param>
	public void AddUnitLevel(CharacterType eType)
	{
		if(CharacterType.Max == eType) {
			return;
		}
		
		m_pUnitLevelList[(int)eType].AddLevel(1);
	}
	
	/// <summary>
	/// ユニットのレベルを設定する
	/// </summary>
	/// <param name='eType'>
	/// E type.
	/// </param>
	/// <param name='iLevel'>
	/// I level.
	/// </param>
	public void SetUnitLevel(CharacterType eType, int iLevel)
	{
		if(CharacterType.Max == eType) {
			return;
		}

		m_pUnitLevelList[(int)eType].SetLevel(iLevel);
	}

	/// <summary>
	/// 敵のユニットレベル設定
	/// </summary>
	public void SetEnemyUnitLevelInfo(UnitLevelInfo[] pVal)
	{
		m_pEnemyUnitLevelList = pVal;
	}
	
	
	/// <summary>
	/// ユニットのレベルを取得する
	/// </summary>
	public int GetEnemyUnitLevel(CharacterType eType)
	{
		if(CharacterType.Max == eType) {
			return 0;
		}
		
		// Reads the enemy table supplied by SetEnemyUnitLevelInfo, with the same Max guard as the
		// player version.
		return m_pEnemyUnitLevelList[(int)eType].GetLevel();
	}
	
	/// <summary>
	/// ユニットレベル情報
	/// </summary>
	public UnitLevelInfo[] GetEnemyUnitLevel() 
	{
		// Returns the stored array reference itself, not a copy.
		return m_pEnemyUnitLevelList;
	}

	/// <summary>
	/// キャラクターのレベル係数情報を取得
	/// </summary>
	/// <returns>
	/// The chara level info.
	/// </returns>
	/// <param name='eType'>
	/// E type.
	/// </param>
	public CharaLevelInfo GetCharaLevelInfo(CharacterType eType)
	{
		// First match wins; a type missing from the table is logged as an error and null is
		// returned, which Initialize passes straight into SetLevelInfo.
		int	iMax = m_pCharaLevelInfoList.Count;
		for(int i = 0 ; i < iMax ; i ++)
		{
			CharaLevelInfo pInfo = m_pCharaLevelInfoList[i];
			if(pInfo.GetCharaType() == eType) {
                return pInfo;
            }
		}
		
		Debug.LogError("Cannot find CharaLevelInfo : " + eType.ToString());
		return null;
	}

	/// <summary>
	/// キャラクター情報を取得
	/// </summary>
	public CharaInfo GetCharaInfo(CharacterType eType)
	{
		// Returns null without logging for an unknown type, unlike GetCharaLevelInfo; IsFlyType
		// calls into the result directly, so it relies on a match.
		int	iMax = m_pCharaInfoList.Count;
		for(int i = 0 ; i < iMax ; i ++)
		{
			CharaInfo pInfo = m_pCharaInfoList[i];
			
            if(pInfo.GetCharaType() == eType)
                return pInfo;
		}
		
		return null;
	}

	/// <summary>
	/// キャラクターアニメーションデータを取得
	/// </summary>
	public CharaAnimeInfo GetCharaAnimInfo(CharacterType eType)
	{
		int	iMax = m_pCharaAnimInfoList.Count;
		for(int i = 0 ; i < iMax ; i ++)
		{
			CharaAnimeInfo pInfo = m_pCharaAnimInfoList[i];
			if(pInfo.GetCharaType() == eType)
				return pInfo;
		}
		
		return null;
	}
	
	/// <summary>
	/// キャラクターレベル情報を取得する
	/// </summary>
	public HeroLevelDataInfo GetHeroLevelInfo(CharacterType eType)
	{
		// Matches through GetCharacterType, the accessor HeroLevelDataInfo provides; null when no
		// entry matches.
		int	iMax = m_pHeroLevelInfoList.Count;
		for(int i = 0 ; i < iMax ; i ++)
		{
			HeroLevelDataInfo pInfo = m_pHeroLevelInfoList[i];
			if(pInfo.GetCharacterType() == eType)
				return pInfo;
		}
		
		return null;
	}
	
	/// <summary>
	/// キャラクターのリソースプレハブを登録
	/// </summary>
	/// <param name='eType'>
	/// E type.
	/// </param>
	public void AddCharaResource(CharacterType eType)
	{
		// CHR_NONE has no prefab, so it is ignored before any object is created.
		if(eType == CharacterType.CHR_NONE)
			return;
		
		// The shared parent for spawned clones is created on demand here at local z 5; if Create
		// runs first it builds this parent without that offset.
		if(!m_pBaseObj) {
			m_pBaseObj = new GameObject("CharaBaseObject");
			m_pBaseObj.transform.localPosition = new Vector3(0f, 0f, 5.0f);
		}
		
		int	iMax = m_pCharaResourceList.Count;
		// A type already cached keeps its first template, and no second prefab is loaded.
		for(int i = 0 ; i < iMax ; i ++)
		{
			_CharaResourceInfo pInfo = m_pCharaResourceList[i];
			if(pInfo.GetCharaType() == eType)
				return;
		}
		
		GameObject obj = _Create(eType, eType.ToString());
		// The template stays inactive under the holder so that only the clones made by Create
		// appear and run.
		obj.SetActive(false);
		obj.transform.parent = m_pCharaResourceObj.transform;
		obj.transform.localPosition = new Vector3(77777.7f, 7777777.0f, -600.0f);
		_CharaResourceInfo pNewInfo = new _CharaResourceInfo();
		pNewInfo.SetCharaType(eType);
		pNewInfo.SetCharaObject(obj);
		m_pCharaResourceList.Add(pNewInfo);
	}
	
	/// <summary>
	/// キャラクターのリソースを取得する
	/// </summary>
	/// <returns>
	/// The chara resource.
	/// </returns>
	/// <param name='eType'>
	/// E type.
	/// </param>
	public GameObject GetCharaResource(CharacterType eType)
	{
		// Returns the inactive template itself, not a clone; Create instantiates from it. Null
		// when AddCharaResource has not registered the type.
		int	iMax = m_pCharaResourceList.Count;
		for(int i = 0 ; i < iMax ; i ++)
		{
			_CharaResourceInfo pInfo = m_pCharaResourceList[i];
			if(pInfo.GetCharaType() == eType)
				return pInfo.GetCharaObject();
		}
		
		return null;
	}
	
	/// <summary>
	/// キャラクターのリソースを破棄する
	/// </summary>
	public void DestroyCharaResource()
	{
		// Teardown order is templates first, then collision entries for every tracked character,
		// then the per-type lists, then the shared parent, whose destruction also removes any
		// clones still parented under it.
		int	iMax = m_pCharaResourceList.Count;
		for(int i = 0 ; i < iMax ; i ++)
		{
			Destroy(m_pCharaResourceList[i].GetCharaObject());
		}
		m_pCharaResourceList.Clear();
	
		if(m_pCharaList != null) {
			// The slot at CharacterMode.None holds every created character, so each one is removed
			// from collision tracking once.
			for(int i = 0 ; i < m_pCharaList[(int)CharacterMode.None].Count ; i++) {
				CollisionManager.Instance.RemoveCollision(m_pCharaList[(int)CharacterMode.None][i]);
			}
			
			iMax = (int)CharacterType.Max;
			// Clearing and nulling every slot, then the array itself, makes the next Create
			// allocate fresh lists.
			for(int i = 0 ; i < iMax ; i++) {
				if (m_pCharaList[i] != null) {
					m_pCharaList[i].Clear();
				}
				m_pCharaList[i] = null;
			}
		}
		m_pCharaList = null;
		
		if(m_pBaseObj) {
			Destroy(m_pBaseObj);
			m_pBaseObj = null;
		}
		
		// テクスチャーマネージャー
		m_pTextureManager.Initialize();
	}
	
	/// <summary>
	/// 近くのキャラクターを描画する
	/// </summary>
	public GameObject Create(CharacterType eType, string name)
	{
		// Reuses a cached template from AddCharaResource when one exists; otherwise a fresh object
		// is built from the prefab through _Create.
		GameObject obj = GetCharaResource(eType);
		
		if((bool)obj) {
			obj = (GameObject)Instantiate(obj);
		}
		else {
			obj = _Create(eType, name);			
		}

		obj.name = name;
		// Activation is needed because templates are stored inactive and Instantiate copies that
		// inactive state.
		obj.SetActive(true);
		
		if(!m_pBaseObj) {
			m_pBaseObj = new GameObject("CharaBaseObject");
		}
		
		// The local transform is reset to identity under the shared parent, replacing the 180
		// degree Y rotation that _Create applies.
		obj.transform.parent = m_pBaseObj.transform;
		obj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		obj.transform.localRotation = Quaternion.Euler(0.0f, 0, 0.0f);
		obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		
		// m_pCharaList has CharacterType.Max slots indexed by a type's integer value, and the slot
		// at CharacterMode.None also collects every character; all slots are allocated together on
		// the first Create after startup or teardown.
		if(m_pCharaList == null) {
			int iMax = (int)CharacterType.Max;	// キャラクタータイプの数
			m_pCharaList = new List<CharaBaseClass>[iMax];
			
			for(int i = 0 ; i < iMax ; i ++)
			{
				m_pCharaList[i] = new List<CharaBaseClass>();
			}
		}
		
		// Each character is recorded twice, in the all-characters slot and in its own type slot;
		// ReleaseCharacter removes it from both.
		m_pCharaList[(int)CharacterMode.None].Add(obj.GetComponent<CharaBaseClass>());
		m_pCharaList[(int)eType].Add(obj.GetComponent<CharaBaseClass>());

		return obj;
	}

	/// <summary>
	/// キャラクター生成
	/// </summary>
	public GameObject _Create(CharacterType eType, string name)
	{
		// Maps each supported character type to a prefab path; a type with no case here leaves the
		// path empty.
		string strPath = string.Empty;
		switch (eType)
		{
			case CharacterType.PC_KNIGHT:
				strPath = "prefab/character/pc_knight";
				break;
			
			case CharacterType.PC_ARCHER:
				strPath = "prefab/character/pc_cupid";			// 天使
				break;
			
			case CharacterType.PC_GOLEM:
				strPath = "prefab/character/pc_golem";
				break;
			
			case CharacterType.PC_DRAGONAR:
				strPath = "prefab/character/pc_dragonar";
				break;
				
			case CharacterType.PC_WIZARD:
				strPath = "prefab/character/pc_wizard";
				break;
			
			case CharacterType.PC_SUCCUBUS:
				strPath = "prefab/character/pc_succubus";
				break;
			
			case CharacterType.PC_CARBUNCLE:
				strPath = "prefab/character/pc_carbuncle";
				break;

			case CharacterType.PC_FAIRY:
				strPath = "prefab/character/pc_fairy";
				break;

			case CharacterType.PC_MAID:
				strPath = "prefab/character/pc_maid";
				break;
			
			case CharacterType.PC_SLIME:
				strPath = "prefab/character/pc_slime";
				break;
			
			// NPC
			case CharacterType.NPC_AHRIMAN:
				strPath = "prefab/character/npc_ahriman";
				break;
			
			case CharacterType.NPC_DRAGONA:
				strPath = "prefab/character/npc_dragona";
				break;

			case CharacterType.NPC_GOLEM:
				strPath = "prefab/character/npc_golem";
				break;
			
			case CharacterType.NPC_KNIGHT:
				strPath = "prefab/character/npc_knight";
				break;
			
			case CharacterType.NPC_MAMMY:
				strPath = "prefab/character/npc_mammy";
				break;

			case CharacterType.NPC_ORC:
				strPath = "prefab/character/npc_orc";
				break;

			case CharacterType.NPC_SAMURAI:
				strPath = "prefab/character/npc_samurai";
				break;

			case CharacterType.NPC_SKELTON:
				strPath = "prefab/character/npc_skelton";
				break;
			
			case CharacterType.NPC_SUCCUBUS:
				strPath = "prefab/character/npc_succubus";
				break;
			
			case CharacterType.NPC_WIZARD:
				strPath = "prefab/character/npc_wizard";
				break;
				
			// ヒーロー
			case CharacterType.HERO_MASTERKNIGHT:
				strPath = "prefab/character/hero_01";				// マスターナイト(男)
				break;
			
			case CharacterType.HERO_BARUKYURIA:
				strPath = "prefab/character/hero_02"; 				// バルキュリア(女)
				break;

			case CharacterType.HERO_MASTERMAHO:
				strPath = "prefab/character/hero_03"; 				// マスター魔法使い(男)
				break;
				
			case CharacterType.HERO_MASTERMICHAEL:
				strPath = "prefab/character/hero_04"; 				// マスターミカエル(男)
				break;
				
			case CharacterType.HERO_NIGUGURATOFU_1:
				strPath = "prefab/character/hero_05"; 				// ニグラス(男)
				break;
				
			case CharacterType.HERO_REDDRAGON:
				strPath = "prefab/character/hero_06"; 				// レッドドラゴン(男)
				break;
				
			case CharacterType.HERO_LEVIATHAN:
				strPath = "prefab/character/hero_07"; 				// レヴィアタン(男)
				break;
				
			case CharacterType.HERO_ECHIDNA:
				strPath = "prefab/character/hero_08"; 				// エキドナ(女)
				break;
				
			case CharacterType.HERO_VALKYRIE:
				strPath = "prefab/character/hero_09"; 				// ヴァルキリー(女)
				break;
				
			case CharacterType.HERO_NIGUGURATOFU_2:
				strPath = "prefab/character/hero_10"; 				// ニグラス(女)
				break;
				
			case CharacterType.HERO_ACQUIRE_CHAN:
				strPath = "prefab/character/hero_11";				// アクアリーちゃん(女)
				break;
				
			case CharacterType.HERO_WEDDINGANGEL:
				strPath = "prefab/character/hero_12";				// ウェディングエンジェル(女)
				break;
				
			case CharacterType.HERO_WEDDINGKNIGHT:
				strPath = "prefab/character/hero_13";				// ウェディングナイト(男)
				break;
				
			case CharacterType.HERO_AI:
				strPath = "prefab/character/hero_14";				// AI(女)
				break;
				
			case CharacterType.HERO_KIBA:
				strPath = "prefab/character/hero_15";				// キバ(男)
				break;
				
			case CharacterType.HERO_BAKE:
				strPath = "prefab/character/hero_16";				// バケオ(男)
				break;
		}
		
		GameObject obj = (GameObject)GlobalVariable.ResourceLoad(strPath);
		if(obj == null) {
			obj = null;
		}
		
		// The loaded prefab is instantiated here, so both template creation and the direct path in
		// Create work on a copy, never on the loaded asset.
		GameObject src = (GameObject)Instantiate(obj);
		src.name = name;
		src.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		// Faces 180 degrees around Y on creation; Create overwrites this with a zero local
		// rotation once the object is parented.
		src.transform.localRotation = Quaternion.Euler(0.0f, 180f, 0.0f);
		src.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	
		// The prefab must carry a CharaBaseClass component, which is initialized with the type and
		// given its default shader before the object is returned.
		CharaBaseClass pCharaClass = src.GetComponent<CharaBaseClass>();
		pCharaClass.Initialize(eType);
		pCharaClass.SetDefaultShader();

		return src;
	}
	
	/// <summary>
	/// Indexes m_pCharaList directly, so it needs a Create since the last DestroyCharaResource;
	/// each removal happens only when the object is present in that list, then the GameObject is
	/// destroyed.
	/// </summary>
	public void ReleaseCharacter(CharaBaseClass baseClass)
	{
		int eType = (int)baseClass.GetCharaType();
		// モ−ドのリストから削除
		int iIndex = m_pCharaList[(int)CharacterMode.None].IndexOf(baseClass);
		if(iIndex >= 0)
		{
			m_pCharaList[(int)CharacterMode.None].RemoveAt(iIndex);
		}
		
		iIndex = m_pCharaList[(int)eType].IndexOf(baseClass);
		if(iIndex >= 0)
		{
			m_pCharaList[(int)eType].RemoveAt(iIndex);
		}
		Destroy(baseClass.gameObject);
	}
	
	/// <summary>
	/// アイコンファイル作成
	/// </summary>
	public string CreateIconFileName(CharacterType eCharaType, int iLevel)
	{
		string filename = string.Empty;
		string directryName = string.Empty;
		string fileNumbetName = string.Empty;
		
		// Default name, returned unchanged with no directory when the type is CHR_NONE.
		filename = "icon_blankb";
		switch(eCharaType) {
		case CharacterType.PC_CARBUNCLE:
			filename = "icon_pc_carbuncle_";
			
			break;
		case CharacterType.PC_ARCHER:
			filename = "icon_pc_archer_";
			
			break;
		case CharacterType.PC_KNIGHT:
			filename = "icon_pc_knight_";
			
			break;
		case CharacterType.PC_SUCCUBUS:
			filename = "icon_pc_succubus_";
			
			break;
		case CharacterType.PC_GOLEM:
			filename = "icon_pc_golem_";
			
			break;
		case CharacterType.PC_WIZARD:
			filename = "icon_pc_wizard_";
			
			break;
		case CharacterType.PC_DRAGONAR:
			filename = "icon_pc_dragonar_";
			
			break;
		case CharacterType.PC_FAIRY:
			filename = "icon_pc_fairy_";
			
			break;
			
		// NPC
		case CharacterType.NPC_AHRIMAN:
			filename = "icon_npc_ahriman_";
			
			break;
		case CharacterType.NPC_DRAGONA:
			filename = "icon_npc_dragona_";
			
			break;
		case CharacterType.NPC_GOLEM:
			filename = "icon_npc_golem_";
			
			break;
		case CharacterType.NPC_KNIGHT:
			filename = "icon_npc_knight_";
			
			break;
		case CharacterType.NPC_MAMMY:
			filename = "icon_npc_mammy_";
			
			break;
		case CharacterType.NPC_ORC:
			filename = "icon_npc_orc_";
			
			break;
			
		case CharacterType.NPC_SAMURAI:
			filename = "icon_npc_samurai_";
			
			break;
		case CharacterType.NPC_SKELTON:
			filename = "icon_npc_skelton_";
			
			break;
		case CharacterType.NPC_SUCCUBUS:
			filename = "icon_npc_succubus_";
			
			break;
		case CharacterType.NPC_WIZARD:
			filename = "icon_npc_wizard_";
			
			break;
		
		// Hero
		case CharacterType.HERO_MASTERKNIGHT:					// マスターナイト(男)
			filename = "icon_hero_01";
			break;
		
		case CharacterType.HERO_BARUKYURIA:						// バルキュリア(女)
			filename = "icon_hero_02";
			break;
	
		case CharacterType.HERO_MASTERMAHO:						// マスター魔法使い(男)
			filename = "icon_hero_03";
			break;
			
		case CharacterType.HERO_MASTERMICHAEL:					// マスターミカエル(男)
			filename = "icon_hero_04";
			break;
			
		case CharacterType.HERO_NIGUGURATOFU_1:					// ニグラス(男)
			filename = "icon_hero_05";
			break;
			
		case CharacterType.HERO_REDDRAGON:						// レッドドラゴン(男)
			filename = "icon_hero_06";
			break;
			
		case CharacterType.HERO_LEVIATHAN:						// レヴィアタン(男)
			filename = "icon_hero_07";
			break;
			
		case CharacterType.HERO_ECHIDNA:						// エキドナ(女)
			filename = "icon_hero_08";
			break;
			
		case CharacterType.HERO_VALKYRIE:						// ヴァルキリー(女)
			filename = "icon_hero_09";
			break;
			
		case CharacterType.HERO_NIGUGURATOFU_2:					// ニグラス(女)
			filename = "icon_hero_10";
			break;
			
		case CharacterType.HERO_ACQUIRE_CHAN:					// アクアリーちゃん(女)
			filename = "icon_hero_11";
			break;
			
		case CharacterType.HERO_WEDDINGANGEL:					// ウェディングエンジェル(女)
			filename = "icon_hero_12";
			break;
			
		case CharacterType.HERO_WEDDINGKNIGHT:					// ウェディングナイト(男)
			filename = "icon_hero_13";
			break;
			
		case CharacterType.HERO_AI:								// AI(女)
			filename = "icon_hero_14";
			break;
			
		case CharacterType.HERO_KIBA:							// キバ(男)
			filename = "icon_hero_15";
			break;
			
		case CharacterType.HERO_BAKE:							// バケオ(男)
			filename = "icon_hero_16";
			break;

		case CharacterType.EX_KUMA:
			filename = "icon_ex_kuma_";
			break;
		}
		
		// Directory and numeric suffix depend on the type group: heroes get no suffix, NPCs and
		// EX_KUMA a fixed 01, and every other type a two-digit suffix derived from the level.
		if (eCharaType != CharacterType.CHR_NONE) {
			if (IsHeroType(eCharaType)) {
				directryName = "HERO/";
			} else if (IsNpcType(eCharaType)) {
				directryName = "NPC/";
				fileNumbetName = "01";
			} else if (eCharaType == CharacterType.EX_KUMA) {
				directryName = "EX/";
				fileNumbetName = "01";
			} else {
				directryName = "PC/";
				// Suffix steps every three levels: levels 0 to 2 give 01, and level 7 gives 7 / 3
				// + 1 = 3, so a PC knight at level 7 becomes NewIcon/PC/icon_pc_knight_03.
				fileNumbetName = ((iLevel / 3) + 1).ToString("d2");
			}
			
			// For example HERO_KIBA becomes NewIcon/HERO/icon_hero_15, and NPC_ORC becomes
			// NewIcon/NPC/icon_npc_orc_01.
			filename = "NewIcon/" + directryName + filename + fileNumbetName;
		}
		
		return filename;
	}
	
	
	/// <summary>
	/// 情報用アイコンファイル作成
	/// </summary>
	public string GetInfoIconFileName(CharacterType eType, int iLevel)
	{
		// Produces a bare name with no directory; heroes use their name as is, while every other
		// type gets the level suffix below.
		string	filename = string.Empty;

		switch(eType)
		{
		case CharacterType.PC_CARBUNCLE:
			filename = "carbuncle_";
			
			break;
		case CharacterType.PC_ARCHER:
			filename = "archer_";
			
			break;
		case CharacterType.PC_KNIGHT:
			filename = "knight_";
			
			break;
		case CharacterType.PC_SUCCUBUS:
			filename = "succubus_";
			
			break;
		case CharacterType.PC_GOLEM:
			filename = "golem_";
			
			break;
		case CharacterType.PC_WIZARD:
			filename = "wizard_";
			
			break;
		case CharacterType.PC_DRAGONAR:
			filename = "dragonar_";
			
			break;
		case CharacterType.PC_FAIRY:
			filename = "fairy_";
			
			break;
			
		case CharacterType.HERO_MASTERKNIGHT:					// マスターナイト(男)
			filename = "hero_01";
			break;
		
		case CharacterType.HERO_BARUKYURIA:						// バルキュリア(女)
			filename = "hero_02";
			break;
	
		case CharacterType.HERO_MASTERMAHO:						// マスター魔法使い(男)
			filename = "hero_03";
			break;
			
		case CharacterType.HERO_MASTERMICHAEL:					// マスターミカエル(男)
			filename = "hero_04";
			break;
			
		case CharacterType.HERO_NIGUGURATOFU_1:					// ニグラス(男)
			filename = "hero_05";
			break;
			
		case CharacterType.HERO_REDDRAGON:						// レッドドラゴン(男)
			filename = "hero_06";
			break;
			
		case CharacterType.HERO_LEVIATHAN:						// レヴィアタン(男)
			filename = "hero_07";
			break;
			
		case CharacterType.HERO_ECHIDNA:						// エキドナ(女)
			filename = "hero_08";
			break;
			
		case CharacterType.HERO_VALKYRIE:						// ヴァルキリー(女)
			filename = "hero_09";
			break;
			
		case CharacterType.HERO_NIGUGURATOFU_2:					// ニグラス(女)
			filename = "hero_10";
			break;
			
		case CharacterType.HERO_ACQUIRE_CHAN:					// アクアリーちゃん(女)
			// The one hero whose info icon name does not follow the hero_NN numbering.
			filename = "acquirechan_01";
			break;
			
		case CharacterType.HERO_WEDDINGANGEL:					// ウェディングエンジェル(女)
			filename = "hero_12";
			break;
			
		case CharacterType.HERO_WEDDINGKNIGHT:					// ウェディングナイト(男)
			filename = "hero_13";
			break;
			
		case CharacterType.HERO_AI:								// AI(女)
			filename = "hero_14";
			break;
			
		case CharacterType.HERO_KIBA:							// キバ(男)
			filename = "hero_15";
			break;
			
		case CharacterType.HERO_BAKE:							// バケオ(男)
			filename = "hero_16";
			break;
		}
		
		string getIconFileName = string.Empty;
		
		if(IsHeroType(eType))
		{
			getIconFileName = filename;
		}
		else
		{
			// Same level-to-suffix rule as CreateIconFileName: PC_FAIRY at level 3 gives fairy_
			// plus (3 / 3) + 1 = 2, so fairy_02.
			getIconFileName = filename + ((iLevel / 3) + 1).ToString("d2");
		}
		
		return getIconFileName;
	}
	
	/// <summary>
	/// 指定したキャラクターの数を取得
	/// </summary>
	public int GetCharaCount(CharacterType eType)
	{
		// Zero before the first Create or after DestroyCharaResource, while the list array is
		// null.
		if(m_pCharaList == null) {
			return 0;
		}

		// All maps to the aggregate slot at CharacterMode.None; any other value reads that type's
		// own slot.
		if (eType == CharacterType.All) {
			return m_pCharaList[(int)CharacterMode.None].Count;
		}
	
		return m_pCharaList[(int)eType].Count;
	}
	
	/// <summary>
	/// 指定した敵キャラクターの数を取得
	/// </summary>
	public int GetEnemyCharaCount(bool bIsAlive)
	{
		int	iMax = 0;
		
		if(m_pCharaList == null) {
			return 0;
		}
		
		// Counts entries in the list at slot 6 whose mode is Enemy; with bIsAlive true dead ones
		// are skipped, so three enemies with one dead gives 2, or 3 when bIsAlive is false.
		for(int i = 0 ; i < m_pCharaList[6].Count ; i++) {
			if(m_pCharaList[6][i].GetCharacterMode() == CharacterMode.Enemy) {
				if(bIsAlive == true && m_pCharaList[6][i].IsDead() == true) {
					continue;
				}
				
				iMax++;
			}
		}
		
		return iMax;
	}

	/// <summary>
	/// 指定したキャラクターを取得
	/// </summary>
	public CharaBaseClass GetChara(CharacterType eType, int index)
	{
		// Null only when no list exists; the index is not checked here, so it must be below
		// GetCharaCount for the same type or the list indexer throws.
		if(m_pCharaList == null) {
			return null;
		}
		
		if (eType == CharacterType.All) {
			return m_pCharaList[(int)CharacterMode.None][index];
		}
		
		return m_pCharaList[(int)eType][index];
	}
	
	/// <summary>
	/// キャラクターが飛んでいるかを確認
	/// </summary>
	public bool IsFlyType(CharacterType eType)
	{
		// false : 飛んでいない
		// true  : 飛んでいる
		
		return (GetCharaInfo(eType).GetSkyMode() == CharaGaitType.Normal) ? false : true;
	}
	
	/// <summary>
	/// 停止させる
	/// </summary>
	public void SendCharacterAllStop(bool bVal)
	{
		// Broadcasts to every tracked character through the aggregate slot: true calls
		// inuOnAllStop, false calls inuOnResetAllStop.
		if(m_pCharaList == null) {
			return;
		}

		for(int i = 0 ; i < m_pCharaList[(int)CharacterMode.None].Count ; i ++)
		{
			if(bVal == false)
			{
				m_pCharaList[(int)CharacterMode.None][i].inuOnResetAllStop();
			}
			else
			{
				m_pCharaList[(int)CharacterMode.None][i].inuOnAllStop();
			}
		}
	}
	
	/// <summary>
	/// 分解フラグの変更
	/// </summary>
	public void SendCharacterBreakDownAllStop(bool bVal)
	{
		// Same broadcast pattern as SendCharacterAllStop, applied to the break-down stop flag.
		if(m_pCharaList == null) {
			return;
		}

		for(int i = 0 ; i < m_pCharaList[(int)CharacterMode.None].Count ; i ++)
		{
			if(bVal == false)
			{
				m_pCharaList[(int)CharacterMode.None][i].inuOnResetBreakDownAllStop();
			}
			else
			{
				m_pCharaList[(int)CharacterMode.None][i].inuOnBreakDownAllStop();
			}
		}
	}

	/// <summary>
	/// 待機時間設定
	/// </summary>
	public int CalculationWaitTime(int iLevel)
	{
		// Default for levels of 20 and above; lower levels are replaced by the two branches below.
		int iWaitTime = 150;

		// 10レベルまでは、レベルに比例して待機時間を設定する
		if(iLevel <= 10) {
			// Five per level up to level 10: level 4 gives 20, level 10 gives 50, and zero or
			// negative levels give zero or less.
			iWaitTime = iLevel * 5;
		}
		// 10レベル以降は、レベルが上がるにつれ、待機時間を伸ばすようにする
		else if(10 < iLevel && iLevel < 20){
			// Ten more per level past 10: level 11 gives 60 and level 19 gives 140, just below the
			// 150 returned from level 20 on.
			iWaitTime  = 50 + (((iLevel - 10) * 10));
		}

		return iWaitTime;
	}

	/// <summary>
	/// ヒーローが待機しているかを確認
	/// </summary>
	public bool IsHeroWaitTime(CharacterType eType)
	{
		// Reads the level through the cached static field rather than the Instance getter, so that
		// field must already hold the manager.
		int iLevel = instance.GetUnitLevel(eType);
		int iWaitTime = CalculationWaitTime(iLevel + 1);

		HeroInfo pInfo = GlobalVariable.Instance.GetPossessHeroData(eType);
		// False when the hero is not owned or has no stored end time.
		if(pInfo == null) {
			return false;
		}

		if(pInfo.GetWaitTime() == null) {
			return false;
		}

		// The stored value is a DateTime in ToBinary form kept as a decimal string, and long.Parse
		// throws on anything else; the hero counts as waiting while the current game time is
		// before that moment.
		System.DateTime dtLeaveTime = System.DateTime.FromBinary(long.Parse(pInfo.GetWaitTime()));
		if(GlobalVariable.Instance.GetNowTime() < dtLeaveTime) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// 現在編成しているヒーローが待機状態かを確認
	/// </summary>
	public bool IsNowSetHeroWaitTime()
	{
		// 現在編成しているヒーローを確認する
		for(int i = 0 ; i < GlobalVariable.Instance.GetEmployUnitDataNum() ; i++)
		{
			UnitInfo pInfo = GlobalVariable.Instance.GetEmployUnitData(i);
			// Only the first hero found among the employed units decides the result; later heroes
			// are not checked.
			if(Instance.IsHeroType(pInfo.GetCharacterType())) {
				return IsHeroWaitTime(pInfo.GetCharacterType());
			}
		}

		return false;
	}

	/// <summary>
	/// 待機時間の計算
	/// </summary>
	public System.TimeSpan GetWaitTimeDate(CharacterType eType, int iBoost = 1)
	{
		// The result is the stored end time minus the current game time, so it turns negative once
		// the wait is over; the hero must be owned and have a stored time, or this call throws.
		HeroInfo _HeroInfo = GlobalVariable.Instance.GetPossessHeroData(eType);

		// 保存されている待機終了時刻を取得する
		System.DateTime dBefore = System.DateTime.FromBinary(long.Parse(_HeroInfo.GetWaitTime()));
		
		// 現在の時刻を取得
		// ブーストによる変化は実装なし
		System.TimeSpan dAfter = dBefore.Subtract(GlobalVariable.Instance.GetNowTime());

		return dAfter;
	}
	
	/// <summary>
	/// キャラクターのAI見直し処理
	/// </summary>
	public void SendCharacterAiRenewal(bool bFallCheck = false)
	{
		if(m_pCharaList == null) {
			return;
		}

		for(int i = 0 ; i < m_pCharaList[(int)CharacterMode.None].Count ; i ++)
		{
			CharaBaseClass pBaseClass = m_pCharaList[(int)CharacterMode.None][i];
			// Unity's overloaded truth test also skips entries whose objects were destroyed but
			// are still in the list.
			if(!pBaseClass) {
				continue;
			}
			
			// bFallCheck chooses between the ordinary AI refresh and the fall-specific one, for
			// every character alike.
			if(!bFallCheck) {
				pBaseClass.inuOnAiRenewal();
			} else {
				pBaseClass.inuOnAiRenewalToFall();
			}
		}
	}
	
	/// <summary>
	/// キャラクターの補正完了
	/// </summary>
	public void CharacterCorrectionSetting()
	{
		if(m_pCharaList == null) {
			return;
		}

		for(int i = 0 ; i < m_pCharaList[(int)CharacterMode.None].Count ; i ++)
		{
			CharaBaseClass pBaseClass = m_pCharaList[(int)CharacterMode.None][i];
			// Dead characters keep their icons as they are; only living ones get the icon
			// correction.
			if(pBaseClass.IsDead()) {
				continue;
			}

			// アイコンの補正完了
			pBaseClass.CorrectionIconSetting();
		}
	}
	
	//--------------------------------------------------------
	// 各キャラクターの処理
	//--------------------------------------------------------
	/// <summary>
	/// 各キャラクターの処理開始
	/// </summary>
	public void UpdateCharacter()
	{
		if(m_pCharaList == null) {
			return;
		}

		// Calls Process on each tracked character in list order, which follows the order of Create
		// calls because removals keep the rest in place.
		for(int i = 0 ; i < m_pCharaList[(int)CharacterMode.None].Count ; i ++)
		{
			CharaBaseClass pBaseClass = m_pCharaList[(int)CharacterMode.None][i];
			pBaseClass.Process();
		}
	}
	
	/// <summary>
	/// テクスチャーマネージャーを取得
	/// </summary>
	public TextureManager GetTextureManager()
	{
		return m_pTextureManager;
	}
	
	// キャラクターのアニメーション速度を設定
	public void SetAnimationSpeed(float fVal)
	{
		if(m_pCharaList == null) {
			return;
		}
		
		// Applies one speed value to every character tracked right now; it is not stored, so
		// characters created later do not receive it.
		for(int i = 0 ; i < m_pCharaList[(int)CharacterMode.None].Count ; i ++)
		{
			m_pCharaList[(int)CharacterMode.None][i].SetAnimationSpeed(fVal);
		}
	}
	
	/// <summary>
	/// キャラクター表示用のシェーダーを取得
	/// </summary>
	public Shader GetDefaultShader()
	{
		return m_pDefaultShader;
	}
	
	/// <summary>
	/// 戦闘する時に必要なパラメーターを描画時に使うシェーダーを取得
	/// </summary>
	public Shader GetInfomationShader()
	{
		return m_pInfomationShader;
	}

	/// <summary>
	/// キャラクターのリソース情報
	/// </summary>
	private struct _CharaResourceInfo
	{
		/// <summary>
		/// As a struct, entries are copied when read from the list, so setters only affect a local
		/// copy; AddCharaResource fills a local and then adds it.
		/// </summary>
		CharacterType	m_eType;		// キャラクタータイプ
		GameObject		m_pObj;			// リソースのオブジェクト

		public CharacterType GetCharaType()
		{
			return m_eType;
		}

		public void SetCharaType(CharacterType eType)
		{
			m_eType = eType;
		}

		public GameObject GetCharaObject()
		{
			return m_pObj;
		}

		public void SetCharaObject(GameObject obj)
		{
			m_pObj = obj;
		}
	}
}
