/*
 * Holds a row of UI labels. Awake caches the "Label" and "Title" child labels and, only when a
 * "Text" child exists, a third label. The setters write numbers or strings into these labels, and
 * SetActive switches the whole row.
 */
using UnityEngine;

public class HeroInfoMenuItem : MonoBehaviour
{
	private UILabel m_pTitle;
	private UILabel m_pLabel;
	private UILabel m_pUpgread;
	private UILabel m_pText;
	private GameObject m_pGameObject;

	// Use this for initialization
	private void Awake()
	{
		m_pGameObject = gameObject;
		m_pLabel = (UILabel)transform.FindChild( "Label" ).GetComponent("UILabel");
		m_pTitle = (UILabel)transform.FindChild( "Title" ).GetComponent("UILabel");
		
		// When there is no "Text" child, m_pText stays null, so SetTextValue needs that child to
		// exist.
		if( transform.FindChild("Text") )
		{
			m_pText = (UILabel)transform.FindChild("Text").GetComponent("UILabel");
		}
	}

	// ラベルの数値を設定
	public void SetLabelValue(int iNum)
	{
		m_pLabel.text = iNum.ToString();
	}
	public void SetLabelValue(float fNum)
	{
		m_pLabel.text = fNum.ToString();
	}
	public void SetLabelValue(string text)
	{
		m_pLabel.text = text;
	}
	// タイトルを設定
	public void SetTitle(string text)
	{
		m_pTitle.text = text;
	}
	public void SetTextValue(int iNum)
	{
		m_pText.text = iNum.ToString();
	}
	public void SetTextValue(string text)
	{
		m_pText.text = text;
	}

	// アクティブを設定
	public void SetActive(bool bFlag)
	{
		m_pGameObject.SetActive( bFlag );
	}

	// Use this for initialization
	private void Start ()
	{
	}

	// Update is called once per frame
	private void Update ()
	{
	}
}
