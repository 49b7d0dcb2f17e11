/*
 * Client-side store of unread notice counts. Setting the friend count also refreshes the map
 * editor's badges.
 */
using UnityEngine;

public class ServerNoticeValue
{
	int		m_iBattle;
	int		m_iPresent;
	int		m_iCapture;
	int		m_iFriend;

	MapEditorProc		m_pMapEditor;

	public ServerNoticeValue()
	{
	}

	public void SetMapEditor(MapEditorProc pMapEditor)
	{
		m_pMapEditor = pMapEditor;
	}
	
	public void SetValue(int battle, int present, int capture)
	{
		m_iBattle = battle;
		m_iPresent = present;
		m_iCapture = capture;
	}

	public void SetValue(int friend)
	{
		m_iFriend = friend;

		// Only the friend setter triggers UpdateBadgeValue, and only after SetMapEditor has
		// supplied an editor.
		if( m_pMapEditor )
			m_pMapEditor.UpdateBadgeValue();
	}

	public int GetBattleValue()
	{
		return m_iBattle;
	}

	public int GetPresentValue()
	{
		return m_iPresent;
	}

	public int GetCaptureValue()
	{
		return m_iCapture;
	}

	public int GetFriendValue()
	{
		return m_iFriend;
	}

	public void ResetBattleValue()
	{
		m_iBattle = 0;
	}

	public void SubPresentValue()
	{
		m_iPresent--;
	}
}
