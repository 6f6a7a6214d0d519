/*
 * Typed list of named values. Names need not be unique; FindByName returns the first.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of Property objects.
	/// </summary>
	public class PropertyCollection : System.Collections.CollectionBase
	{
		#region Methods

		/// <summary>
		/// Adds a property to the collection.
		/// </summary>
		/// <param name="property">Property object.</param>
		/// <returns>Property index.</returns>
		public int Add( Property property )
		{
			return this.List.Add( property );
		}

		/// <summary>
		/// Adds a property with the given name and value.
		/// </summary>
		/// <param name="name">Property name.</param>
		/// <param name="value">Property value.</param>
		/// <returns>Property index.</returns>
		public int Add( string name, object value )
		{
			return this.List.Add( new Property( name, value ) );
		}

		/// <summary>
		/// Finds a property by name.
		/// </summary>
		/// <param name="name">Property name.</param>
		/// <returns>The first property with the name, or null when none has it.</returns>
		public Property FindByName( string name )
		{
			foreach( Property property in this.List )
			{
				if( property.Name == name )
					return property;
			}
			return null;
		}

		#endregion // Methods
	}
}
