/// <summary>
/// シングルトンを扱う抽象クラス.
/// </summary>
using UnityEngine;
/// <summary>
/// Singleton base.
/// </summary>
public class SingletonMonoBehaviourBase<T> : MonoBehaviour where T : MonoBehaviour
{
	protected static T instance;
	public SingletonMonoBehaviourBase()
	{
		
	}
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static T Instance
	{
		get{
			if(instance == null)
			{
				// Lazy lookup: the first access scans the scene, later accesses reuse the cached
				// reference.
				instance = (T)FindObjectOfType(typeof(T));
				// When nothing is found this logs an error and returns null, so callers must
				// handle null.
				if (instance == null)
				{
					DebugLog.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
				}
			}
			return instance;
		}
	}
}
