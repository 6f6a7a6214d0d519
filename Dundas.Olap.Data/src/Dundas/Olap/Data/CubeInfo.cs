/*
 * Name, caption and description of a cube, as GetCubesInfo lists them.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Description of a cube.
	/// </summary>
	public class CubeInfo
	{
		#region Constructors

		/// <summary>
		/// Creates a cube description with empty texts.
		/// </summary>
		public CubeInfo()
		{
		}

		/// <summary>
		/// Creates a cube description.
		/// </summary>
		/// <param name="name">Cube name.</param>
		/// <param name="caption">Cube caption.</param>
		/// <param name="description">Cube description.</param>
		public CubeInfo( string name, string caption, string description )
		{
			this.Name = name;
			this.Caption = caption;
			this.Description = description;
		}

		#endregion // Constructors


		#region Properties

		/// <summary>
		/// Gets or sets the cube name.
		/// </summary>
		public string Name { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the cube caption.
		/// </summary>
		public string Caption { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the cube description.
		/// </summary>
		public string Description { get; set; } = string.Empty;

		#endregion // Properties
	}
}
