/// <summary>
/// The server's result codes, as the text that ResultBase.code carries.
/// </summary>
public static class ErrorCode
{
	/// <summary>
	/// The codes are kept as four-digit text, so they are matched as strings and the leading zeros
	/// count: "0160" is not equal to "160". Each value repeats the digits in its constant's name.
	/// </summary>
	public const string Err_0000 = "0000";
	public const string Err_0160 = "0160";
	public const string Err_0161 = "0161";
	public const string Err_0162 = "0162";
	public const string Err_0163 = "0163";
	public const string Err_0164 = "0164";
	public const string Err_0165 = "0165";
	public const string Err_0166 = "0166";
	public const string Err_0167 = "0167";
	public const string Err_0168 = "0168";
	public const string Err_0169 = "0169";
	public const string Err_0170 = "0170";
	public const string Err_0171 = "0171";
	public const string Err_0172 = "0172";
	public const string Err_0532 = "0532";
	public const string Err_5999 = "5999";
	public const string Err_9000 = "9000";
	public const string Err_9899 = "9899";
	public const string Err_9900 = "9900";
}
