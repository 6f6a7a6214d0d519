/*
 * The result of a query: one Axis per query axis, in the order the query names them.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Result of a query executed by a data provider.
	/// </summary>
	public class CellSet
	{
		#region Fields

		/// <summary>
		/// Filled by the provider after construction.
		/// </summary>
		private AxisCollection _axes = new AxisCollection();

		#endregion // Fields


		#region Constructors

		/// <summary>
		/// Creates an empty cell set.
		/// </summary>
		/// <param name="provider">Provider that runs the query. Members of the cell set reach a
		/// provider through the schema (OlapManager gives them their schema level), so the cell
		/// set does not keep it.</param>
		public CellSet( IDataProvider provider )
		{
		}

		#endregion // Constructors


		#region Properties

		/// <summary>
		/// Gets the axes of the cell set.
		/// </summary>
		public AxisCollection Axes
		{
			get { return this._axes; }
		}

		#endregion // Properties
	}
}
