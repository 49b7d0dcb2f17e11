/// <summary>
/// Unlock requirement kinds: none, rank only, resource only, or both together.
/// </summary>
public enum HeroUnlockType
{
    NONE,
    RANK_ONLY,
    RESOURCE_ONLY,
    BOTH,
}
