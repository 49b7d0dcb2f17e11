public enum DispType
{
	/// <summary>
	/// Surface is 0: FacilityMenuBtn flips a 0 to Back and anything else to Surface.
	/// </summary>
	Surface,
	Back,
	/// <summary>
	/// Normal is the front side, the same as Surface.
	/// </summary>
	Normal = Surface,
}
