/*
 * Holds a server reply about a special map: its event, map ID, name and description, a player save
 * record, reward amounts, stamina recovery time, background index, item lists and gimmick data.
 * Every field stays at its default until _LoadFromJsonString runs, which turns the inherited data
 * string into a new instance and copies each field across.
 */
using System.Collections.Generic;
using NetJSONLoad;

/// <summary>
/// サーバーから特殊マップ情報を受け取ったときの解析
/// </summary>
public class ResultSpecialMapData : ResultBase
{
	public string			eventid;			// イベントID
	public string			eventkind;			// イベント種類
	public string			mapid;				// マップID
	public string			mapname;			// マップ名
	public string			mapdesc;			// マップ説明
	public PlayerSaveData	mapdata;			// 対戦相手プレイヤー情報
	public string			mana;				// 獲得マナ
	public string			gold;				// 獲得金貨
	public string			resource;			// 獲得職人資材
	public string			garnestone;			// 獲得魔晶石
	public string			recoverydate;		// スタミナ回復時間
	public string			stagebg;			// 背景画像インデックス
	public List< int >		itemid;				// アイテムID
	public List< double >	itemgetfactor;		// アイテムの獲得確率値
	public string			gimmickdata;		// ギミックデータ
	
	protected override void _LoadFromJsonString() 
	{
		// ToObject returns a separate object rather than filling this one, so each field must be
		// copied by hand; a field added to the class but not copied here stays at its default.
		ResultSpecialMapData pData = JsonMapper.ToObject< ResultSpecialMapData >( data );
		result = pData.result;
		code = pData.code;
		eventid = pData.eventid;
		eventkind = pData.eventkind;
		mapid = pData.mapid;
		mapname = pData.mapname;
		mapdesc = pData.mapdesc;
		mapdata = pData.mapdata;
		mana = pData.mana;
		gold = pData.gold;
		resource = pData.resource;
		garnestone = pData.garnestone;
		recoverydate = pData.recoverydate;
		stagebg = pData.stagebg;
		itemid = pData.itemid;
		itemgetfactor = pData.itemgetfactor;
		gimmickdata = pData.gimmickdata;
	}
};
