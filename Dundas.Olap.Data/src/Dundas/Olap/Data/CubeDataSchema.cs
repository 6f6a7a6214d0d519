/*
 * The schema of one cube as a provider built it: dimensions with their hierarchies and levels,
 * measures and named sets. The schema keeps the provider, which its levels and members use to
 * load their members on demand, and offers the searches OlapManager needs. The member searches
 * look only at what has been loaded unless told to load.
 */
using System.Collections;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Schema of a cube.
	/// </summary>
	public class CubeDataSchema
	{
		#region Fields

		/// <summary>
		/// Provider that built the schema.
		/// </summary>
		private IDataProvider _dataProvider;

		private NamedSetCollection _namedSets = new NamedSetCollection();

		private DimensionCollection _dimensions = new DimensionCollection();

		private MeasureCollection _measures = new MeasureCollection();

		#endregion // Fields


		#region Constructors

		/// <summary>
		/// Creates an empty schema.
		/// </summary>
		/// <param name="provider">Provider that builds the schema and loads its members on demand.</param>
		public CubeDataSchema( IDataProvider provider )
		{
			this._dataProvider = provider;
		}

		#endregion // Constructors


		#region Properties

		/// <summary>
		/// Gets the provider that built the schema.
		/// </summary>
		internal IDataProvider DataProvider
		{
			get { return this._dataProvider; }
		}

		/// <summary>
		/// Gets or sets the description of the cube.
		/// </summary>
		public CubeInfo CubeInfo { get; set; }

		/// <summary>
		/// Gets the named sets of the cube.
		/// </summary>
		public NamedSetCollection NamedSets
		{
			get { return this._namedSets; }
		}

		/// <summary>
		/// Gets the dimensions of the cube.
		/// </summary>
		public DimensionCollection Dimensions
		{
			get { return this._dimensions; }
		}

		/// <summary>
		/// Gets the measures of the cube.
		/// </summary>
		public MeasureCollection Measures
		{
			get { return this._measures; }
		}

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Finds a member by unique name among the members loaded so far in every level and
		/// their loaded children at any depth. When the member is loaded both as a level member
		/// and as a child, the child is returned, since it knows its parent member.
		/// </summary>
		/// <param name="memberUniqueName">Member unique name.</param>
		/// <param name="loadOnDemand">When true and the member is not loaded, the levels not
		/// loaded yet are loaded one at a time until it is found.</param>
		/// <returns>Member, or null when none matches.</returns>
		public Member FindMemberByUniqueName( string memberUniqueName, bool loadOnDemand )
		{
			ArrayList levels = this.GetLevels();
			Member found = FindLoadedMember( levels, memberUniqueName );
			if( found == null && loadOnDemand )
			{
				foreach( Level level in levels )
				{
					if( !level.MembersOnDemandLoaded )
					{
						// Reading Members loads them.
						if( level.Members.Count > 0 )
						{
							found = FindLoadedMember( new object[] { level }, memberUniqueName );
							if( found != null )
								break;
						}
					}
				}
			}
			return found;
		}

		/// <summary>
		/// Finds a member by unique name among the loaded members of one level and their loaded children.
		/// </summary>
		/// <param name="levelUniqueName">Unique name of the level.</param>
		/// <param name="memberUniqueName">Member unique name.</param>
		/// <param name="loadOnDemand">When true, the level's members are loaded first if they are not yet.</param>
		/// <returns>Member, or null when the level or the member is not found.</returns>
		public Member FindMemberByUniqueName( string levelUniqueName, string memberUniqueName, bool loadOnDemand )
		{
			Level level = this.FindLevelByUniqueName( levelUniqueName );
			if( level == null )
			{
				return null;
			}
			if( loadOnDemand && !level.MembersOnDemandLoaded )
			{
				// Reading Members loads them.
				MemberCollection members = level.Members;
			}
			return FindLoadedMember( new object[] { level }, memberUniqueName );
		}

		/// <summary>
		/// Finds a level by unique name in every hierarchy of every dimension.
		/// </summary>
		/// <param name="levelUniqueName">Level unique name.</param>
		/// <returns>Level, or null when none matches.</returns>
		public Level FindLevelByUniqueName( string levelUniqueName )
		{
			foreach( Level level in this.GetLevels() )
			{
				if( level.UniqueName == levelUniqueName )
					return level;
			}
			return null;
		}

		/// <summary>
		/// Finds a level by name in every hierarchy of every dimension; the first match wins.
		/// </summary>
		/// <param name="levelName">Level name.</param>
		/// <returns>Level, or null when none matches.</returns>
		public Level FindLevelByName( string levelName )
		{
			foreach( Level level in this.GetLevels() )
			{
				if( level.Name == levelName )
					return level;
			}
			return null;
		}

		/// <summary>
		/// Finds a hierarchy by unique name in every dimension.
		/// </summary>
		/// <param name="hierarchyUniqueName">Hierarchy unique name.</param>
		/// <returns>Hierarchy, or null when none matches.</returns>
		public Hierarchy FindHierarchyByUniqueName( string hierarchyUniqueName )
		{
			foreach( Dimension dimension in this._dimensions )
			{
				foreach( Hierarchy hierarchy in dimension.Hierarchies )
				{
					if( hierarchy.UniqueName == hierarchyUniqueName )
						return hierarchy;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets every level of every hierarchy of every dimension.
		/// </summary>
		/// <returns>List of levels.</returns>
		private ArrayList GetLevels()
		{
			ArrayList levels = new ArrayList();
			foreach( Dimension dimension in this._dimensions )
			{
				foreach( Hierarchy hierarchy in dimension.Hierarchies )
				{
					foreach( Level level in hierarchy.Levels )
					{
						levels.Add( level );
					}
				}
			}
			return levels;
		}

		/// <summary>
		/// Searches the loaded members of the given levels and their loaded descendants.
		/// </summary>
		/// <param name="levels">Levels to search.</param>
		/// <param name="memberUniqueName">Member unique name.</param>
		/// <returns>A match that knows its parent member, else the first match, else null.</returns>
		private static Member FindLoadedMember( IEnumerable levels, string memberUniqueName )
		{
			Member fallback = null;
			foreach( Level level in levels )
			{
				if( level.LoadedMembers == null )
					continue;
				foreach( Member member in level.LoadedMembers )
				{
					Member found = member.FindLoaded( memberUniqueName, ref fallback );
					if( found != null )
						return found;
				}
			}
			return fallback;
		}

		#endregion // Methods
	}
}
