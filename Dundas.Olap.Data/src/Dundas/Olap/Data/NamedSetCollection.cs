/*
 * Typed list of the named sets of a cube.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of NamedSet objects.
	/// </summary>
	public class NamedSetCollection : System.Collections.CollectionBase
	{
		#region Methods

		/// <summary>
		/// Adds a named set to the collection.
		/// </summary>
		/// <param name="namedSet">NamedSet object.</param>
		/// <returns>NamedSet index.</returns>
		public int Add( NamedSet namedSet )
		{
			return this.List.Add( namedSet );
		}

		#endregion // Methods
	}
}
