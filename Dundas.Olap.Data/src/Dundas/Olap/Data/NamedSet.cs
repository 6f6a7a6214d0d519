/*
 * A named set defined on the cube: its name, display texts and the MDX expression that the query
 * builder puts in place of a dimension descriptor that uses it.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Named set of a cube.
	/// </summary>
	public class NamedSet
	{
		#region Properties

		/// <summary>
		/// Gets or sets the set name.
		/// </summary>
		public string Name { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the set description.
		/// </summary>
		public string Description { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the set caption.
		/// </summary>
		public string Caption { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the MDX expression of the set.
		/// </summary>
		public string Expression { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the display folder.
		/// </summary>
		public string DisplayFolder { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the unique names of the hierarchies the set uses, separated by commas.
		/// </summary>
		public string Dimensions { get; set; } = string.Empty;

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Gets the caption, or the name when there is no caption.
		/// </summary>
		/// <returns>Display text of the set.</returns>
		public override string ToString()
		{
			return ( this.Caption != null && this.Caption.Length > 0 ) ? this.Caption : this.Name;
		}

		#endregion // Methods
	}
}
