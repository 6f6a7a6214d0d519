/*
 * One axis of a cell set: its name as the query result gives it and its tuples in position order.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Axis of a cell set.
	/// </summary>
	public class Axis
	{
		#region Fields

		/// <summary>
		/// One tuple per axis position.
		/// </summary>
		private TupleCollection _tupleSet = new TupleCollection();

		#endregion // Fields


		#region Properties

		/// <summary>
		/// Gets or sets the axis name, for example "Axis(0)".
		/// </summary>
		public string Name { get; set; } = string.Empty;

		/// <summary>
		/// Gets the tuples of the axis.
		/// </summary>
		public TupleCollection TupleSet
		{
			get { return this._tupleSet; }
		}

		#endregion // Properties
	}
}
