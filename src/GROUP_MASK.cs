public enum GROUP_MASK
{
	/// <summary>
	/// 1, the mask a facility gets once it is moved to the manager object.
	/// </summary>
	FACILITY = 1,
}
