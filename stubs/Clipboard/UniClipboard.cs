// Stand-in for the UniClipboard plugin: a clipboard held in memory by the process.
public static class UniClipboard
{
	private static string _text = "";

	public static void SetText(string text)
	{
		_text = text;
	}

	public static string GetText()
	{
		return _text;
	}
}
