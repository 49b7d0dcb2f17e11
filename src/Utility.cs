/*
 * Static extension helpers that read typed values out of loosely typed dictionaries, plus a float
 * parser that accepts either '.' or ',' as the decimal separator. Every reader checks for the key
 * first and returns a fixed fallback when it is absent: default(T), 0, an empty string, false,
 * DateTime.MinValue or TimeSpan.MinValue. The Parse readers convert through ToString, so a value
 * stored as a string or as a number both work; the dictionary ParseFloat delegates to the string
 * version. AddOrReplace, TryAdd and TryRemove wrap Add and Remove so duplicate or missing keys do
 * not throw.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public static class Utility {

    /// <summary>
    /// string textを　floatへ変換
    /// </summary>
    /// <param name="floatText"></param>
    /// <returns></returns>
    public static float ParseFloat(string floatText)
    {

        // Space is also a split character, so "1,234.5" or "1 234.5" yields three parts and is
        // rejected with 0 rather than read as a grouped number.
        if (floatText.Contains(".") || floatText.Contains(","))
        {

            string[] values = floatText.Split(new char[] { '.', ',', ' ' });

            if (values.Length != 2)
            {
                Debug.LogError("Invalid float text format");
                return 0f;
            }

            int before = 0;
            if (!int.TryParse(values[0], out before))
            {
                Debug.LogError("Invalid before decimal");
                return 0f;
            }

            // The fraction's digit count comes from the text, not the parsed int, so leading zeros
            // count: "1.05" gives after 5 and length 2, so 5 * 10^-2 = 0.05 and a result of 1.05.
            int length = values[1].Length;
            int after = 0;
            if (!int.TryParse(values[1], out after))
            {
                Debug.LogError("Invalid after decimal");
                return 0f;
            }
            float afterFloat = after * Mathf.Pow(10f, -length);
            // The sign is read from the text because the integer part of "-0.5" parses to 0 and
            // would lose the minus: "-1.5" gives -1 - 0.5 = -1.5 and "-0.5" gives 0 - 0.5 = -0.5.
            float afterResult = values[0].TrimStart().StartsWith("-") ? before - afterFloat : before + afterFloat;
            return afterResult;

        }
        else
        {
            int result = 0;
            // Text with no separator is read as a whole number; anything int.TryParse rejects,
            // such as exponent forms or values beyond int range, logs an error and gives 0.
            if (!int.TryParse(floatText, out result))
            {
                Debug.LogError("Invalid single integer value");
                return 0f;
            }
            return result;
        }
    }

	/// <summary>
	/// 指定したIDictionaryから、指定した値を取得する
	/// </summary>
	/// <returns>指定した型に変換し返す。見つからなければ、その型で初期化したものを返す</returns>
	/// <param name="dataDict">IDictionary.</param>
	/// <param name="key">指定キー</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetValue<T>(this IDictionary dataDict , string key) {

		if (!dataDict.Contains (key)) {
		     return default(T);
		}

		// The cast throws InvalidCastException when the stored object is not a T; only a missing
		// key falls back to default(T).
		return (T)dataDict [key];
	}

	/// <summary>
	/// 指定したDictionaryから、指定した値を取得する
	/// </summary>
	/// <returns>指定した型に変換し返す。見つからなければ、その型で初期化したものを返す</returns>
	/// <param name="dataDict">Dictionary</param>
	/// <param name="key">指定キー</param>
	/// <typeparam name="A">The Key parameter.</typeparam>
	/// <typeparam name="B">The Value parameter.</typeparam>
    public static B GetValue<A,B>(this Dictionary<A,B> dataDict, A key)
    {

		if (!dataDict.ContainsKey(key))
        {
			return default(B);
        }

		return dataDict[key];
	}

    //浮動小数点型をパースする
    public static float ParseFloat(this IDictionary dataDict , string key) {
        if (dataDict.Contains(key))
        {
            return ParseFloat(dataDict[key].ToString());
        }
        return 0;
    }

    /// <summary>
    /// 指定したIDictionaryから整数型を取り出す
    /// </summary>
    /// <param name="dataDict"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static int ParseInt(this IDictionary dataDict , string key) 
	{
		if (!dataDict.Contains (key)) 
		{
			return 0;
		}

		object val = dataDict [key];
		int result = 0;
		// Unparsable text gives 0 without any log, so the result cannot tell a stored 0 from a
		// missing key or bad data.
		if (Int32.TryParse (val.ToString(),out result)) 
		{
			return result;
		}
		
		return 0;
	}

    /// <summary>
    /// 指定したIDictionaryから文字列を取り出す
    /// </summary>
    /// <param name="dataDict"></param>
    /// <param name="key"></param>
    /// <returns></returns>
    public static string ParseString(this IDictionary dataDict , string key) 
	{
		if (!dataDict.Contains (key)) {
			return string.Empty;
		}

		return dataDict [key].ToString ();
	}

    /// <summary>
    /// 指定したIDictionaryから、特定のEnumを取り出す
    /// </summary>
    /// <returns></returns>
    /// <param name="dataDict"></param>
    /// <param name="key"></param>
    /// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T ParseEnum<T>(this IDictionary dataDict , string key) 
	{
		if (!dataDict.Contains (key)) 
		{
			return default(T);
		}

		object val = dataDict [key];
		T result;
		result = default(T);
		try{

			// Enum.Parse matches member names case-sensitively or takes a numeric string; any
			// failure is caught and gives default(T), the enum's zero value.
			result =  (T)Enum.Parse (typeof(T),dataDict [key].ToString());
			
		}
		catch(Exception){
			result = default(T);
		}
		return result;
	}

    /// <summary>
    /// 指定したIDictionaryから、論理値を取り出す
    /// </summary>
    /// <returns></returns>
    /// <param name="dataDict"></param>
    /// <param name="key"></param>
	public static bool ParseBoolean(this IDictionary dataDict , string key) 
	{
		if (!dataDict.Contains (key)) 
		{
			return false;
		}

		object val = dataDict [key];
		bool result = false;
		if (bool.TryParse (val.ToString(),out result)) 
		{
			return result;
		}

		// Unlike ParseInt, bad text is logged here; bool.TryParse accepts only True or False in
		// any letter case, so 1 or yes fails.
		Debug.LogError ("Cannot parse "+val.ToString()+" into boolean");
		return false;
	}

    /// <summary>
    /// 指定したIDictionaryから、DateTimeを取り出す
    /// </summary>
    /// <returns></returns>
    /// <param name="dataDict"></param>
    /// <param name="key"></param>
	public static DateTime ParseDateTime(this IDictionary dataDict , string key) 
	{
		if (!dataDict.Contains (key)) 
		{
			return DateTime.MinValue;
		}
		
		object val = dataDict [key];
		DateTime result = DateTime.MinValue;
		if (DateTime.TryParse (val.ToString(),out result)) 
		{
			return result;
		}
		
		Debug.LogError ("Cannot parse "+val.ToString()+" into DateTime");

		return DateTime.MinValue;
	}
	
	/// <summary>
	/// 指定したIDictionaryから、TimeSpanを取り出す
	/// </summary>
	/// <returns></returns>
	/// <param name="dataDict"></param>
	/// <param name="key"></param>
	public static TimeSpan ParseTimeSpan(this IDictionary dataDict , string key) 
	{
		if (!dataDict.Contains (key)) 
		{
			// TimeSpan.MinValue, not TimeSpan.Zero, marks a missing or unparsable value, so a real
			// zero duration stays distinguishable.
			return TimeSpan.MinValue;
		}
		
		object val = dataDict [key];
		TimeSpan result = TimeSpan.MinValue;
		if (TimeSpan.TryParse (val.ToString(),out result)) 
		{
			return result;
		}
		
		Debug.LogError ("Cannot parse "+val.ToString()+" into TimeSpan");
		
		return TimeSpan.MinValue;
	}

    /// <summary>
    /// 指定したIDictionaryへ、指定したキーと値を追加する
    /// </summary>
    /// <param name="dataDict"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
	public static void AddOrReplace (this IDictionary dataDict , string key , object value) {
		// Unlike IDictionary.Add, which throws on an existing key, this overwrites the old value.
		if (dataDict.Contains (key)) {
			dataDict [key] = value;
		} else 
		{
			dataDict.Add (key, value);		
		}
	}

    /// <summary>
    /// ひとつしか同じキーはいれないように、IDictionaryへ追加する
    /// </summary>
    /// <param name="dataDict"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
	public static void TryAdd(this IDictionary dataDict , string key , object value)
	{
		// The first value stored under a key wins; later calls with the same key are ignored
		// without any message.
		if (!dataDict.Contains (key)) 
		{
			dataDict.Add (key, value);		
		}
	}

    /// <summary>
    /// 指定したキーがあれば削除
    /// </summary>
    /// <param name="dataDict"></param>
    /// <param name="key"></param>
	public static void TryRemove(this IDictionary dataDict , string key)
	{
		if (dataDict.Contains (key)) 
		{
			dataDict.Remove (key);		
		}
	}

}
