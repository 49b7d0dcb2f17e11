/*
 * Drives a startup loading screen through a per-frame state machine. Start caches the effect and
 * fade singletons, hides the persistent "Loading" object and queues FadeIn. Update then fades in,
 * waits out the logo, darkens the texture to black, shows the loading UI, and starts loading
 * "Title" with activation held until the effect manager reports its async load done.
 */
using UnityEngine;
using System.Collections;

public class LoadManager : MonoBehaviour
{
	private enum State
	{
		None = 0			,	//ă˘ă¤ăă ăŞă

		FadeIn				,	//ăăŁăźăă¤ă³
		Init				,	//ĺćĺ
		Wait				,	//ĺćĺĺž
		Fade				,	//ăăŁăźăă˘ăŚă
		End					,	//çľäş
	};

	State mState = State.None;		//çžĺ¨ăŽçść
	private bool mLoaded = false;	//ă­ăźăă§ăăăďź
	private float StartTime;		//ă­ăźăĺŚçéĺ§ćé

	private int mLogoTime = 60;	//ă­ă´čĄ¨ç¤şćé

	//ă­ăźăä˝ćĽ­çść
	UILabel m_LoadTimeLabel;

	//é¸ćç¨ă¨ăă§ăŻăă­ăźăă¨ã¨ăă§ăŻăă­ăźăăŻăŠăš
	private EffectLoadManager m_EffectLoadMng;

	//ăă§ă¤ăç˝ć˝ăă˘ăă˝ăź
	private FadeManager mFadeMng;


	//ăă­ăżă¤ă ă¨ăă§ăŻăç­ăŽćĺ ąă čĄ¨ç¤şăăă˘ăăˇă§ă³
	UITexture mTexture;


	//ăă­ăźăRoot
	GameObject m_pLoadingObj;


	//ăżă¤ăăŤçťé˘ăă­ăźăă«ç§ťčĄăăăăŽăăăă°
	bool m_bAppLoad = false;
	AsyncOperation m_pLoadAsync = null;

	/*
	 * description 
	 * 	çćăŽăżĺ¨ăŤçťé˘ăč¨­ĺŽ
	 * date
	 * 	2016/10/06
	 */
	void Start()
	{
		//ă¨ăă§ăŻăă­ăźăç˘şčŞçšćĺ¨ä˝ĺŁç¨ćĺ ąăŤć¸ĺżé­ć¸č¨é˘ć°čżŠä˝ć
		m_EffectLoadMng = EffectLoadManager.Instance;
		m_EffectLoadMng.FirstLoadInit();

		//ç˝ć˝ăă˘ăŚă
		mFadeMng = FadeManager.Instance;

		//čĽĺ¨ç˛Źç˝ĺ˘ç
		mTexture = GameObject.Find("UI/Camera/Anchor/Texture").GetComponent<UITexture>();

		//ć¨Čăčžć˘Ż
		m_pLoadingObj = GameObject.Find("Loading").gameObject;
		m_pLoadingObj.SetActive (false);
		// Keeping this object across scene loads lets the loading UI stay on screen while "Title"
		// loads.
		DontDestroyOnLoad(m_pLoadingObj);

		//ç˝ć˝ĺŚç
		mFadeMng.StartBlackFadeOut(0.0f);

		//ăżă¤ăăŤă­ăţäžżç¸čłéĺă
		mState = State.FadeIn;
	}

	//ć´Çđ°
	void Update()
	{
		switch ( mState )
		{
		case State.None:
			// m_bAppLoad is set only after m_pLoadAsync is assigned in End, so the handle is not
			// null here.
			if( m_bAppLoad && m_EffectLoadMng.IsLoadAsync() )
			{
				m_pLoadAsync.allowSceneActivation = true;
			}
			break;
		case State.FadeIn:
			mFadeMng.StartBlackFadeIn(1.0f);
			mState = State.Init;
			break;
		case State.Init://ăă§ă¤ăĺşăĺžă¤çˇ
			if( mFadeMng.IsFade() == false )
			{
				mState = State.Wait;
			}
			break;
		case State.Wait:
			// mLogoTime counts Update calls, not seconds: 60 frames is about one second at 60 fps.
			mLogoTime --;
			if( mLogoTime <= 0 )
			{
				mState = State.Fade;
			}
			else
			{
				LoadInfoUpdate();
			}
			break;
		case State.Fade:
			Color col = mTexture.color;
			// Each frame removes 10/255 from every channel, leaving alpha alone, so white reaches
			// black in 26 frames (255/10 = 25.5, rounded up).
			col -= new Color( 10.0f/255.0f , 10.0f/255.0f , 10.0f/255.0f , 0.0f );
			if( col.r < 0.0f ){
				col.r = 0.0f;
			}
			if( col.b < 0.0f ){
				col.b = 0.0f;
			}
			if( col.g < 0.0f ){
				col.g = 0.0f;
			}
			
			mTexture.color = col;
			if( mTexture.color == new Color( 0.0f, 0.0f, 0.0f ) ){
				
				mState = State.End;
				
				//ă­ăźăćĺ ąă¨ăă§ăŻăčĄ¨ç¤ş
				LoadingItemManager pLoadingMng;
				pLoadingMng = m_pLoadingObj.transform.Find("Camera/Anchor/Loading").GetComponent<LoadingItemManager>();
				pLoadingMng.Initailize();
				m_pLoadingObj.SetActive(true);
			}
			break;
		case State.End://ă˘ăşčĄ¨ç¤şĺžăă§ă¤ăă˘ăŚă
			// allowSceneActivation is set to false right after this call, so "Title" loads but
			// does not activate until the None state sets it back to true.
			m_pLoadAsync = Application.LoadLevelAsync( "Title" );
			//é¸ććłä¸ç§ťčĄ
			m_pLoadAsync.allowSceneActivation = false;
			m_bAppLoad = true;
			mState = State.None;
			break;
		}
	}

	/// <summary>
	/// ă­ăźăéĺ§ĺŚç
	/// </summary>
	private void _StartLoad(){
		StartTime = Time.realtimeSinceStartup;

		// mLoaded turns true only after this coroutine finishes ResourcesLoad, and LoadFinish
		// reports that flag.
		StartCoroutine(_Initialize());
	}
	
	/// <summary>
	/// ĺćĺ
	/// </summary>
	/// <returns></returns>
	private IEnumerator _Initialize(){

		//ă¨ăă§ăŻăçŽĄçăłăłăăźăăłăăăć¸ăčžźă
		yield return StartCoroutine(m_EffectLoadMng.ResourcesLoad());
		mLoaded = true;
	}

	/// <summary>
	/// ă­ăźăćĺ ě˘ćć 
	/// </summary>
	/// <returns></returns>
	private bool LoadFinish(){
		return mLoaded;
	}

	/// <summary>
	/// ă­ăźăç¶ć ŽčĄ¨ç¤ş(ĺ˝çˇť)
	/// </summary>
	private void LoadInfoUpdate(){
	}
}
