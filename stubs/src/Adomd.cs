/*
 * Stand-in for the ADO / ADO MD client and the OLAP server. This file: namespace ADOMD, with only
 * the members that AdomdDataProvider uses. The catalog objects are read from the connection's
 * catalog file, and a cellset is computed by MdxEngine from that catalog's cubes and fact rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ADOMD
{
	/// <summary>
	/// The catalog of an open ADODB connection.
	/// </summary>
	public class CatalogClass
	{
		private object _activeConnection;
		private CatalogData _data;

		/// <summary>An open ADODB.ConnectionClass or a connection string; null detaches the catalog.</summary>
		public object ActiveConnection
		{
			get { return _activeConnection; }
			set
			{
				_data = value == null ? null : CatalogData.From( value );
				_activeConnection = value;
			}
		}

		public string Name
		{
			get { return CheckConnected().Name; }
		}

		public CubeDefs CubeDefs
		{
			get { return new CubeDefs( CheckConnected().Cubes ); }
		}

		private CatalogData CheckConnected()
		{
			if ( _data == null )
				throw new InvalidOperationException( "The catalog has no active connection." );
			return _data;
		}
	}

	public class CubeDefs : IEnumerable
	{
		private readonly List<CubeDef> _items;

		internal CubeDefs( List<CubeDef> items )
		{
			_items = items;
		}

		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>A cube by position or by name.</summary>
		public CubeDef this[ object index ]
		{
			get
			{
				if ( index is int )
				{
					int i = (int)index;
					if ( i < 0 || i >= _items.Count )
						throw new IndexOutOfRangeException( "There is no cube at position " + i + "." );
					return _items[ i ];
				}
				foreach ( CubeDef cube in _items )
					if ( string.Equals( cube.Name, Convert.ToString( index ), StringComparison.OrdinalIgnoreCase ) )
						return cube;
				throw new ArgumentException( "There is no cube named '" + index + "'." );
			}
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	public class CubeDef
	{
		internal readonly List<Dimension> DimensionList = new List<Dimension>();
		internal readonly List<Member> Measures = new List<Member>();
		internal readonly List<NamedSet> NamedSets = new List<NamedSet>();
		internal readonly List<FactRow> Facts = new List<FactRow>();
		/// <summary>Every object of the cube by unique name, case-insensitive.</summary>
		internal readonly Dictionary<string, object> Index = new Dictionary<string, object>( StringComparer.OrdinalIgnoreCase );

		public string Name { get; internal set; }

		public string Description { get; internal set; }

		public IEnumerable Dimensions
		{
			get { return DimensionList; }
		}

		/// <summary>The dimension of type Measures, or null.</summary>
		internal Dimension MeasuresDimension { get; set; }
	}

	public class Dimension
	{
		internal readonly List<Hierarchy> HierarchyList = new List<Hierarchy>();

		public string Name { get; internal set; }

		public string UniqueName { get; internal set; }

		public string Description { get; internal set; }

		public ADODB.Properties Properties { get; } = new ADODB.Properties();

		public IEnumerable Hierarchies
		{
			get { return HierarchyList; }
		}

		internal CubeDef Cube { get; set; }

		/// <summary>The first hierarchy.</summary>
		internal Hierarchy DefaultHierarchy
		{
			get { return HierarchyList[ 0 ]; }
		}
	}

	public class Hierarchy
	{
		internal readonly List<Level> LevelList = new List<Level>();
		/// <summary>The top members, in catalog order.</summary>
		internal readonly List<Member> Roots = new List<Member>();
		/// <summary>All members in catalog (pre-)order; a member's Ordinal is its place here.</summary>
		internal readonly List<Member> AllMembers = new List<Member>();

		public string Name { get; internal set; }

		public string UniqueName { get; internal set; }

		public string Description { get; internal set; }

		public ADODB.Properties Properties { get; } = new ADODB.Properties();

		public IEnumerable Levels
		{
			get { return LevelList; }
		}

		internal Dimension Dimension { get; set; }

		internal Member DefaultMember { get; set; }

		/// <summary>The single member of an All level, or null.</summary>
		internal Member AllMember
		{
			get { return LevelList.Count > 0 && LevelList[ 0 ].LevelType == 1 && Roots.Count == 1 ? Roots[ 0 ] : null; }
		}
	}

	public class Level
	{
		internal readonly List<Member> MemberList = new List<Member>();

		public string Name { get; internal set; }

		public string UniqueName { get; internal set; }

		public string Description { get; internal set; }

		public string Caption { get; internal set; }

		public ADODB.Properties Properties { get; } = new ADODB.Properties();

		public Members Members
		{
			get { return new Members( MemberList ); }
		}

		internal Hierarchy Hierarchy { get; set; }

		internal int Depth { get; set; }

		internal int LevelType { get; set; }
	}

	public class Members : IEnumerable
	{
		private readonly IList<Member> _items;

		internal Members( IList<Member> items )
		{
			_items = items;
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	/// <summary>
	/// A member of a hierarchy. Members on a cellset axis are copies that carry DrilledDown.
	/// </summary>
	public class Member
	{
		internal List<Member> ChildList = new List<Member>();
		private bool _drilledDown;

		public string Name { get; internal set; }

		public string UniqueName { get; internal set; }

		public string Caption { get; internal set; }

		public string Description { get; internal set; }

		public int LevelDepth
		{
			get { return Level.Depth; }
		}

		/// <summary>The unique name of the member's level.</summary>
		public string LevelName
		{
			get { return Level.UniqueName; }
		}

		/// <summary>True on an axis member when the next position holds one of its children at the same place.</summary>
		public bool DrilledDown
		{
			get { return _drilledDown; }
		}

		public int ChildCount
		{
			get { return ChildList.Count; }
		}

		public ADODB.Properties Properties { get; } = new ADODB.Properties();

		public Member Parent
		{
			get { return ParentMember; }
		}

		public Members Children
		{
			get { return new Members( ChildList ); }
		}

		internal Member ParentMember { get; set; }

		internal Level Level { get; set; }

		internal Hierarchy Hierarchy
		{
			get { return Level.Hierarchy; }
		}

		/// <summary>The member's place in its hierarchy's catalog order.</summary>
		internal int Ordinal { get; set; }

		/// <summary>For a measure, its column in the fact rows; otherwise -1.</summary>
		internal int MeasureIndex { get; set; } = -1;

		internal string MeasureGroup { get; set; }

		internal bool IsSelfOrDescendantOf( Member ancestor )
		{
			for ( Member m = this; m != null; m = m.ParentMember )
				if ( m == ancestor )
					return true;
			return false;
		}

		/// <summary>A copy for an axis position; Parent and Children stay the catalog's members.</summary>
		internal Member WithDrilledDown( bool drilledDown )
		{
			Member copy = (Member)MemberwiseClone();
			copy._drilledDown = drilledDown;
			return copy;
		}
	}

	/// <summary>
	/// The result of an MDX query against the connection's catalog.
	/// </summary>
	public class CellsetClass
	{
		private List<Axis> _axes;

		public int State
		{
			get { return _axes == null ? (int)ADODB.ObjectStateEnum.adStateClosed : (int)ADODB.ObjectStateEnum.adStateOpen; }
		}

		/// <summary>Runs the MDX text DataSource over ActiveConnection (an open ADODB.ConnectionClass or a connection string).</summary>
		public void Open( object DataSource, object ActiveConnection )
		{
			if ( _axes != null )
				throw new InvalidOperationException( "The cellset is already open." );
			string query = DataSource as string;
			if ( query == null )
				throw new ArgumentException( "The cellset source must be MDX text." );
			if ( ActiveConnection == null )
				throw new ArgumentNullException( "ActiveConnection" );
			_axes = MdxEngine.Execute( CatalogData.From( ActiveConnection ), query );
		}

		public void Close()
		{
			if ( _axes == null )
				throw new InvalidOperationException( "The cellset is not open." );
			_axes = null;
		}

		public IEnumerable Axes
		{
			get
			{
				if ( _axes == null )
					throw new InvalidOperationException( "The cellset is not open." );
				return _axes;
			}
		}
	}

	public class Axis
	{
		internal Axis( string name, List<Position> positions )
		{
			this.Name = name;
			this.PositionList = positions;
		}

		internal List<Position> PositionList { get; private set; }

		public string Name { get; private set; }

		public IEnumerable Positions
		{
			get { return PositionList; }
		}
	}

	public class Position
	{
		internal Position( Member[] members )
		{
			this.MemberArray = members;
		}

		internal Member[] MemberArray { get; private set; }

		public Members Members
		{
			get { return new Members( MemberArray ); }
		}
	}
}
