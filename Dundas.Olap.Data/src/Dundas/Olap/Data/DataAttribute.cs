/*
 * Fixed names of the data model.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Fixed names of the data model.
	/// </summary>
	public static class DataAttribute
	{
		/// <summary>
		/// Name of the measures dimension.
		/// </summary>
		public const string MeasuresDimension = "Measures";
	}
}
