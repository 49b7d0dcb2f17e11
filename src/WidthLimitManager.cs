using UnityEngine;

/// <summary>
/// The marks at both sides of the ground that may be built on, the cells between the
/// removal obstacles of the bottom row.
/// </summary>
public class WidthLimitManager : MonoBehaviour
{
	/// <summary>Puts the left and right marks at the edges of the open ground.</summary>
	public void Initialize()
	{
		MapManager pMap = MapManager.Instance;
		int iLeft = 0;
		int iRight = pMap.GetWorldBlockWidthNum();
		int iCenter = iRight / 2;
		for( int i = 0; i < pMap.GetFacilityDataCount(); i++ ){
			FacilityBaseClass f = pMap.GetFacilityData( i );
			if( !pMap.IsRemovalObstacleType( f.GetFacilityType() ) ) continue;
			if( f.GetBlockPos().x < iCenter ){
				iLeft = Mathf.Max( iLeft, f.GetBlockPos().x + f.GetBlockSize() );
			}else{
				iRight = Mathf.Min( iRight, f.GetBlockPos().x );
			}
		}
		transform.FindChild( "Left" ).localPosition = pMap.GetBlockPoint2WorldPos( iLeft, 0 );
		transform.FindChild( "Right" ).localPosition = pMap.GetBlockPoint2WorldPos( iRight, 0 );
	}

	/// <summary>Shows the marks where the ground ends now.</summary>
	public void SetDisp()
	{
		gameObject.SetActive( true );
		Initialize();
	}
}
