/*
 * Typed list of the levels of a hierarchy, top level first.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of Level objects.
	/// </summary>
	public class LevelCollection : System.Collections.CollectionBase
	{
		#region Indexers

		/// <summary>
		/// Gets the level at the given position.
		/// </summary>
		public Level this[ int index ]
		{
			get { return (Level)this.List[ index ]; }
		}

		#endregion // Indexers


		#region Methods

		/// <summary>
		/// Adds a level to the collection.
		/// </summary>
		/// <param name="level">Level object.</param>
		/// <returns>Level index.</returns>
		public int Add( Level level )
		{
			return this.List.Add( level );
		}

		/// <summary>
		/// Finds a level by unique name.
		/// </summary>
		/// <param name="uniqueName">Level unique name.</param>
		/// <returns>Level, or null when none matches.</returns>
		public Level FindByUniqueName( string uniqueName )
		{
			foreach( Level level in this.List )
			{
				if( level.UniqueName == uniqueName )
					return level;
			}
			return null;
		}

		/// <summary>
		/// Finds a level by name.
		/// </summary>
		/// <param name="name">Level name.</param>
		/// <returns>Level, or null when none matches.</returns>
		public Level FindByName( string name )
		{
			foreach( Level level in this.List )
			{
				if( level.Name == name )
					return level;
			}
			return null;
		}

		#endregion // Methods
	}
}
