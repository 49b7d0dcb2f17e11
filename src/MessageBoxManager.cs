using UnityEngine;

/// <summary>
/// A short message over the editor that hides itself after a while.
/// </summary>
public class MessageBoxManager : MonoBehaviour
{
	private const float	DISP_TIME = 2.0f;	// 表示秒数

	private UILabel		m_pLabel;
	private float		m_fTime;

	public void Initialize()
	{
		m_pLabel = transform.FindChild( "Label" ).GetComponent<UILabel>();
		gameObject.SetActive( false );
	}

	public void InitMessage( string strMessage )
	{
		m_pLabel.text	= strMessage;
		m_fTime			= DISP_TIME;
		gameObject.SetActive( true );
	}

	void Update()
	{
		m_fTime -= Time.deltaTime;
		if( m_fTime <= 0.0f )
		{
			gameObject.SetActive( false );
		}
	}
}
