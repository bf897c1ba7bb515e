/// <summary>
/// String helpers: trimming that maps null or empty input to an empty string, and replacement of
/// single and double quotes with XML entities.
/// </summary>
public static class UtilStrings
{
	public static string TrimSpace(string untrimmed)
	{
		if(string.IsNullOrEmpty(untrimmed))
		{
			return string.Empty;
		}
		
		return untrimmed.Trim();
	}
	
	public static string ReplaceUnsafeChars(string source)
	{
		source = source.Replace("\'", "&apos;");
		source = source.Replace("\"", "&quot;");
		return source;
	}
}
