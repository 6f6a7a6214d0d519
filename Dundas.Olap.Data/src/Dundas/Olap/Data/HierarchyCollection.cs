/*
 * Typed list of the hierarchies of a dimension.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of Hierarchy objects.
	/// </summary>
	public class HierarchyCollection : System.Collections.CollectionBase
	{
		#region Methods

		/// <summary>
		/// Adds a hierarchy to the collection.
		/// </summary>
		/// <param name="hierarchy">Hierarchy object.</param>
		/// <returns>Hierarchy index.</returns>
		public int Add( Hierarchy hierarchy )
		{
			return this.List.Add( hierarchy );
		}

		#endregion // Methods
	}
}
