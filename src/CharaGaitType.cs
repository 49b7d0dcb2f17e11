public enum CharaGaitType
{
	Normal,
	Floating,
	Fly,
	/// <summary>
	/// Walk is the ground gait that the data calls Normal, so the fairy's check for walking allies
	/// matches ground characters.
	/// </summary>
	Walk = Normal,
}
