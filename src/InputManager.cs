using UnityEngine;

/// <summary>
/// The touch of this frame, read from Input each frame: Begin on the frame it lands, Moved while it
/// is held, Ended on the frame it lifts, then None. Also opens the on-screen keyboard.
/// </summary>
public class InputManager : SingletonMonoBehaviourBase<InputManager>
{
	public enum State
	{
		None,
		Begin,
		Moved,
		Ended,
		Pinch,
	}

	private State					m_eState;
	private Vector3					m_vTouchPos;
	private bool					m_bTouchGUI;
	private float					m_fPinchValue = 1.0f;	// ピンチ開始時の指の間隔 / 今の間隔
	private float					m_fPinchStart;
	private TouchScreenKeyboard		m_pKeyboard;

	void Update()
	{
		if( Input.touchCount >= 2 )
		{
			// 二本指: 間隔の変化をピンチ値にする
			float fDist = Vector3.Distance( Input.GetTouch( 0 ).position, Input.GetTouch( 1 ).position );
			if( m_eState != State.Pinch )
			{
				m_fPinchStart = fDist;
			}
			m_fPinchValue	= fDist > 0.0f ? m_fPinchStart / fDist : 1.0f;
			m_eState		= State.Pinch;
			return;
		}

		if( Input.GetMouseButtonDown( 0 ) )
		{
			m_eState = State.Begin;
		}
		else if( Input.GetMouseButtonUp( 0 ) )
		{
			m_eState = State.Ended;
		}
		else if( Input.GetMouseButton( 0 ) )
		{
			m_eState = State.Moved;
		}
		else
		{
			m_eState = State.None;
		}

		if( m_eState != State.None )
		{
			m_vTouchPos = Input.mousePosition;
			m_bTouchGUI = UICamera.hoveredObject != null;
		}
	}

	public State GetState()			{ return m_eState; }
	/// <summary>True from the frame a touch lands to the frame it lifts.</summary>
	public bool IsTouch()			{ return m_eState != State.None; }
	/// <summary>The screen point of the touch (the last one after it lifts).</summary>
	public Vector3 GetTouchPos()	{ return m_vTouchPos; }
	/// <summary>How far the pinch has scaled: 1 at its start, above 1 as the fingers close.</summary>
	public float GetPinchValue()	{ return m_fPinchValue; }
	/// <summary>True when the touch is on a UI widget.</summary>
	public bool IsTouchGUI()		{ return m_bTouchGUI; }

	public void ShowKeyboard( string strText, TouchScreenKeyboardType eType )
	{
		m_pKeyboard = TouchScreenKeyboard.Open( strText, eType );
	}

	public bool IsShowingKeyboard()
	{
		return m_pKeyboard != null && !m_pKeyboard.done && !m_pKeyboard.wasCanceled;
	}

	public string GetKeyboardString()
	{
		return m_pKeyboard.text;
	}
}
