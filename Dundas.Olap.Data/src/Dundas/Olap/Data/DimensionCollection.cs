/*
 * Typed list of the dimensions of a cube.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of Dimension objects.
	/// </summary>
	public class DimensionCollection : System.Collections.CollectionBase
	{
		#region Methods

		/// <summary>
		/// Adds a dimension to the collection.
		/// </summary>
		/// <param name="dimension">Dimension object.</param>
		/// <returns>Dimension index.</returns>
		public int Add( Dimension dimension )
		{
			return this.List.Add( dimension );
		}

		/// <summary>
		/// Finds a dimension by name.
		/// </summary>
		/// <param name="name">Dimension name.</param>
		/// <returns>Dimension, or null when none matches.</returns>
		public Dimension FindByName( string name )
		{
			foreach( Dimension dimension in this.List )
			{
				if( dimension.Name == name )
					return dimension;
			}
			return null;
		}

		/// <summary>
		/// Finds a dimension by unique name.
		/// </summary>
		/// <param name="uniqueName">Dimension unique name.</param>
		/// <returns>Dimension, or null when none matches.</returns>
		public Dimension FindByUniqueName( string uniqueName )
		{
			foreach( Dimension dimension in this.List )
			{
				if( dimension.UniqueName == uniqueName )
					return dimension;
			}
			return null;
		}

		#endregion // Methods
	}
}
