// Stand-in for the UniWebView plugin's insets event. Its handlers take the game's own
// UniWebViewOrientation, which this assembly cannot name, so `+=` keeps them as a Delegate.
using System;

public class UniWebViewInsetsHandlers
{
	public Delegate handlers;

	public static UniWebViewInsetsHandlers operator +(UniWebViewInsetsHandlers h, Delegate handler)
	{
		h.handlers = Delegate.Combine(h.handlers, handler);
		return h;
	}
}
