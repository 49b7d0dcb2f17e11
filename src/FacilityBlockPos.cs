/// <summary>
/// A block position on the map (x: column, y: row). A value type: copies don't share changes.
/// </summary>
public struct FacilityBlockPos
{
	public int	x;
	public int	y;

	public FacilityBlockPos( int iX, int iY )
	{
		x = iX;
		y = iY;
	}

	public FacilityBlockPos( FacilityBlockPos pos )
	{
		x = pos.x;
		y = pos.y;
	}

	public static bool operator ==( FacilityBlockPos a, FacilityBlockPos b )
	{
		return a.x == b.x && a.y == b.y;
	}

	public static bool operator !=( FacilityBlockPos a, FacilityBlockPos b )
	{
		return !( a == b );
	}
}
