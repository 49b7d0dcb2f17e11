/*
 * Drives a numeric badge from one int: 65535 shows "!", 1 to 99 show the number, 100 or more show
 * "99+", and zero or negative values keep the badge hidden.
 */
using UnityEngine;

public class BadgeButtonClass : MonoBehaviour {

	UISprite				m_pBaseSprite;
	UILabel					m_pLabel;

	public void Initialize( int iNum )
	{
		if(m_pBaseSprite == null)
			m_pBaseSprite = GetComponent<UISprite>();
        if (m_pLabel == null)
        {
            m_pLabel = transform.FindChild("Label").GetComponent<UILabel>();
        }
        // Reset first so a hidden badge shows no stale text when this component is reused.
        m_pBaseSprite.enabled = false;
        m_pLabel.text = "";

        if (iNum == 65535)
        {
            m_pBaseSprite.enabled = true;

            m_pLabel.text = "!";
        }
        else if (iNum > 0)
        {
            m_pBaseSprite.enabled = true;

            m_pLabel.text = "" + iNum;

            if (iNum >= 100)
                m_pLabel.text = "99+";
        }
	}
}
