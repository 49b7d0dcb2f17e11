/// <summary>
/// Hero record whose fields are all strings, null until assigned.
/// </summary>
public class ServerHeroData 
{
	public string pid;
	public string id;
	public string lv;
	public string cost;
	public string cost2;

	public ServerHeroData()
	{

	}
}
