// Stand-in for the Facebook SDK's call result (global FBResult): Error is null on success, Text
// holds the JSON answer.
public class FBResult
{
	private readonly string text;
	private readonly string error;

	public FBResult(string text, string error = null)
	{
		this.text = text;
		this.error = error;
	}

	public string Error
	{
		get { return error; }
	}

	public string Text
	{
		get { return text; }
	}
}
