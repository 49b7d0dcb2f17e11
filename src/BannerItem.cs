/*
 * Displays one event banner: Initialize shows the event's title and requests its banner texture
 * asynchronously, and the load callback assigns the texture and marks it ready. Each frame after
 * Initialize, Update writes the time left until the event ends into the time label.
 */
using UnityEngine;

public class BannerItem : MonoBehaviour {
	
	private EventListData	m_pEventItem;
	
	private bool			m_bTextureInit;
	
	private UITexture		m_pTexture;
	
	private UILabel			m_pTimeLabel;
	
	public BannerItem () {
	}

	public void Awake() {
		m_pEventItem = null;
		
		m_pTimeLabel = transform.FindChild("Label").GetComponent<UILabel>();
	}
	
	public void Initialize(EventListData pData) {
		GlobalVariable		kGV = GlobalVariable.Instance;
		MessageManager		kMM = MessageManager.Instance;
		
		m_pEventItem = pData;
		
		UILabel pTitle = transform.FindChild("Title").GetComponent<UILabel>();
		pTitle.text = m_pEventItem.GetEventDetail();
		
		m_pTexture = transform.FindChild("Texture").GetComponent<UITexture>();
		// Reset on every Initialize, so IsInitialize reports false until this request's callback
		// arrives.
		m_bTextureInit = false;
		
		AssetBundleManager.Instance.LoadData(m_pEventItem.bannerfilename,	m_pEventItem.bannerfilename,
		                                     null, m_pEventItem.GetBannerVersion(), false,
		                                     TextureLoadCallback);
	}
	
	public void TextureLoadCallback(Object pObject, Object pLoadData) {
		m_bTextureInit = true;
		
		m_pTexture.mainTexture = (Texture)pLoadData;
	}
	
	public bool IsInitialize() { return m_bTextureInit; }
	
	// Update is called once per frame
	private void Update () {
		// Data is null until Initialize runs, so the label stays untouched before then.
		if(m_pEventItem == null) return;
		
		GlobalVariable	kGShared	= GlobalVariable.Instance;
		MessageManager	kMM			= MessageManager.Instance;
		
		long lValue;
		// An unparsable end date leaves lValue at 0, so FromBinary gives the minimum DateTime and
		// the remaining time comes out negative.
		long.TryParse(m_pEventItem.eventenddate, out lValue);
		
		System.DateTime pEndTime = System.DateTime.FromBinary(lValue);
		
		System.TimeSpan pTimeDiff = pEndTime.Subtract(kGShared.GetNowTime());
		
		m_pTimeLabel.text = kMM.GetText(Msg.DLG_PRESENT_DATE_LABEL, kGShared.GetTimeStr(pTimeDiff, false, false, false, false, false));
		
	}
}
