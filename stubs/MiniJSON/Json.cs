// Stand-in for MiniJSON: LitJson does the work. Deserialize gives Dictionary<string, object> for an
// object, List<object> for an array, and string, long, double, bool or null for the rest.
using System.Collections.Generic;
using LitJson;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			return Convert(LitJson.JsonMapper.ToObject(json));
		}

		public static string Serialize(object obj)
		{
			return LitJson.JsonMapper.ToJson(obj);
		}

		static object Convert(JsonData d)
		{
			if (d == null) return null;
			if (d.IsObject)
			{
				var dict = new Dictionary<string, object>();
				foreach (string key in d.Keys) dict[key] = Convert(d[key]);
				return dict;
			}
			if (d.IsArray)
			{
				var list = new List<object>();
				for (int i = 0; i < d.Count; i++) list.Add(Convert(d[i]));
				return list;
			}
			if (d.IsString) return (string)d;
			if (d.IsInt) return (long)(int)d;
			if (d.IsLong) return (long)d;
			if (d.IsDouble) return (double)d;
			if (d.IsBoolean) return (bool)d;
			return null;
		}
	}
}
