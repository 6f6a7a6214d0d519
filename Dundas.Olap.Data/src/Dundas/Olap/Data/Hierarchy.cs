/*
 * A hierarchy of a dimension: its levels, top first, and its display settings.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Hierarchy of a dimension.
	/// </summary>
	public class Hierarchy
	{
		#region Fields

		/// <summary>
		/// Fixed when the hierarchy is created.
		/// </summary>
		private bool _visible;

		/// <summary>
		/// Filled by the provider after construction.
		/// </summary>
		private LevelCollection _levels = new LevelCollection();

		#endregion // Fields


		#region Constructors

		/// <summary>
		/// Creates a hierarchy.
		/// </summary>
		/// <param name="visible">Indicates if the hierarchy is shown.</param>
		public Hierarchy( bool visible )
		{
			this._visible = visible;
		}

		#endregion // Constructors


		#region Properties

		/// <summary>
		/// Gets the flag that indicates if the hierarchy is shown.
		/// </summary>
		public bool Visible
		{
			get { return this._visible; }
		}

		/// <summary>
		/// Gets or sets the display folder.
		/// </summary>
		public string DisplayFolder { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the hierarchy name.
		/// </summary>
		public string Name { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the hierarchy unique name.
		/// </summary>
		public string UniqueName { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the hierarchy description.
		/// </summary>
		public string Description { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the hierarchy caption.
		/// </summary>
		public string Caption { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the unique name of the default member.
		/// </summary>
		public string DefaultMemberUniqueName { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the dimension the hierarchy belongs to.
		/// </summary>
		public Dimension ParentDimension { get; set; }

		/// <summary>
		/// Gets the levels of the hierarchy, top level first.
		/// </summary>
		public LevelCollection Levels
		{
			get { return this._levels; }
		}

		#endregion // Properties
	}
}
