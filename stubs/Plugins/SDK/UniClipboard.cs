// Stand-in for the UniClipboard plugin: the system clipboard, kept as text for the run.
public static class UniClipboard
{
	static string _text = string.Empty;

	public static void SetText(string text)
	{
		_text = text ?? string.Empty;
	}

	public static string GetText()
	{
		return _text;
	}
}
