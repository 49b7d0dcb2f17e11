// Stand-in for the Facebook SDK's Facebook.MiniJSON: it hands on to MiniJSON.Json, which uses LitJson.
namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json) { return global::MiniJSON.Json.Deserialize(json); }
		public static string Serialize(object obj) { return global::MiniJSON.Json.Serialize(obj); }
	}
}
