/*
 * Queues asset bundle requests and loads them one at a time over the network, handing each loaded
 * asset to the caller's callback. LoadData appends a LoadItem to m_pLoadRequestList. Each frame,
 * Update looks at the head of the list, removes it once its coroutine has set bIsLoad, and starts
 * LoadStreamingAssets for the next head. Only the head is ever started, so at most one download
 * runs at a time, which lets the coroutine share m_iErrorCount. Initialize must run before
 * LoadData, since it creates the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// AssetBundleManager.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	/// <summary>
	/// One queued request. Update sets bIsLoading when its coroutine starts, and the coroutine sets
	/// bIsLoad when it is done, whether it succeeded or not.
	/// </summary>
	public class LoadItem{
		public bool bIsLoad = false;
		public bool bIsLoading = false;
		public bool bMusic   = false;
		public int iVersion = 1;
		public string url;
		public string itemName  = "";
		public string assetFileName  = "";
		public UnityEngine.Object pObject = null;
		public onLoadComplete pCallback = null;
	}
	/// <summary>
	/// Receives the caller's own pObject back, together with the instantiated asset, or null when
	/// loading failed.
	/// </summary>
	public delegate void onLoadComplete ( UnityEngine.Object pObject , UnityEngine.Object pLoadData );

	protected static AssetBundleManager instance;	
	private	List<LoadItem> m_pLoadRequestList;
	private	int				m_iErrorCount;
	public AssetBundleManager(){
		
	}
	public static  AssetBundleManager Instance{
		get{
				if(instance == null){
					instance  = (AssetBundleManager)FindObjectOfType(typeof (AssetBundleManager));
					if ( instance == null) {
						DebugLog.LogError("AssetBundleManager Instance Error");
					}
				}
				return instance;
		}
	}
	/// <summary>
	/// When more than one object carries the AssetBundleManager tag, this one is destroyed;
	/// Initialize still runs because Destroy takes effect later.
	/// </summary>
	private void Awake() {
		GameObject[]		Objs = null;
		Objs = GameObject.FindGameObjectsWithTag( "AssetBundleManager" );

		if ( Objs.Length > 1 ) {
			Destroy( gameObject );
		}
		else {
			DontDestroyOnLoad ( gameObject );
		}
		this.Initialize();
	}

	//初期化
	public void Initialize () {
		// Replaces the queue, so calling it again drops every pending request.
		m_pLoadRequestList = new List<LoadItem>();
	}

	/// <summary>
	/// Loads the data.
	/// </summary>
	/// <param name="name">Name.</param>
	/// <param name="assetType">Asset type.</param>
	/// <param name="pObject">P object.</param>
	/// <param name="iVersion">I version.</param>
	/// <param name="bMusic">If set to <c>true</c> b music.</param>
	/// <param name="Callback">Callback.</param>
	public void LoadData(string name , string assetType , UnityEngine.Object pObject , int iVersion , bool bMusic , onLoadComplete Callback){
		// The bundle file name is built from assetType, e.g. "Chara" gives
		// "Chara.android.unity3d"; name is the asset looked up inside that bundle.
		string  assetFileName  = "" ;
		assetFileName = assetType + ".android.unity3d";
		string url = "jar:file://" + Application.dataPath + "!/assets/" + assetFileName;
		url = "https://asset-storage.example/asset/Android/" + assetFileName;
		LoadItem pItem = new LoadItem();
		pItem.bIsLoad = false;
		pItem.bIsLoading = false;
		pItem.bMusic = bMusic;
		pItem.itemName = name;
		pItem.assetFileName  = assetFileName ;
		pItem.url = url;
		pItem.iVersion = iVersion;
		pItem.pObject = pObject;
		pItem.pCallback = Callback;

		m_pLoadRequestList.Add ( pItem );
	}


	/// <summary>
	/// Loads the streaming assets.
	/// </summary>
	/// <returns>The streaming assets.</returns>
	/// <param name="pLoadItem">P load item.</param>
	public IEnumerator LoadStreamingAssets(LoadItem pLoadItem , int version = 1)
    {
		// Up to three failures are retried: errors one to three continue the loop and the fourth
		// gives up, so there are at most four attempts.
		m_iErrorCount = 0;
		while(true){
		DebugLog.Log("AssetBundleUrl: "+pLoadItem.url);
		DebugLog.Log("AssetBundle LoadItem: "+pLoadItem.itemName);
		while (!Caching.ready)
			yield return null;
		// Uses the cached bundle when it matches version and downloads it otherwise.
		var www = WWW.LoadFromCacheOrDownload(pLoadItem.url, version);
		yield return www;

		if (null != www.error )
		{
			Debug.LogError("WWWダウンロードにエラーがありました:" + www.error);
			if(null != pLoadItem.itemName){
				if ( ++m_iErrorCount <= 3){
					www.Dispose();
					www = null;
					continue;
				}
				pLoadItem.bIsLoad = true;
				if ( null != pLoadItem.pCallback ) {
					pLoadItem.pCallback(pLoadItem.pObject , null);
				}
			}
		}
		else
		{
			var bundle = www.assetBundle;
			if (null != pLoadItem.itemName && null != pLoadItem.pCallback)
			{
				UnityEngine.Object pObj = bundle.Load(pLoadItem.itemName);
				if ( null != pObj) {
					pObj = UnityEngine.Object.Instantiate(pObj);
				}
				else {
					// A missing asset is retried like a download error; after the fourth miss the
					// callback receives null.
					if ( ++m_iErrorCount <= 3){
						bundle.Unload(true);
						www.Dispose();
						www = null;
						continue;
					}
				}
				pLoadItem.pCallback(pLoadItem.pObject , pObj);
			}
			bundle.Unload(true);
		}
		//AssetBundle Process end
		www.Dispose();
		www = null;

		pLoadItem.bIsLoad = true;

		DebugLog.Log("DownloadAndCache end");

		break;
		}
	}

	// Update is called once per frame
	public void Update () {		
		if ( null == m_pLoadRequestList ) {
			return;
		}
		if ( 0 < m_pLoadRequestList.Count ) {
			if ( true == m_pLoadRequestList[0].bIsLoad ) {
				m_pLoadRequestList.RemoveAt ( 0 );
			}
			else if ( true == m_pLoadRequestList[0].bIsLoading ) {
				return;
			}
			if ( 0 < m_pLoadRequestList.Count ) {
				m_pLoadRequestList[0].bIsLoading = true;
				StartCoroutine(LoadStreamingAssets(m_pLoadRequestList[0] , m_pLoadRequestList[0].iVersion));
			}
		}
	}
	public int GetLoadStackNum () {
		if ( null == m_pLoadRequestList ) {
			return 0;
		}
		return m_pLoadRequestList.Count;
	}
}
