using UnityEngine;

/// <summary>
/// One unit icon of a battle log entry: the unit type at its level, how many were used and
/// whether they were rented.
/// </summary>
public class GC_Of_IconItem : MonoBehaviour
{
	/// <summary>
	/// bGray shows the icon grayed.
	/// </summary>
	public void Initialize(int index, CharacterType eType, int iLevel, int iNum, bool bGray, bool bRental)
	{
		UITexture pIcon = transform.FindChild("Icon").GetComponent<UITexture>();
		pIcon.mainTexture	= (Texture)Resources.Load("design/UI/CharaIcon/" + CharacterManager.Instance.CreateIconFileName(eType, iLevel), typeof(Texture2D));
		pIcon.color			= bGray ? Color.gray : Color.white;
		transform.FindChild("Label").GetComponent<UILabel>().text = iNum.ToString();
		transform.FindChild("Rental").gameObject.SetActive(bRental);
	}
}
