// Stand-in for NGUI's buttons and tweens. UIButtonMessage keeps its target and function name and sends
// that message when clicked; a tween's Play sets its end and calls onFinished on the next frame.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public bool isEnabled = true;
}

public class UIButtonScale : MonoBehaviour
{
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;
	public bool includeChildren;

	/// <summary>What a tap does: the message goes to the target (this object when none is set).</summary>
	public void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject t = target != null ? target : gameObject;
		if (includeChildren) t.BroadcastMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		else t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>NGUI's touch handling: nothing is drawn, so no widget is ever under a touch.</summary>
public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
}

public class EventDelegate
{
	public delegate void Callback();
}

public class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate.Callback> onFinished = new List<EventDelegate.Callback>();

	public void SetOnFinished(EventDelegate.Callback del)
	{
		onFinished.Clear();
		onFinished.Add(del);
	}

	public void Play() { Play(true); }
	public void Play(bool forward)
	{
		enabled = true;
		StartCoroutine(Finish());
	}

	IEnumerator Finish()
	{
		yield return null;
		foreach (EventDelegate.Callback cb in onFinished.ToArray()) cb();
	}
}
