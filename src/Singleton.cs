/*
 * Keeps the first instance of each derived type in a static field, destroys the GameObjects of
 * later duplicates, and clears the field when that instance is destroyed.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	[HideInInspector]
	public static T Instance;
	
	protected virtual void Awake()
	{
		if( Instance == null )
		{
			Instance = (T)this;
		}
		else
		{
			// Also destroy ourselves to enforce the singleton.
			Destroy(this.gameObject);
		}
	}
	
	protected virtual void OnDestroy()
	{
		if( Instance == this )
		{
			Instance = null;
		}
	}
}
