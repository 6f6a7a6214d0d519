/*
 * A named value attached to a member or a member descriptor.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Named property value.
	/// </summary>
	public class Property
	{
		#region Constructors

		/// <summary>
		/// Creates a property; PropertyCollection.Add(string, object) is the public way.
		/// </summary>
		/// <param name="name">Property name.</param>
		/// <param name="value">Property value.</param>
		internal Property( string name, object value )
		{
			this.Name = name;
			this.Value = value;
		}

		#endregion // Constructors


		#region Properties

		/// <summary>
		/// Gets the property name.
		/// </summary>
		public string Name { get; }

		/// <summary>
		/// Gets the property value.
		/// </summary>
		public object Value { get; }

		#endregion // Properties
	}
}
