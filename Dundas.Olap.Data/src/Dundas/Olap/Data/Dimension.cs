/*
 * A dimension of a cube: its hierarchies and the rules that pick its default hierarchy and level.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Dimension of a cube.
	/// </summary>
	public class Dimension
	{
		#region Fields

		/// <summary>
		/// Filled by the provider after construction.
		/// </summary>
		private HierarchyCollection _hierarchies = new HierarchyCollection();

		#endregion // Fields


		#region Properties

		/// <summary>
		/// Gets or sets the dimension name.
		/// </summary>
		public string Name { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the dimension unique name.
		/// </summary>
		public string UniqueName { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the dimension description.
		/// </summary>
		public string Description { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the dimension caption.
		/// </summary>
		public string Caption { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the name or unique name of the default hierarchy; empty when the first hierarchy is the default.
		/// </summary>
		public string DefaultHierarchyName { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the dimension type.
		/// </summary>
		public DimensionType DimensionType { get; set; } = DimensionType.Unknown;

		/// <summary>
		/// Gets or sets the schema the dimension belongs to.
		/// </summary>
		public CubeDataSchema ParentCubeDataSchema { get; set; }

		/// <summary>
		/// Gets the hierarchies of the dimension.
		/// </summary>
		public HierarchyCollection Hierarchies
		{
			get { return this._hierarchies; }
		}

		/// <summary>
		/// Gets the flag that indicates if any hierarchy of the dimension is shown.
		/// </summary>
		public bool Visible
		{
			get
			{
				foreach( Hierarchy hierarchy in this._hierarchies )
				{
					if( hierarchy.Visible )
						return true;
				}
				return false;
			}
		}

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Gets the hierarchy DefaultHierarchyName names, by name or unique name, else the first hierarchy.
		/// </summary>
		/// <returns>Default hierarchy, or null when the dimension has no hierarchies.</returns>
		public Hierarchy GetDefaultHierarchy()
		{
			if( this.DefaultHierarchyName != null && this.DefaultHierarchyName.Length > 0 )
			{
				foreach( Hierarchy hierarchy in this._hierarchies )
				{
					if( hierarchy.Name == this.DefaultHierarchyName || hierarchy.UniqueName == this.DefaultHierarchyName )
						return hierarchy;
				}
			}
			// The loop returns the first hierarchy, if any.
			foreach( Hierarchy hierarchy in this._hierarchies )
			{
				return hierarchy;
			}
			return null;
		}

		/// <summary>
		/// Gets the first level of the default hierarchy that is not an All level, else its first level.
		/// </summary>
		/// <returns>Default level, or null when the default hierarchy has no levels.</returns>
		public Level GetDefaultLevel()
		{
			Hierarchy hierarchy = this.GetDefaultHierarchy();
			if( hierarchy == null || hierarchy.Levels.Count == 0 )
			{
				return null;
			}
			foreach( Level level in hierarchy.Levels )
			{
				if( level.LevelType != LevelType.All )
					return level;
			}
			return hierarchy.Levels[ 0 ];
		}

		#endregion // Methods
	}
}
