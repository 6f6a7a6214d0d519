/*
 * A level of a hierarchy. Its members are loaded on demand: the first read of Members asks the
 * provider of the schema the level belongs to (Level -> Hierarchy -> Dimension ->
 * CubeDataSchema) and keeps the result.
 */
using System;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Level of a hierarchy.
	/// </summary>
	public class Level
	{
		#region Fields

		/// <summary>
		/// Null until the members are first read, and again after MembersOnDemandLoaded is set to false.
		/// </summary>
		private MemberCollection _members;

		/// <summary>
		/// True once the provider has been asked for the members.
		/// </summary>
		private bool _membersOnDemandLoaded;

		#endregion // Fields


		#region Properties

		/// <summary>
		/// Gets or sets the level type.
		/// </summary>
		public LevelType LevelType { get; set; } = LevelType.Regular;

		/// <summary>
		/// Gets or sets the level name.
		/// </summary>
		public string Name { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the level unique name.
		/// </summary>
		public string UniqueName { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the level description.
		/// </summary>
		public string Description { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the level caption.
		/// </summary>
		public string Caption { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the hierarchy the level belongs to.
		/// </summary>
		public Hierarchy ParentHierarchy { get; set; }

		/// <summary>
		/// Gets or sets the flag that indicates if the members have been loaded from the provider.
		/// Setting it to false drops the loaded members, so the next read fetches them again.
		/// </summary>
		public bool MembersOnDemandLoaded
		{
			get { return this._membersOnDemandLoaded; }
			set
			{
				this._membersOnDemandLoaded = value;
				if( !value )
				{
					this._members = null;
				}
			}
		}

		/// <summary>
		/// Gets the members of the level. The first read asks the provider of the level's schema
		/// and keeps the result; without a reachable provider the collection is empty and nothing
		/// is marked as loaded.
		/// </summary>
		public MemberCollection Members
		{
			get
			{
				if( !this._membersOnDemandLoaded )
				{
					CubeDataSchema schema = this.GetSchema();
					this.LoadMembers( ( schema != null ) ? schema.DataProvider : null );
				}
				if( this._members == null )
				{
					this._members = new MemberCollection( this );
				}
				return this._members;
			}
		}

		/// <summary>
		/// Gets the members loaded so far, without loading; null when none were.
		/// </summary>
		internal MemberCollection LoadedMembers
		{
			get { return this._members; }
		}

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Gets the visible members of the level, loading them through the provider of the given
		/// schema when they are not loaded yet. Sorting and filtering by a measure are done by
		/// the query; here the members are only ordered by caption when the axis's descriptor of
		/// the level's dimension has a MemberSortOrder.
		/// </summary>
		/// <param name="schema">Schema of the cube the level belongs to.</param>
		/// <param name="axis">Axis the members are shown on; may be null.</param>
		/// <returns>Visible members of the level.</returns>
		public MemberCollection GetFilteredAndSortedMemberList( CubeDataSchema schema, AxisDescriptor axis )
		{
			if( schema == null )
			{
				throw new ArgumentNullException( "schema" );
			}
			if( !this._membersOnDemandLoaded )
			{
				this.LoadMembers( schema.DataProvider );
			}
			Dimension dimension = ( this.ParentHierarchy != null ) ? this.ParentHierarchy.ParentDimension : null;
			return MemberCollection.GetVisibleMembers( this._members, new MemberCollection( this ), dimension, axis );
		}

		/// <summary>
		/// Gets the caption, or the name when there is no caption.
		/// </summary>
		/// <returns>Display text of the level.</returns>
		public override string ToString()
		{
			return ( this.Caption != null && this.Caption.Length > 0 ) ? this.Caption : this.Name;
		}

		/// <summary>
		/// Asks the provider for the members when it loads members on demand.
		/// </summary>
		/// <param name="provider">Provider to ask; nothing happens when null.</param>
		private void LoadMembers( IDataProvider provider )
		{
			if( provider != null && provider.SupportsMembersOnDemand )
			{
				this._members = provider.GetLevelMembers( this );
				this._membersOnDemandLoaded = true;
			}
		}

		/// <summary>
		/// Gets the schema through the hierarchy and dimension of the level.
		/// </summary>
		/// <returns>Schema, or null when the level is not attached to one.</returns>
		internal CubeDataSchema GetSchema()
		{
			if( this.ParentHierarchy == null || this.ParentHierarchy.ParentDimension == null )
			{
				return null;
			}
			return this.ParentHierarchy.ParentDimension.ParentCubeDataSchema;
		}

		#endregion // Methods
	}
}
