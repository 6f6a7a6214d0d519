/*
 * Typed list of the tuples of an axis.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of Tuple objects.
	/// </summary>
	public class TupleCollection : System.Collections.CollectionBase
	{
		#region Methods

		/// <summary>
		/// Adds a tuple to the collection.
		/// </summary>
		/// <param name="tuple">Tuple object.</param>
		/// <returns>Tuple index.</returns>
		public int Add( Tuple tuple )
		{
			return this.List.Add( tuple );
		}

		#endregion // Methods
	}
}
