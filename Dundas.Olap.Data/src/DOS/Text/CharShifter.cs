/*
 * Subtracts a fixed offset from every character code in place, end to start, and returns the
 * interned string.
 */
namespace DOS.Text
{
	internal static class CharShifter
	{
		internal static string ShiftAndIntern(string encoded)
		{
			char[] chars = encoded.ToCharArray();
			char[] source = chars;
			int num = chars.Length;
			int index;
			while (true)
			{
				if (num <= 0)
				{
					return string.Intern(new string(chars));
				}
				index = --num;
				// Codes below the offset wrap around modulo 65536, since the cast is unchecked by
				// default.
				chars[index] = (char)(source[index] - 5225);
				chars = source;
			}
		}
	}
}
