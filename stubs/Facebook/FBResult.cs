// Stand-in for the Facebook SDK's FBResult: the reply text and the error (null when none).
namespace Facebook
{
	public class FBResult
	{
		public string Text { get; private set; }
		public string Error { get; private set; }

		public FBResult(string text, string error)
		{
			Text = text;
			Error = error;
		}
	}
}
