/*
 * Reads the device's default locale through Unity's Android Java bridge and returns its country or
 * language code, logging each result; GetIDFVstring returns an empty string.
 */
using UnityEngine;

public class SystemInfoObject
{
    public static string GetIDFVstring()
    {
        string IDFV = string.Empty;

        return IDFV;
    }
    public static string GetContryCodeString()
    {
        string ReStr = string.Empty;

        // The using blocks dispose the Java class and object handles on every call, so nothing is
        // cached and each call queries the locale again.
        using (AndroidJavaClass jc = new AndroidJavaClass("java.util.Locale"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getDefault", new object[0]))
            {
                // Java's Locale.getCountry returns an empty string when the default locale has no
                // region.
                ReStr = jo.Call<string>("getCountry", new object[0]);
            }
        }

        Debug.Log("GetContryCodeString [" + ReStr + "]");
        return ReStr;
    }

    public static string CurrentLanguage()
    {
        string ReStr = string.Empty;

        using (AndroidJavaClass jc = new AndroidJavaClass("java.util.Locale"))
        {
            using (AndroidJavaObject jo = jc.CallStatic<AndroidJavaObject>("getDefault", new object[0]))
            {
                ReStr = jo.Call<string>("getLanguage", new object[0]);
            }
        }

        Debug.Log("CurrentLanguage [" + ReStr + "]");
        return ReStr;
    }
}
