/*
 * Holds the reply for the rental-hero download: each entry keeps every field as a string, and the
 * loader maps the JSON text onto a fresh instance, then copies result, code and list across.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class HeroListInfo
{
	public string	pid;
	public string	lv;
	public string	name;
	public string	borrownum;
	public string	unitid;
	public string	unitrank;
	public string	friendflg;
}

public class ResultRentalHeroDownload : ResultBase
{
	public List<HeroListInfo>	list;
	
	protected override void _LoadFromJsonString()
	{
		ResultRentalHeroDownload jsondata;
		jsondata = JsonMapper.ToObject<ResultRentalHeroDownload>(data);
		result = jsondata.result;code = jsondata.code;list=jsondata.list;
	}
}
