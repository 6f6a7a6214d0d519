/*
 * Meaning of the top/bottom value. The query builder and OlapManager spell the count
 * differently; the second spelling is an alias with the same value.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Meaning of the top/bottom value.
	/// </summary>
	public enum FilterTopBottomValueType
	{
		/// <summary>
		/// Number of members to keep (TOPCOUNT, BOTTOMCOUNT).
		/// </summary>
		Count = 0,

		/// <summary>
		/// Same as Count.
		/// </summary>
		Value = Count,

		/// <summary>
		/// Percentage of the total to keep (TOPPERCENT, BOTTOMPERCENT).
		/// </summary>
		Percentage = 1
	}
}
