using UnityEngine;

/// <summary>
/// The common base of everything on the battle map that a character can aim at: the facilities
/// (FacilityBaseClass) and the characters (CharaBaseClass).
/// </summary>
public class ModelBase : MonoBehaviour
{
}
