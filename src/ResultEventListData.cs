/*
 * Deserializes the server's JSON reply into a new instance with JsonMapper and copies its result,
 * code and event list onto this object.
 */
using System.Collections.Generic;
using NetJSONLoad;

/// <summary>
/// サーバーからイベント一時リストを受け取ったときの解析
/// </summary>
public class ResultEventListData : ResultBase
{
	public List< EventListData >	eventlist;		// eventlist
	
	protected override void _LoadFromJsonString() 
	{
		ResultEventListData pData = JsonMapper.ToObject< ResultEventListData >( data );
		result = pData.result;
		code = pData.code;
		eventlist = pData.eventlist;
	}
};
