/*
 * Shows a number or text in the UILabel of the child named "Num", which Awake caches, can add a
 * bonus to the shown number, and switches its own GameObject on or off.
 */
using UnityEngine;

public class HeroBaseInfoMenuItem : MonoBehaviour
{
	private UILabel m_pLabel;
	private GameObject m_pGameObject;

	// Use this for initialization
	private void Awake()
	{
		m_pLabel = (UILabel)transform.FindChild( "Num" ).GetComponent("UILabel");
		m_pGameObject = gameObject;
	}

	// テキストを設定
	public void SetValue(string text)
	{
		m_pLabel.text = text;
	}
	public void SetValue(int iNum)
	{
		m_pLabel.text = iNum.ToString();
	}
	public void SetValueWithBonus(int iNum, int bonus)
	{
		m_pLabel.text = (iNum + bonus).ToString();
	}

	// アクティブを設定
	public void SetActive(bool bFlag)
	{
		m_pGameObject.SetActive( bFlag );
	}

	private void Start ()
	{
	}
	
	private void Update ()
	{
	}
}
