/// <summary>
/// NONE is 0 and the six clips follow it, so every value fits the 7-slot arrays of CharaAnimeInfo.
/// </summary>
public enum AnimationType
{
	NONE,
	ATTACK,
	DAMAGE,
	WAIT,
	WALK,
	STUN,
	STUN_RECOVER,
}
