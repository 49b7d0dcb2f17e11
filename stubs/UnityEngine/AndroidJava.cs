// Stand-in for Unity's bridge to the Android device: java.util.Locale answers from this machine's
// culture; the current activity and its package manager are there (no other app is installed, so
// a launch intent is null); any other call does nothing and gives the default value.
using System;
using System.Globalization;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string m_strClass;
		public AndroidJavaObject(string className, params object[] args) { m_strClass = className; }

		public T Call<T>(string methodName, params object[] args)
		{
			if (m_strClass == "java.util.Locale")
			{
				CultureInfo c = CultureInfo.CurrentCulture;
				string s = null;
				if (methodName == "getLanguage") s = c.TwoLetterISOLanguageName;
				if (methodName == "getCountry") s = c.Name.Contains("-") ? new RegionInfo(c.Name).TwoLetterISORegionName : "";
				if (methodName == "toString") s = c.Name.Replace('-', '_');
				if (s != null && typeof(T) == typeof(string)) return (T)(object)s;
			}
			if (methodName == "getPackageManager" && typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject("android.content.pm.PackageManager");
			}
			return default(T);
		}
		public void Call(string methodName, params object[] args) { }
		public T Get<T>(string fieldName) { return default(T); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (m_strClass == "java.util.Locale" && methodName == "getDefault" && typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject("java.util.Locale");
			}
			return default(T);
		}
		public void CallStatic(string methodName, params object[] args) { }
		public T GetStatic<T>(string fieldName)
		{
			if (m_strClass == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
			{
				return (T)(object)new AndroidJavaObject("android.app.Activity");
			}
			return default(T);
		}
	}
}
