using UnityEngine;

/// <summary>
/// The "loading" indicator.
/// </summary>
public class LoadingItemManager : MonoBehaviour
{
	public void Initailize()
	{
		gameObject.SetActive( true );
	}
}
