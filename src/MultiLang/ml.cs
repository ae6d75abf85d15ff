namespace MultiLang
{
	/// <summary>
	/// Text lookup behind every user-visible string: each call names the text by a number and
	/// hands in its English wording. No translations exist, so the wording handed in is returned
	/// unchanged.
	/// </summary>
	public static class ml
	{
		public static string ml_string(int id, string text)
		{
			return text;
		}
	}
}
