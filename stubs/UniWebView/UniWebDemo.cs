// Stand-in for the UniWebView plugin's demo script: its alert would show in the web view, which
// shows nothing here.
using UnityEngine;

public class UniWebDemo : MonoBehaviour
{
	public void ShowAlertInWebview(float time, bool first) { }
}
