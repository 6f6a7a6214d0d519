/*
 * Filter conditions. The query builder and OlapManager spell some of them differently; each
 * second spelling is an alias with the same value.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Condition a filter tests a measure with.
	/// </summary>
	public enum FilterCondition
	{
		/// <summary>
		/// No filter.
		/// </summary>
		None = 0,

		/// <summary>
		/// Value equal to FilterValue.
		/// </summary>
		EqualTo = 1,

		/// <summary>
		/// Same as EqualTo.
		/// </summary>
		Equal = EqualTo,

		/// <summary>
		/// Value not equal to FilterValue.
		/// </summary>
		NotEqualTo = 2,

		/// <summary>
		/// Same as NotEqualTo.
		/// </summary>
		NotEqual = NotEqualTo,

		/// <summary>
		/// Value less than FilterValue.
		/// </summary>
		LessThan = 3,

		/// <summary>
		/// Value less than or equal to FilterValue.
		/// </summary>
		LessThanOrEqualTo = 4,

		/// <summary>
		/// Same as LessThanOrEqualTo.
		/// </summary>
		LessThanOrEqual = LessThanOrEqualTo,

		/// <summary>
		/// Value greater than FilterValue.
		/// </summary>
		GreaterThan = 5,

		/// <summary>
		/// Same as GreaterThan (spelling used by the query builder).
		/// </summary>
		GreatherThan = GreaterThan,

		/// <summary>
		/// Value greater than or equal to FilterValue.
		/// </summary>
		GreaterThanOrEqualTo = 6,

		/// <summary>
		/// Same as GreaterThanOrEqualTo (spelling used by the query builder).
		/// </summary>
		GreatherThanOrEqual = GreaterThanOrEqualTo,

		/// <summary>
		/// Value from FilterValue to FilterValue2, both included.
		/// </summary>
		Between = 7,

		/// <summary>
		/// Same as Between.
		/// </summary>
		In = Between,

		/// <summary>
		/// Value below FilterValue or above FilterValue2.
		/// </summary>
		NotBetween = 8,

		/// <summary>
		/// Same as NotBetween.
		/// </summary>
		Out = NotBetween
	}
}
