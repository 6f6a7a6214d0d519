/*
 * A member of a cube dimension. Members are created by the data provider, either as members of a
 * level, as children of a member or as the members of a cell set tuple. Child members are loaded
 * on demand: the first read of ChildMembers asks the provider of the schema the member belongs
 * to, which the member reaches through its ParentLevel or, failing that, its ParentMember chain.
 * A member with neither (one that came from a cell set) gets its children through
 * GetFilteredAndSortedChildMemberList, which is given the schema.
 */
using System;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Member of a cube dimension.
	/// </summary>
	public class Member
	{
		#region Fields

		/// <summary>
		/// Null until the first read of ChildMembers, and again after ResetChildInfo.
		/// </summary>
		private MemberCollection _childMembers;

		/// <summary>
		/// True once the provider has been asked for the child members.
		/// </summary>
		private bool _membersOnDemandLoaded;

		/// <summary>
		/// The parent as set, or as found once by the ParentMember getter.
		/// </summary>
		private Member _parentMember;

		/// <summary>
		/// True once the ParentMember getter has asked the provider, so a member at the top of
		/// its hierarchy costs one request only.
		/// </summary>
		private bool _parentMemberLookedUp;

		/// <summary>
		/// Provider-specific data, for example the provider's own member object.
		/// </summary>
		private PropertyCollection _properties = new PropertyCollection();

		#endregion // Fields


		#region Properties

		/// <summary>
		/// Gets or sets the member name.
		/// </summary>
		public string Name { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the member unique name.
		/// </summary>
		public string UniqueName { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the member caption.
		/// </summary>
		public string Caption { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the member description.
		/// </summary>
		public string Description { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the depth of the member's level in its hierarchy.
		/// </summary>
		public int LevelDepth { get; set; }

		/// <summary>
		/// Gets or sets the unique name of the member's level.
		/// </summary>
		public string LevelUniqueName { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the flag that indicates if the member is drilled down on a cell set axis.
		/// </summary>
		public bool DrilledDown { get; set; }

		/// <summary>
		/// Gets or sets the flag that indicates if the member has child members.
		/// </summary>
		public bool HasChildMembers { get; set; }

		/// <summary>
		/// Gets or sets the flag that indicates if the member is shown. The filtered member lists
		/// leave out hidden members.
		/// </summary>
		public bool Visible { get; set; } = true;

		/// <summary>
		/// Gets or sets the level the member belongs to.
		/// </summary>
		public Level ParentLevel { get; set; }

		/// <summary>
		/// Gets or sets the parent member. When none was set, the first read asks the provider
		/// of the member's level for the parent and returns the schema's loaded instance of it
		/// if there is one; null for a member at the top of its hierarchy.
		/// </summary>
		public Member ParentMember
		{
			get
			{
				if( this._parentMember == null && !this._parentMemberLookedUp && this.ParentLevel != null )
				{
					this._parentMemberLookedUp = true;
					CubeDataSchema schema = this.ParentLevel.GetSchema();
					IDataProvider provider = ( schema != null ) ? schema.DataProvider : null;
					if( provider != null && provider.SupportsMembersOnDemand )
					{
						Member parent = provider.GetParentMember( this );
						if( parent != null )
						{
							// The provider's fresh object knows no level, so the schema's own
							// instance is preferred, which can load its children in turn.
							Member schemaParent = schema.FindMemberByUniqueName( parent.UniqueName, false );
							if( schemaParent == null && parent.ParentLevel == null && parent.LevelUniqueName.Length > 0 )
							{
								parent.ParentLevel = schema.FindLevelByUniqueName( parent.LevelUniqueName );
							}
							this._parentMember = ( schemaParent != null ) ? schemaParent : parent;
						}
					}
				}
				return this._parentMember;
			}
			set
			{
				this._parentMember = value;
			}
		}

		/// <summary>
		/// Gets the provider-specific properties of the member.
		/// </summary>
		public PropertyCollection Properties
		{
			get { return this._properties; }
		}

		/// <summary>
		/// Gets the child members. The first read asks the provider of the member's schema and
		/// keeps the result; without a reachable provider the collection is empty and nothing is
		/// marked as loaded.
		/// </summary>
		public MemberCollection ChildMembers
		{
			get
			{
				if( !this._membersOnDemandLoaded )
				{
					this.LoadChildMembers( this.GetDataProvider() );
				}
				if( this._childMembers == null )
				{
					this._childMembers = new MemberCollection( this );
				}
				return this._childMembers;
			}
		}

		/// <summary>
		/// Gets the flag that indicates if the child members have been loaded from the provider.
		/// </summary>
		public bool MembersOnDemandLoaded
		{
			get { return this._membersOnDemandLoaded; }
		}

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Gets the dimension of the member through its level or its parent member.
		/// </summary>
		/// <returns>Dimension, or null when the member is attached to neither.</returns>
		public Dimension GetDimension()
		{
			if( this.ParentLevel != null && this.ParentLevel.ParentHierarchy != null )
			{
				return this.ParentLevel.ParentHierarchy.ParentDimension;
			}
			return ( this._parentMember != null ) ? this._parentMember.GetDimension() : null;
		}

		/// <summary>
		/// Drops the loaded child members, so the next read of ChildMembers fetches them again.
		/// </summary>
		public void ResetChildInfo()
		{
			this._childMembers = null;
			this._membersOnDemandLoaded = false;
		}

		/// <summary>
		/// Gets the visible child members through the provider of the given schema. The member
		/// may come from a cell set: the children are loaded onto the schema's own instance of
		/// the member (loading the member's level when needed), so that
		/// schema.FindMemberByUniqueName finds them later with their ParentMember set. Sorting
		/// and filtering by a measure are done by the query; here the children are only ordered
		/// by caption when the axis's descriptor of the member's dimension has a MemberSortOrder.
		/// </summary>
		/// <param name="schema">Schema of the cube the member belongs to.</param>
		/// <param name="axis">Axis the member is shown on; may be null.</param>
		/// <returns>Visible child members.</returns>
		public MemberCollection GetFilteredAndSortedChildMemberList( CubeDataSchema schema, AxisDescriptor axis )
		{
			if( schema == null )
			{
				throw new ArgumentNullException( "schema" );
			}

			Member target = schema.FindMemberByUniqueName( this.UniqueName, false );
			if( target == null )
			{
				Level level = this.ParentLevel;
				if( level == null && this.LevelUniqueName.Length > 0 )
				{
					level = schema.FindLevelByUniqueName( this.LevelUniqueName );
				}
				if( level != null )
				{
					target = schema.FindMemberByUniqueName( level.UniqueName, this.UniqueName, true );
				}
			}
			if( target == null )
			{
				target = this;
			}

			if( !target._membersOnDemandLoaded )
			{
				target.LoadChildMembers( schema.DataProvider );
			}

			Dimension dimension = target.GetDimension();
			if( dimension == null )
			{
				dimension = this.GetDimension();
			}
			return MemberCollection.GetVisibleMembers( target._childMembers, new MemberCollection( target ), dimension, axis );
		}

		/// <summary>
		/// Asks the provider for the child members when it loads members on demand.
		/// </summary>
		/// <param name="provider">Provider to ask; nothing happens when null.</param>
		private void LoadChildMembers( IDataProvider provider )
		{
			if( provider != null && provider.SupportsMembersOnDemand )
			{
				this._childMembers = provider.GetChildMembers( this );
				this._membersOnDemandLoaded = true;
			}
		}

		/// <summary>
		/// Gets the parent member as set, without asking the provider.
		/// </summary>
		internal Member KnownParentMember
		{
			get { return this._parentMember; }
		}

		/// <summary>
		/// Gets the provider of the schema the member belongs to.
		/// </summary>
		/// <returns>Provider, or null when the member reaches no schema.</returns>
		private IDataProvider GetDataProvider()
		{
			CubeDataSchema schema = this.GetSchema();
			return ( schema != null ) ? schema.DataProvider : null;
		}

		/// <summary>
		/// Gets the schema through the member's level, else through its parent member.
		/// </summary>
		/// <returns>Schema, or null.</returns>
		private CubeDataSchema GetSchema()
		{
			CubeDataSchema schema = ( this.ParentLevel != null ) ? this.ParentLevel.GetSchema() : null;
			if( schema == null && this._parentMember != null )
			{
				schema = this._parentMember.GetSchema();
			}
			return schema;
		}

		/// <summary>
		/// Searches this member and its loaded descendants for a unique name without loading
		/// anything. A match that knows its parent member is returned at once; a match that does
		/// not (a level member) is kept in fallback in case no better one turns up, because the
		/// same member can be loaded both as a level member and as a child.
		/// </summary>
		/// <param name="uniqueName">Unique name to find.</param>
		/// <param name="fallback">First match without a parent member.</param>
		/// <returns>Match with a parent member, or null.</returns>
		internal Member FindLoaded( string uniqueName, ref Member fallback )
		{
			if( this.UniqueName == uniqueName )
			{
				if( this._parentMember != null )
				{
					return this;
				}
				if( fallback == null )
				{
					fallback = this;
				}
			}
			if( this._childMembers != null )
			{
				foreach( Member child in this._childMembers )
				{
					Member found = child.FindLoaded( uniqueName, ref fallback );
					if( found != null )
					{
						return found;
					}
				}
			}
			return null;
		}

		#endregion // Methods
	}
}
