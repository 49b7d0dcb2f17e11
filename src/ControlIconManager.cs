using UnityEngine;

/// <summary>
/// The cursor icon that GlobalVariable makes and destroys.
/// </summary>
public class ControlIconManager : MonoBehaviour
{
}
