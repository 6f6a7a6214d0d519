/*
 * Dimension types, with the OLE DB for OLAP DIMENSION_TYPE codes the provider reads; only the
 * types the code tells apart are listed, and the provider maps any other code to Unknown.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Type of a dimension.
	/// </summary>
	public enum DimensionType
	{
		/// <summary>
		/// Type not known (MD_DIMTYPE_UNKNOWN).
		/// </summary>
		Unknown = 0,

		/// <summary>
		/// Time dimension (MD_DIMTYPE_TIME).
		/// </summary>
		Time = 1,

		/// <summary>
		/// The measures dimension (MD_DIMTYPE_MEASURE).
		/// </summary>
		Measures = 2,

		/// <summary>
		/// Same as Measures.
		/// </summary>
		Measure = Measures,

		/// <summary>
		/// Any other dimension (MD_DIMTYPE_OTHER).
		/// </summary>
		Other = 3
	}
}
