/*
 * Typed list of the axes of a cell set.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of Axis objects.
	/// </summary>
	public class AxisCollection : System.Collections.CollectionBase
	{
		#region Methods

		/// <summary>
		/// Adds an axis to the collection.
		/// </summary>
		/// <param name="axis">Axis object.</param>
		/// <returns>Axis index.</returns>
		public int Add( Axis axis )
		{
			return this.List.Add( axis );
		}

		#endregion // Methods
	}
}
