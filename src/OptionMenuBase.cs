using UnityEngine;

/// <summary>
/// A page of the option menu: its title, its set-up and its per-frame work.
/// </summary>
public abstract class OptionMenuBase : MonoBehaviour
{
	protected string	m_sTitle;
	protected bool		m_bGameReset;	// 変更にゲームのリセットが要る

	public abstract void _Init( MapEditorProc pMapEditor );

	public virtual void _Update()
	{
	}

	public virtual string GetTitle()
	{
		return m_sTitle;
	}

	public bool IsGameReset()
	{
		return m_bGameReset;
	}

	/// <summary>
	/// bStop stops the buttons of the option menu (the page's parent's parent) while a dialog
	/// asks; false lets them work again.
	/// </summary>
	public void SetOperation( bool bStop )
	{
		foreach( UIButton pButton in transform.parent.parent.GetComponentsInChildren<UIButton>( true ) )
		{
			pButton.isEnabled = !bStop;
		}
	}
}
