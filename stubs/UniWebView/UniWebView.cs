// Stand-in for the UniWebView plugin's web view: it keeps the URL, logs it as Application.OpenURL
// does, and reports each load as done through OnLoadComplete; it shows nothing and sends no messages.
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	/// <summary>The insets handlers; nothing is shown, so they are never asked.</summary>
	public UniWebViewInsetsHandlers InsetsForScreenOreitation = new UniWebViewInsetsHandlers();

	public string url;
	public bool backButtonEnable = true;

	public void AddUrlScheme(string scheme) { }

	public void Load()
	{
		Debug.Log("UniWebView Load: " + url);
		if (OnLoadComplete != null) OnLoadComplete(this, true, null);
	}

	public void LoadHTMLString(string htmlString, string baseUrl)
	{
		if (OnLoadComplete != null) OnLoadComplete(this, true, null);
	}

	public void Show() { }
	public void Hide() { }
}
