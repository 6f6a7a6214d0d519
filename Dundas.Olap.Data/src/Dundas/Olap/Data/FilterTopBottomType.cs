/*
 * Kinds of top/bottom limit. The query builder and OlapManager spell them differently; each
 * second spelling is an alias with the same value.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Kind of top/bottom limit.
	/// </summary>
	public enum FilterTopBottomType
	{
		/// <summary>
		/// No limit.
		/// </summary>
		None = 0,

		/// <summary>
		/// Keep the highest ranked members.
		/// </summary>
		TopN = 1,

		/// <summary>
		/// Same as TopN.
		/// </summary>
		Top = TopN,

		/// <summary>
		/// Keep the lowest ranked members.
		/// </summary>
		BottomN = 2,

		/// <summary>
		/// Same as BottomN.
		/// </summary>
		Bottom = BottomN
	}
}
