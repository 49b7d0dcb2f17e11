/*
 * Thin wrapper over LitJson's JsonMapper. Its static constructor registers float and long
 * conversions with LitJson: floats are written as doubles, and JSON doubles and ints can be read
 * into float and Int64 fields.
 */
using System;

/// <summary>
/// JSONオブジェクトとC#オブジェクトとの相互変換に使用される.
/// </summary>
public class JsonMapper
{
    /// <summary>
    /// The static constructor runs before the first call to ToObject or ToJson. Until this class is
    /// first used, these registrations are not in place for direct LitJson calls either.
    /// </summary>
    static JsonMapper()
    {
        LitJson.JsonMapper.RegisterExporter<float>(
            delegate(float obj, LitJson.JsonWriter writer)
            {
                writer.Write(Convert.ToDouble(obj));
            }
       );

        LitJson.JsonMapper.RegisterImporter<double, float>
            (
        delegate(double input)
                {
                    return Convert.ToSingle(input);
                }
        );
        LitJson.JsonMapper.RegisterImporter<Int32, Int64>
            (
        delegate(Int32 input)
                {
                    return Convert.ToInt64(input);
                }
        );
    }

    public static T ToObject<T>(string json)
    {
        return LitJson.JsonMapper.ToObject<T>(json);
    }

    public static string ToJson(object obj)
    {
        return LitJson.JsonMapper.ToJson(obj);
    }
}
