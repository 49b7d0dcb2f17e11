using UnityEngine;

/// <summary>
/// 資源詳細ウィンドウ: the amount held and the maximum of one asset; the owner destroys it on the
/// next touch release.
/// </summary>
public class DetailWindowManager : MonoBehaviour {
	public void Initialize( AssetCostKind eKind ) {
		GlobalVariable	pGlobal = GlobalVariable.Instance;
		NumberInfo		pValue	= pGlobal.GetGoldValue();
		if( eKind == AssetCostKind.Mana ) {
			pValue = pGlobal.GetManaValue();
		}
		else if( eKind == AssetCostKind.Resource ) {
			pValue = pGlobal.GetResourceInfoValue();
		}
		gameObject.SetActive( true );
		transform.FindChild( "Label" ).GetComponent<UILabel>().text =
			pGlobal.NumberSpacing( pValue.GetValue(), true ) + " / " + pGlobal.NumberSpacing( pValue.GetMaxValue(), true );
	}
}
