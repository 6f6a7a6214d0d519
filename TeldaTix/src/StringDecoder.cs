/// <summary>
/// Shifts every character down by a fixed offset, then returns the interned result so equal decoded
/// strings share one instance.
/// </summary>
internal static class StringDecoder
{
	internal static string Decode(string encoded)
	{
		char[] chars = encoded.ToCharArray();
		int num = chars.Length;
		while (num > 0)
		{
			num--;
			chars[num] = (char)(chars[num] - 5225);
		}
		return string.Intern(new string(chars));
	}
}
