using UnityEngine;

/// <summary>
/// The stage limit line at the height blocks may be built up to, with the hero totals that the
/// rows from it upward need, one label a row.
/// </summary>
public class StageLimitManager : MonoBehaviour
{
	private const int	LABEL_NUM = 3;

	/// <summary>Puts the line at the height and clears the labels.</summary>
	public void Initalize( float fHeight )
	{
		transform.localPosition = new Vector3( transform.localPosition.x, fHeight, transform.localPosition.z );
		for( int i = 0; i < LABEL_NUM; i++ ){
			SetText( i, string.Empty );
		}
	}

	/// <summary>The label of the row i above the line.</summary>
	public void SetText( int iIndex, string strText )
	{
		Transform pLabel = transform.FindChild( "Label" + iIndex );
		pLabel.localPosition = new Vector3( 0.0f, iIndex * MapManager.Instance.GetBlockHeight(), 0.0f );
		pLabel.GetComponent<TextMesh>().text = strText;
	}
}
