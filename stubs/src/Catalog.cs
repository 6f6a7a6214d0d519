/*
 * Stand-in for the ADO / ADO MD client and the OLAP server. This file reads a catalog file into
 * cubes, dimensions, hierarchies, levels, members, measures, named sets and fact rows.
 *
 * The file, <Data Source folder>/<Initial Catalog>.xml (attributes other than name are optional):
 *   <Catalog>
 *     <Cube name description>
 *       <Dimension name caption description type>
 *         <Hierarchy name caption description visibility folder defaultMember>
 *           <Level name caption description type/>
 *           <Member name caption description precision scale units group>
 *       <NamedSet name caption description dimensions folder>MDX set expression</NamedSet>
 *       <Facts measures="measure, ...">
 *         <Row members="member, ..." values="number, ..."/>
 * Dimension type is DIMENSION_TYPE (1 Time, 2 Measures, 3 Other), hierarchy visibility is
 * HIERARCHY_VISIBILITY (default 3; the provider reads the bit 2 as visible), level type is LEVEL_TYPE (1 All, 0 Regular). A hierarchy has one Level per
 * depth; Members nest under their parents, one level deeper. The members of the Measures dimension
 * are the measures, with precision, scale, units and measure group. A Row's values follow the
 * order of its Facts' measures.
 * The first hierarchy is the dimension's default; a hierarchy's default member is its first top
 * member unless defaultMember names another. A fact row names at most one member per hierarchy, at
 * any level; it matches a member when its own member of that hierarchy is that member or below it,
 * or, naming none of that hierarchy, when the member is a top member. An empty value is no value.
 * Unique names: dimension [D]; hierarchy [D] when it is named like its dimension, else [D].[H];
 * level <hierarchy>.[L]; member <hierarchy>.[top member].[child]...; named set [S].
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace ADOMD
{
	internal class NamedSet
	{
		public string Name, Caption, Description, Expression, Dimensions, DisplayFolder;
		public MdxEngine.Node Parsed;
	}

	internal class FactRow
	{
		/// <summary>The row's member for each hierarchy it names.</summary>
		public readonly Dictionary<Hierarchy, Member> Members = new Dictionary<Hierarchy, Member>();
		/// <summary>One value per measure, by Member.MeasureIndex; null when the row has none.</summary>
		public double?[] Values;

		/// <summary>True when the row's member of m's hierarchy is m or below it; a row that names no member of it matches only its top members.</summary>
		public bool Matches( Member m )
		{
			Member own;
			if ( !Members.TryGetValue( m.Hierarchy, out own ) )
				return m.ParentMember == null;
			return own.IsSelfOrDescendantOf( m );
		}
	}

	internal class CatalogData
	{
		public string Name;
		public readonly List<CubeDef> Cubes = new List<CubeDef>();

		/// <summary>The catalog of an open ADODB connection, or of a connection string opened here.</summary>
		public static CatalogData From( object connection )
		{
			ADODB.ConnectionClass conn = connection as ADODB.ConnectionClass;
			if ( conn == null && connection is string )
			{
				conn = new ADODB.ConnectionClass();
				conn.Open( (string)connection, "", "", 0 );
			}
			if ( conn == null )
				throw new ArgumentException( "The active connection must be an ADODB connection or a connection string." );
			return conn.CheckOpen();
		}

		public static CatalogData Load( string file, string name )
		{
			XmlDocument doc = new XmlDocument();
			try
			{
				doc.Load( file );
			}
			catch ( XmlException e )
			{
				throw new InvalidOperationException( "The catalog file '" + file + "' is not well-formed XML: " + e.Message, e );
			}
			if ( doc.DocumentElement.Name != "Catalog" )
				throw new InvalidOperationException( "The catalog file '" + file + "' has no <Catalog> root element." );
			CatalogData catalog = new CatalogData();
			catalog.Name = name;
			try
			{
				foreach ( XmlElement cubeElement in doc.DocumentElement.SelectNodes( "Cube" ) )
					catalog.Cubes.Add( LoadCube( cubeElement ) );
			}
			catch ( Exception e )
			{
				throw new InvalidOperationException( "The catalog file '" + file + "' is invalid: " + e.Message, e );
			}
			return catalog;
		}

		private static CubeDef LoadCube( XmlElement element )
		{
			CubeDef cube = new CubeDef();
			cube.Name = Required( element, "name" );
			cube.Description = element.GetAttribute( "description" );
			List<KeyValuePair<Hierarchy, string>> defaults = new List<KeyValuePair<Hierarchy, string>>();

			foreach ( XmlElement dimElement in element.SelectNodes( "Dimension" ) )
			{
				Dimension dim = new Dimension();
				dim.Cube = cube;
				dim.Name = Required( dimElement, "name" );
				dim.UniqueName = Bracket( dim.Name );
				dim.Description = dimElement.GetAttribute( "description" );
				int type = Number( dimElement, "type", 3 );
				AddUnique( cube, dim.UniqueName, dim );
				cube.DimensionList.Add( dim );
				if ( type == 2 )
					cube.MeasuresDimension = dim;

				foreach ( XmlElement hierElement in dimElement.SelectNodes( "Hierarchy" ) )
				{
					Hierarchy hier = new Hierarchy();
					hier.Dimension = dim;
					hier.Name = Required( hierElement, "name" );
					hier.UniqueName = string.Equals( hier.Name, dim.Name, StringComparison.OrdinalIgnoreCase ) ? dim.UniqueName : dim.UniqueName + "." + Bracket( hier.Name );
					hier.Description = hierElement.GetAttribute( "description" );
					if ( hier.UniqueName != dim.UniqueName )
						AddUnique( cube, hier.UniqueName, hier );
					dim.HierarchyList.Add( hier );
					hier.Properties.Add( "HIERARCHY_CAPTION", Text( hierElement, "caption", hier.Name ) );
					hier.Properties.Add( "HIERARCHY_VISIBILITY", Number( hierElement, "visibility", 3 ) );
					hier.Properties.Add( "HIERARCHY_DISPLAY_FOLDER", hierElement.GetAttribute( "folder" ) );
					defaults.Add( new KeyValuePair<Hierarchy, string>( hier, hierElement.GetAttribute( "defaultMember" ) ) );

					foreach ( XmlElement levelElement in hierElement.SelectNodes( "Level" ) )
					{
						Level level = new Level();
						level.Hierarchy = hier;
						level.Depth = hier.LevelList.Count;
						level.Name = Required( levelElement, "name" );
						level.UniqueName = hier.UniqueName + "." + Bracket( level.Name );
						level.Caption = Text( levelElement, "caption", level.Name );
						level.Description = levelElement.GetAttribute( "description" );
						level.LevelType = Number( levelElement, "type", 0 );
						level.Properties.Add( "LEVEL_TYPE", level.LevelType );
						level.Properties.Add( "LEVEL_NUMBER", level.Depth );
						AddUnique( cube, level.UniqueName, level );
						hier.LevelList.Add( level );
					}
					if ( hier.LevelList.Count == 0 )
						throw new FormatException( "The hierarchy " + hier.UniqueName + " has no levels." );
					LoadMembers( cube, hier, hierElement, null, hier.Roots, type == 2 );
					if ( hier.Roots.Count == 0 )
						throw new FormatException( "The hierarchy " + hier.UniqueName + " has no members." );
				}
				if ( dim.HierarchyList.Count == 0 )
					throw new FormatException( "The dimension " + dim.UniqueName + " has no hierarchies." );
				dim.Properties.Add( "CAPTION", Text( dimElement, "caption", dim.Name ) );
				dim.Properties.Add( "DIMENSION_TYPE", type );
				dim.Properties.Add( "DEFAULT_HIERARCHY", dim.DefaultHierarchy.UniqueName );
			}

			foreach ( KeyValuePair<Hierarchy, string> pair in defaults )
			{
				Hierarchy hier = pair.Key;
				hier.DefaultMember = pair.Value.Length == 0 ? hier.Roots[ 0 ] : MdxEngine.ResolveMember( cube, pair.Value );
				if ( hier.DefaultMember.Hierarchy != hier )
					throw new FormatException( "The default member " + pair.Value + " is not in the hierarchy " + hier.UniqueName + "." );
				hier.Properties.Add( "DEFAULT_MEMBER", hier.DefaultMember.UniqueName );
			}

			foreach ( XmlElement setElement in element.SelectNodes( "NamedSet" ) )
			{
				NamedSet set = new NamedSet();
				set.Name = Required( setElement, "name" );
				set.Caption = Text( setElement, "caption", set.Name );
				set.Description = setElement.GetAttribute( "description" );
				set.Dimensions = setElement.GetAttribute( "dimensions" );
				set.DisplayFolder = setElement.GetAttribute( "folder" );
				set.Expression = setElement.InnerText.Trim();
				set.Parsed = MdxEngine.ParseExpression( set.Expression );
				AddUnique( cube, Bracket( set.Name ), set );
				cube.NamedSets.Add( set );
			}

			foreach ( XmlElement factsElement in element.SelectNodes( "Facts" ) )
			{
				List<Member> measures = MdxEngine.ResolveMembers( cube, Required( factsElement, "measures" ) );
				foreach ( Member measure in measures )
					if ( measure.MeasureIndex < 0 )
						throw new FormatException( "The fact column " + measure.UniqueName + " is not a measure." );
				foreach ( XmlElement rowElement in factsElement.SelectNodes( "Row" ) )
				{
					FactRow row = new FactRow();
					row.Values = new double?[ cube.Measures.Count ];
					foreach ( Member m in MdxEngine.ResolveMembers( cube, Required( rowElement, "members" ) ) )
					{
						if ( m.MeasureIndex >= 0 || row.Members.ContainsKey( m.Hierarchy ) )
							throw new FormatException( "The fact row '" + rowElement.GetAttribute( "members" ) + "' names a measure or two members of " + m.Hierarchy.UniqueName + "." );
						row.Members.Add( m.Hierarchy, m );
					}
					string[] values = Required( rowElement, "values" ).Split( ',' );
					if ( values.Length > measures.Count )
						throw new FormatException( "The fact row '" + rowElement.GetAttribute( "members" ) + "' has more values than measures." );
					for ( int i = 0; i < values.Length; i++ )
						if ( values[ i ].Trim().Length > 0 )
							row.Values[ measures[ i ].MeasureIndex ] = double.Parse( values[ i ], NumberStyles.Float, CultureInfo.InvariantCulture );
					cube.Facts.Add( row );
				}
			}
			return cube;
		}

		private static void LoadMembers( CubeDef cube, Hierarchy hier, XmlElement parentElement, Member parent, List<Member> into, bool measures )
		{
			foreach ( XmlElement element in parentElement.SelectNodes( "Member" ) )
			{
				int depth = parent == null ? 0 : parent.Level.Depth + 1;
				if ( depth >= hier.LevelList.Count )
					throw new FormatException( "The member '" + element.GetAttribute( "name" ) + "' of " + hier.UniqueName + " is deeper than its last level." );
				Member m = new Member();
				m.Name = Required( element, "name" );
				m.UniqueName = ( parent == null ? hier.UniqueName : parent.UniqueName ) + "." + Bracket( m.Name );
				m.Caption = Text( element, "caption", m.Name );
				m.Description = element.GetAttribute( "description" );
				m.Level = hier.LevelList[ depth ];
				m.ParentMember = parent;
				m.Ordinal = hier.AllMembers.Count;
				hier.AllMembers.Add( m );
				m.Level.MemberList.Add( m );
				AddUnique( cube, m.UniqueName, m );
				into.Add( m );
				if ( measures )
				{
					m.MeasureIndex = cube.Measures.Count;
					m.MeasureGroup = element.GetAttribute( "group" );
					m.Properties.Add( "MEASURE_NUMERIC_PRECISION", Number( element, "precision", 0 ) );
					m.Properties.Add( "MEASURE_NUMERIC_SCALE", Number( element, "scale", 0 ) );
					m.Properties.Add( "MEASURE_UNITS", element.GetAttribute( "units" ) );
					cube.Measures.Add( m );
				}
				LoadMembers( cube, hier, element, m, m.ChildList, measures );
			}
		}

		private static void AddUnique( CubeDef cube, string uniqueName, object item )
		{
			if ( cube.Index.ContainsKey( uniqueName ) )
				throw new FormatException( "The unique name " + uniqueName + " is used twice in the cube '" + cube.Name + "'." );
			cube.Index.Add( uniqueName, item );
		}

		internal static string Bracket( string name )
		{
			return "[" + name.Replace( "]", "]]" ) + "]";
		}

		private static string Required( XmlElement element, string attribute )
		{
			string value = element.GetAttribute( attribute );
			if ( value.Length == 0 )
				throw new FormatException( "A <" + element.Name + "> element has no '" + attribute + "' attribute." );
			return value;
		}

		private static string Text( XmlElement element, string attribute, string fallback )
		{
			return element.HasAttribute( attribute ) ? element.GetAttribute( attribute ) : fallback;
		}

		private static int Number( XmlElement element, string attribute, int fallback )
		{
			return element.HasAttribute( attribute ) ? int.Parse( element.GetAttribute( attribute ), CultureInfo.InvariantCulture ) : fallback;
		}
	}
}
