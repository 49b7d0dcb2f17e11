using UnityEngine;

/// <summary>
/// イベントリストデータ.
/// </summary>
public class EventListData
{
		/// <summary>
		/// Public fields, filled per event entry; only eventname and eventdetail are decoded by
		/// this class.
		/// </summary>
		public int eventid;				// イベントＩＤ
		public int eventkind;			// イベント種別
		public string eventstartdate;	// イベント開始日
		public string eventenddate;		// イベント終了日
		public string eventname;		// イベント名
		public string eventdetail;		// イベント詳細
		public string bannerfilename;	// バナーファイル名
		public int bannerversion;		// バナーバージョン
		public string eventdata1;		// 汎用イベントデータ１
		public string eventdata2;		// 汎用イベントデータ２
		public string eventdescription;	// 汎用イベント詳細

		/// <summary>
		/// Initializes a new instance of the <see cref="EventListData"/> class.
		/// </summary>
		public EventListData()
		{
		}
	
		/// <summary>
		/// イベント名取得.
		/// </summary>
		/// <returns>The event name.</returns>
	public string GetEventName()
	{
		// eventname holds Base64 text; this returns the decoded form, so callers showing the name
		// should use this rather than the raw field. The field itself is never changed.
		return GlobalVariable.Instance.ConvertBase64ToString(eventname);
	}
	
		/// <summary>
		/// イベント詳細取得.
		/// </summary>
		/// <returns>The event detail.</returns>
	public string GetEventDetail()
	{
		// eventdetail is stored as Base64 like eventname and is decoded on each call.
		return GlobalVariable.Instance.ConvertBase64ToString(eventdetail);
	}

		/// <summary>
		/// バナーバージョン取得
		/// </summary>
		/// <returns>The banner version.</returns>
	public int GetBannerVersion()
	{
		return bannerversion;
	}
}
