/*
 * Sort orders. The names are also localization keys in OlapManager, so they must not change.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Order of members.
	/// </summary>
	public enum MemberSortOrder
	{
		/// <summary>
		/// Not sorted.
		/// </summary>
		None = 0,

		/// <summary>
		/// Ascending within each parent (ASC).
		/// </summary>
		Ascending = 1,

		/// <summary>
		/// Descending within each parent (DESC).
		/// </summary>
		Descending = 2,

		/// <summary>
		/// Ascending across the whole axis, ignoring the hierarchy (BASC).
		/// </summary>
		BreakHierarchyAsc = 3,

		/// <summary>
		/// Descending across the whole axis, ignoring the hierarchy (BDESC).
		/// </summary>
		BreakHierarchyDesc = 4
	}
}
