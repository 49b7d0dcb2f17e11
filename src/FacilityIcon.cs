using UnityEngine;

/// <summary>
/// 施設の上に出すアイコン: the icon of the unit a facility is making.
/// </summary>
public class FacilityIcon : MonoBehaviour
{
	MeshRenderer	m_pIconRenderer;

	public void Initalize()
	{
		m_pIconRenderer = transform.FindChild( "offset/Icon" ).GetComponent<MeshRenderer>();
	}

	public void SetIcon( CharacterType eType )
	{
		string strFile = CharacterManager.Instance.CreateIconFileName( eType, CharacterManager.Instance.GetUnitLevel( eType ) );
		m_pIconRenderer.material.mainTexture = (Texture)Resources.Load( "design/UI/CharaIcon/" + strFile );
	}
}
