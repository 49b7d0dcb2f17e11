using UnityEngine;

/// <summary>
/// The UI's reference size in pixels, that the UI is laid out for.
/// </summary>
public class UIRootScale : MonoBehaviour
{
	public int manualWidth	= 1136;
	public int manualHeight	= 640;
}
