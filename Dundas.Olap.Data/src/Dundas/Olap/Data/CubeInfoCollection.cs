/*
 * Typed list of the cubes of a data source.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of CubeInfo objects.
	/// </summary>
	public class CubeInfoCollection : System.Collections.CollectionBase
	{
		#region Indexers

		/// <summary>
		/// Gets the cube description at the given position.
		/// </summary>
		public CubeInfo this[ int index ]
		{
			get { return (CubeInfo)this.List[ index ]; }
		}

		#endregion // Indexers


		#region Methods

		/// <summary>
		/// Adds a cube description to the collection.
		/// </summary>
		/// <param name="cubeInfo">CubeInfo object.</param>
		/// <returns>CubeInfo index.</returns>
		public int Add( CubeInfo cubeInfo )
		{
			return this.List.Add( cubeInfo );
		}

		#endregion // Methods
	}
}
