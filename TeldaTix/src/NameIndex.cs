/*
 * Holds one shared static map from names to integers, which stays null until other code assigns
 * it.
 */
using System.Collections.Generic;

internal class NameIndex
{
	internal static Dictionary<string, int> Indexes;
}
