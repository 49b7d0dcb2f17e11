// Stand-in for the UniWebView plugin's message from a page: the path and the arguments of the
// url-scheme link that the page opened.
using System.Collections.Generic;

public class UniWebViewMessage
{
	public string path;
	public Dictionary<string, string> args = new Dictionary<string, string>();
}
