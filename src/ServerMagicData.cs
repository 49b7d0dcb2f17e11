/// <summary>
/// Magic record of id and level, both strings, null until assigned.
/// </summary>
public class ServerMagicData
{
	public string id;
	public string lv;

	public ServerMagicData()
	{
	}
}
