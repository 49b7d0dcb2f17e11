/// <summary>
/// The hero-down monument. Its hooks do nothing yet.
/// </summary>
public class HeroDownClass : MonumentBaseClass 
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
