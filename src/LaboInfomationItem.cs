/*
 * Caches the title, value, upgrade and optional text labels of one laboratory info row in Awake,
 * then gives plain get/set access to their text.
 */
using UnityEngine;

public class LaboInfomationItem : MonoBehaviour
{

    private UILabel m_pTitleLabel;
    private UILabel m_pLabel;
    private UILabel m_pUpgradeLabel;
    private UILabel m_pTextLabel ;
    
    // Use this for initialization
    private void Awake () {
        m_pTitleLabel      = transform.FindChild("Title").GetComponent<UILabel>() ;
        m_pLabel           = transform.FindChild("Label").GetComponent<UILabel>() ;
        m_pUpgradeLabel    = transform.FindChild("UpgradeLabel").GetComponent<UILabel>() ;
        // Text is looked up only when the child exists, so on rows without it m_pTextLabel stays
        // null and SetTextLabel must not be called.
        if( transform.FindChild( "Text" ) )
        {
            m_pTextLabel       = transform.FindChild("Text").GetComponent<UILabel>() ;
        }
    }

    public string GetTitle()
    {
        return m_pTitleLabel.text ;
    }

    public void SetTitle( string text )
    {
        m_pTitleLabel.text = text;
    }

    public string GetLabel()
    {
        return m_pLabel.text ;
    }

    public void SetLabel( string text )
    {
        m_pLabel.text = text;
    }

    public string GetUpgradeLabel()
    {
        return m_pUpgradeLabel.text ;
    }

    public void SetUpgradeLabel( string text )
    {
        // A non-empty value gets a "+ " prefix, so "3" shows as "+ 3"; an empty value clears the
        // label.
        if( text != string.Empty )
        {
            m_pUpgradeLabel.text = "+ " + text;
        }
        else
        {
            m_pUpgradeLabel.text = text;
        }
    }

    public void SetTextLabel( string text )
    {
        m_pTextLabel.text = text;
    }
}
