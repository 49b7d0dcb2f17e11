/// <summary>
/// Language choices, with EN at zero followed by TH.
/// </summary>
public enum LANGUAGE_CODE
{
	EN,
	TH,
}
