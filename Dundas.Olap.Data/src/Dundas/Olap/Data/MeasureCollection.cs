/*
 * Typed list of the measures of a cube.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of Measure objects.
	/// </summary>
	public class MeasureCollection : System.Collections.CollectionBase
	{
		#region Indexers

		/// <summary>
		/// Gets the measure at the given position.
		/// </summary>
		public Measure this[ int index ]
		{
			get { return (Measure)this.List[ index ]; }
		}

		#endregion // Indexers


		#region Methods

		/// <summary>
		/// Adds a measure to the collection.
		/// </summary>
		/// <param name="measure">Measure object.</param>
		/// <returns>Measure index.</returns>
		public int Add( Measure measure )
		{
			return this.List.Add( measure );
		}

		#endregion // Methods
	}
}
