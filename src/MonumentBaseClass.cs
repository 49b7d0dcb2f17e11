using UnityEngine;

public class MonumentBaseClass : MonoBehaviour 
{
	/// <summary>
	/// A flag set from outside that marks the monument's time as over. Nothing in this class sets
	/// it by itself.
	/// </summary>
	private bool m_bEndTime;

	public virtual void Initialize()
	{

	}

	public virtual void Prossece()
	{

	}

	public void SetEndTime(bool bFlag)
	{
		m_bEndTime = bFlag;
	}

	public bool IsEndTime()
	{
		return m_bEndTime;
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
