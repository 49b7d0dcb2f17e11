using UnityEngine;

/// <summary>
/// A gain shown over an object: it rises for a moment, then destroys itself.
/// </summary>
public class UpNumberClass : MonoBehaviour
{
	private const float	LIFE_TIME	= 1.0f;		// 表示秒数
	private const float	RISE_SPEED	= 2.0f;		// 一秒の上昇量

	private float		m_fTime;

	public void Initialize( int iNum, Color pColor, Vector3 vPos )
	{
		UILabel pLabel = transform.FindChild( "Label" ).GetComponent<UILabel>();
		pLabel.text		= "+" + iNum.ToString();
		pLabel.color	= pColor;
		Initialize( vPos );
	}

	public void Initialize( Vector3 vPos )
	{
		transform.position	= vPos;
		m_fTime				= 0.0f;
	}

	void Update()
	{
		transform.position += new Vector3( 0.0f, RISE_SPEED * Time.deltaTime, 0.0f );
		m_fTime += Time.deltaTime;
		if( m_fTime >= LIFE_TIME )
		{
			Destroy( gameObject );
		}
	}
}
