/// <summary>
/// The battle-time monument. Its hooks do nothing yet.
/// </summary>
public class BattleTimeClass : MonumentBaseClass 
{
	public override void Initialize()
	{

	}

	public override void Prossece()
	{

	}


	// Use this for initialization
	void Start () 
	{
	    
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
