using UnityEngine;

/// <summary>
/// A plate of the header or an info window: a title, an icon and a gauge showing a number out of
/// its maximum, with the number written on the gauge.
/// </summary>
public class PlateMenuBase : MonoBehaviour
{
	private UILabel		m_pPlateLabel;
	private UISprite	m_pSprite;
	private UISlider	m_pSlider;
	private UILabel		m_pNumberLabel;
	private int			m_iNumber;
	private int			m_iMaxNumber;

	void Awake()
	{
		m_pPlateLabel	= transform.FindChild( "Label" ).GetComponent<UILabel>();
		m_pSprite		= transform.FindChild( "Sprite" ).GetComponent<UISprite>();
		m_pSlider		= transform.FindChild( "Slider" ).GetComponent<UISlider>();
		m_pNumberLabel	= transform.FindChild( "Slider/Number" ).GetComponent<UILabel>();
	}

	public void InitNumber( NumberInfo pNumber )
	{
		InitNumber( pNumber.GetValue(), pNumber.GetMaxValue(), true );
	}

	/// <summary>
	/// Sets the number and its maximum; bDispNumber writes the number on the gauge.
	/// </summary>
	public void InitNumber( int iNumber, int iMaxNumber, bool bDispNumber )
	{
		m_iMaxNumber = iMaxNumber;
		m_iNumber = iNumber;
		if( bDispNumber )
		{
			m_pNumberLabel.text = GlobalVariable.Instance.NumberSpacing( iNumber );
		}
		_UpdateGauge();
	}

	public void SetMaxNumber( int iMaxNumber )
	{
		m_iMaxNumber = iMaxNumber;
		_UpdateGauge();
	}

	/// <summary>
	/// Shows a new number on the gauge.
	/// </summary>
	public void UpdateSlider( int iNumber )
	{
		m_iNumber = iNumber;
		m_pNumberLabel.text = GlobalVariable.Instance.NumberSpacing( iNumber );
		_UpdateGauge();
	}

	public void UpdateSliderText( string strText )	{ m_pNumberLabel.text = strText; }
	public void UpdatePlateText( string strText )	{ m_pPlateLabel.text = strText; }
	public void UpdateSprite( string strSprite )	{ m_pSprite.spriteName = strSprite; }

	/// <summary>The x of the number's label.</summary>
	public float GetNumberPosX()	{ return m_pNumberLabel.transform.localPosition.x; }
	/// <summary>The width of the number's label.</summary>
	public float GetNumberWidth()	{ return m_pNumberLabel.width; }

	private void _UpdateGauge()
	{
		m_pSlider.value = m_iMaxNumber > 0 ? Mathf.Clamp01( (float)m_iNumber / m_iMaxNumber ) : 0.0f;
	}
}
