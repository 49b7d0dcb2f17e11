/// <summary>
/// アロータワー.
/// </summary>
public class ArrowTowerClass : FacilityBaseClass
{
}
