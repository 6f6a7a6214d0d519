/*
 * Stand-in for the ADO / ADO MD client and the OLAP server. This file resolves MDX names against a
 * cube and evaluates parsed MDX. A cell's value is the sum, over the cube's fact rows that match
 * every member of the cell's tuple and the slicer, of the current measure's values; a row matches
 * a member when its own member of that hierarchy is the member or lies below it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ADOMD
{
	internal static partial class MdxEngine
	{
		#region Name resolution

		/// <summary>
		/// A unique name first; otherwise [Dimension] or [Dimension].[Hierarchy] followed by [All],
		/// a level name (optionally followed by a member of that level), or the first member of
		/// that name and then child names; a single name is a named set, measure, dimension,
		/// hierarchy or member of that name. Returns null when nothing fits.
		/// </summary>
		internal static object Resolve( CubeDef cube, List<NamePart> parts )
		{
			object found;
			if ( cube.Index.TryGetValue( string.Join( ".", parts.Select( p => CatalogData.Bracket( p.Text ) ) ), out found ) )
				return found;
			string first = parts[ 0 ].Text;
			if ( parts.Count == 1 )
			{
				IEnumerable<object> candidates = cube.NamedSets.Where( s => Same( s.Name, first ) ).Cast<object>()
					.Concat( cube.Measures.Where( m => Same( m.Name, first ) ) )
					.Concat( cube.DimensionList.Where( d => Same( d.Name, first ) ) )
					.Concat( cube.DimensionList.SelectMany( d => d.HierarchyList ).Where( h => Same( h.Name, first ) ) )
					.Concat( cube.DimensionList.SelectMany( d => d.HierarchyList ).SelectMany( h => h.AllMembers ).Where( m => Same( m.Name, first ) ) );
				return candidates.FirstOrDefault();
			}
			Dimension dim = cube.DimensionList.FirstOrDefault( d => Same( d.Name, first ) );
			if ( dim == null )
				return null;
			int pos = 1;
			Hierarchy hier = parts[ 1 ].Key ? null : dim.HierarchyList.FirstOrDefault( h => Same( h.Name, parts[ 1 ].Text ) );
			if ( hier != null && ++pos == parts.Count )
				return hier;
			List<Hierarchy> hierarchies = hier != null ? new List<Hierarchy> { hier } : dim.HierarchyList;
			NamePart part = parts[ pos ];
			if ( pos == parts.Count - 1 && !part.Key && Same( part.Text, "All" ) && ( hier ?? dim.DefaultHierarchy ).AllMember != null )
				return ( hier ?? dim.DefaultHierarchy ).AllMember;
			foreach ( Hierarchy h in hierarchies )
			{
				Level level = part.Key ? null : h.LevelList.FirstOrDefault( l => Same( l.Name, part.Text ) );
				if ( level != null )
					return pos == parts.Count - 1 ? level : Walk( level.MemberList, parts, pos + 1 );
			}
			foreach ( Hierarchy h in hierarchies )
			{
				Member m = Walk( h.AllMembers, parts, pos ) as Member;
				if ( m != null )
					return m;
			}
			return null;
		}

		/// <summary>The first of the candidates named parts[pos], then its children named by the parts after it.</summary>
		private static object Walk( List<Member> candidates, List<NamePart> parts, int pos )
		{
			// A key part written &[..] is matched here by the member's name, like any other part.
			// The unique-name lookup in Resolve ignores the key flag as well, whereas MDX matches
			// such a part against the member's key.
			Member m = candidates.FirstOrDefault( c => Same( c.Name, parts[ pos ].Text ) );
			for ( int i = pos + 1; m != null && i < parts.Count; i++ )
				m = m.ChildList.FirstOrDefault( c => Same( c.Name, parts[ i ].Text ) );
			return m;
		}

		private static bool Same( string a, string b )
		{
			return string.Equals( a, b, StringComparison.OrdinalIgnoreCase );
		}

		#endregion

		#region Evaluator

		/// <summary>The current member of each hierarchy that an axis tuple, Generate or a function's iteration has set.</summary>
		private class Context
		{
			public readonly Dictionary<Hierarchy, Member> Current = new Dictionary<Hierarchy, Member>();

			public Context With( IEnumerable<Member> tuple )
			{
				Context c = new Context();
				foreach ( KeyValuePair<Hierarchy, Member> pair in Current )
					c.Current.Add( pair.Key, pair.Value );
				foreach ( Member m in tuple )
					c.Current[ m.Hierarchy ] = m;
				return c;
			}
		}

		private class Evaluator
		{
			private readonly CubeDef _cube;
			/// <summary>The WHERE set; null without a WHERE clause. A row must match one of its tuples.</summary>
			private List<Member[]> _slicer;
			/// <summary>The hierarchies the slicer names one member of in every tuple, with that member.</summary>
			private readonly Dictionary<Hierarchy, Member> _slicerMember = new Dictionary<Hierarchy, Member>();
			private readonly HashSet<Hierarchy> _slicerHierarchies = new HashSet<Hierarchy>();
			private readonly List<Hierarchy> _restrictingDefaults;
			private int _depth;

			public Evaluator( CubeDef cube )
			{
				_cube = cube;
				_restrictingDefaults = cube.DimensionList.Where( d => d != cube.MeasuresDimension ).SelectMany( d => d.HierarchyList ).Where( h => h.DefaultMember.ParentMember != null ).ToList();
			}

			public List<Axis> Run( QueryTree tree )
			{
				Context root = new Context();
				if ( tree.Where != null )
				{
					_slicer = ToSet( Eval( tree.Where, root ) );
					foreach ( Hierarchy h in _slicer.SelectMany( t => t ).Select( m => m.Hierarchy ).Distinct() )
					{
						_slicerHierarchies.Add( h );
						List<Member> members = _slicer.Select( t => t.FirstOrDefault( m => m.Hierarchy == h ) ).Distinct().ToList();
						if ( members.Count == 1 && members[ 0 ] != null )
							_slicerMember.Add( h, members[ 0 ] );
					}
				}

				List<AxisSpec> specs = tree.Axes.OrderBy( a => a.Number ).ToList();
				for ( int i = 0; i < specs.Count; i++ )
					if ( specs[ i ].Number != i )
						throw Error( "The query's axes must be numbered 0 to " + ( specs.Count - 1 ) + " without gaps or repeats; axis " + specs[ i ].Number + " is out of place." );
				List<List<Member[]>> sets = specs.Select( a => ToSet( Eval( a.Set, root ) ) ).ToList();
				for ( int i = 0; i < sets.Count; i++ )
					for ( int j = i + 1; j < sets.Count; j++ )
						foreach ( Hierarchy h in Hierarchies( sets[ i ] ).Intersect( Hierarchies( sets[ j ] ) ) )
							throw Error( "The hierarchy " + h.UniqueName + " appears on the axes " + i + " and " + j + "." );

				List<Axis> axes = new List<Axis>();
				for ( int i = 0; i < sets.Count; i++ )
				{
					List<Member[]> tuples = sets[ i ];
					if ( specs[ i ].NonEmpty )
					{
						List<List<Member[]>> others = sets.Where( ( s, j ) => j != i ).ToList();
						tuples = tuples.Where( t => AnyCell( root.With( t ), others, 0 ) ).ToList();
					}
					List<Position> positions = new List<Position>();
					for ( int p = 0; p < tuples.Count; p++ )
					{
						Member[] members = new Member[ tuples[ p ].Length ];
						for ( int k = 0; k < members.Length; k++ )
							members[ k ] = tuples[ p ][ k ].WithDrilledDown( p + 1 < tuples.Count && tuples[ p + 1 ][ k ].ParentMember == tuples[ p ][ k ] );
						positions.Add( new Position( members ) );
					}
					axes.Add( new Axis( "Axis" + i, positions ) );
				}
				return axes;
			}

			/// <summary>True when some cell of the context crossed with one tuple of each other axis is not empty.</summary>
			private bool AnyCell( Context c, List<List<Member[]>> others, int index )
			{
				if ( index == others.Count )
					return CellValue( c ) != null;
				return others[ index ].Any( t => AnyCell( c.With( t ), others, index + 1 ) );
			}

			private static IEnumerable<Hierarchy> Hierarchies( List<Member[]> set )
			{
				return set.Count == 0 ? Enumerable.Empty<Hierarchy>() : set[ 0 ].Select( m => m.Hierarchy );
			}

			#region Cells

			private Member CurrentMember( Hierarchy h, Context c )
			{
				Member m;
				if ( c.Current.TryGetValue( h, out m ) || _slicerMember.TryGetValue( h, out m ) )
					return m;
				return h.DefaultMember;
			}

			/// <summary>The hierarchy of the dimension that the context or the slicer has set, else the default one.</summary>
			private Hierarchy BoundHierarchy( Dimension dim, Context c )
			{
				return dim.HierarchyList.FirstOrDefault( h => c.Current.ContainsKey( h ) ) ?? dim.HierarchyList.FirstOrDefault( h => _slicerMember.ContainsKey( h ) ) ?? dim.DefaultHierarchy;
			}

			private double? CellValue( Context c )
			{
				if ( _cube.MeasuresDimension == null )
					return null;
				Member measure = CurrentMember( _cube.MeasuresDimension.DefaultHierarchy, c );
				if ( measure.MeasureIndex < 0 )
					return null;
				// Every measure is summed over the matching rows. An OLAP server can also
				// aggregate a measure by count, minimum, maximum or distinct count, which this
				// stub does not model.
				double? sum = null;
				foreach ( FactRow row in _cube.Facts )
				{
					double? value = row.Values[ measure.MeasureIndex ];
					if ( value != null && RowMatches( row, c ) )
						sum = ( sum ?? 0 ) + value;
				}
				return sum;
			}

			private bool RowMatches( FactRow row, Context c )
			{
				foreach ( Member m in c.Current.Values )
					if ( m.MeasureIndex < 0 && !row.Matches( m ) )
						return false;
				if ( _slicer != null && !_slicer.Any( t => t.All( m => m.MeasureIndex >= 0 || c.Current.ContainsKey( m.Hierarchy ) || row.Matches( m ) ) ) )
					return false;
				foreach ( Hierarchy h in _restrictingDefaults )
					if ( !c.Current.ContainsKey( h ) && !_slicerHierarchies.Contains( h ) && !row.Matches( h.DefaultMember ) )
						return false;
				return true;
			}

			#endregion

			#region Conversions

			private List<Member[]> ToSet( object value )
			{
				if ( value is List<Member[]> )
					return (List<Member[]>)value;
				if ( value is Member[] )
					return new List<Member[]> { (Member[])value };
				if ( value is Member )
					return new List<Member[]> { new[] { (Member)value } };
				if ( value == null )
					return new List<Member[]>();
				if ( value is Level )
					return ( (Level)value ).MemberList.Select( m => new[] { m } ).ToList();
				if ( value is Hierarchy || value is Dimension )
					return HierarchyOf( value ).AllMembers.Select( m => new[] { m } ).ToList();
				throw Error( "A set was expected, not " + Describe( value ) + "." );
			}

			private Member ToMember( object value, Context c )
			{
				if ( value is Member )
					return (Member)value;
				if ( value is Member[] && ( (Member[])value ).Length == 1 )
					return ( (Member[])value )[ 0 ];
				if ( value is Dimension )
					return CurrentMember( BoundHierarchy( (Dimension)value, c ), c );
				if ( value is Hierarchy )
					return CurrentMember( (Hierarchy)value, c );
				throw Error( "A member was expected, not " + Describe( value ) + "." );
			}

			private Member[] ToTuple( object value, Context c )
			{
				if ( value is Member[] )
					return (Member[])value;
				if ( value is List<Member[]> && ( (List<Member[]>)value ).Count == 1 )
					return ( (List<Member[]>)value )[ 0 ];
				return new[] { ToMember( value, c ) };
			}

			private double? ToNumber( object value, Context c )
			{
				if ( value == null || value is double )
					return (double?)value;
				if ( value is bool )
					return (bool)value ? 1 : 0;
				if ( value is string )
				{
					double d;
					if ( double.TryParse( (string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out d ) )
						return d;
					throw Error( "The string '" + value + "' is not a number." );
				}
				if ( value is Member || value is Member[] || value is Hierarchy || value is Dimension )
					return CellValue( c.With( ToTuple( value, c ) ) );
				throw Error( "A value was expected, not " + Describe( value ) + "." );
			}

			private bool ToBool( object value, Context c )
			{
				if ( value is bool )
					return (bool)value;
				double? d = ToNumber( value, c );
				return d != null && d.Value != 0;
			}

			private static Hierarchy HierarchyOf( object value )
			{
				if ( value is Dimension )
					return ( (Dimension)value ).DefaultHierarchy;
				if ( value is Hierarchy )
					return (Hierarchy)value;
				if ( value is Level )
					return ( (Level)value ).Hierarchy;
				if ( value is Member )
					return ( (Member)value ).Hierarchy;
				throw Error( "A hierarchy was expected, not " + Describe( value ) + "." );
			}

			private static string Describe( object value )
			{
				if ( value is Dimension )
					return "the dimension " + ( (Dimension)value ).UniqueName;
				if ( value is Hierarchy )
					return "the hierarchy " + ( (Hierarchy)value ).UniqueName;
				if ( value is Level )
					return "the level " + ( (Level)value ).UniqueName;
				if ( value is Member )
					return "the member " + ( (Member)value ).UniqueName;
				if ( value is Member[] )
					return "a tuple";
				if ( value is List<Member[]> )
					return "a set";
				return value == null ? "an empty value" : "the value " + value;
			}

			private static string Key( Member[] tuple )
			{
				return string.Join( "\n", tuple.Select( m => m.UniqueName ) );
			}

			private static void CheckDistinct( IEnumerable<Member> tuple )
			{
				foreach ( IGrouping<Hierarchy, Member> g in tuple.GroupBy( m => m.Hierarchy ) )
					if ( g.Count() > 1 )
						throw Error( "The hierarchy " + g.Key.UniqueName + " is used more than once in a tuple." );
			}

			#endregion

			#region Expressions

			private object Eval( Node n, Context c )
			{
				switch ( n.Kind )
				{
					case "num":
						return n.Number;
					case "str":
						return n.Text;
					case "name":
					{
						object found = Resolve( _cube, n.Parts );
						if ( found == null )
							throw Error( "The name " + n.NameText + " was not found in the cube '" + _cube.Name + "'." );
						NamedSet set = found as NamedSet;
						if ( set == null )
							return found;
						if ( ++_depth > 32 )
							throw Error( "The named set " + set.Name + " refers to itself." );
						try
						{
							return ToSet( Eval( set.Parsed, c ) );
						}
						finally
						{
							_depth--;
						}
					}
					case "set":
					{
						List<Member[]> result = new List<Member[]>();
						foreach ( Node arg in n.Args )
							result.AddRange( ToSet( Eval( arg, c ) ) );
						foreach ( Member[] t in result )
							if ( !t.Select( m => m.Hierarchy ).SequenceEqual( result[ 0 ].Select( m => m.Hierarchy ) ) )
								throw Error( "The tuples of a set must have the same hierarchies, but " + Key( t ).Replace( "\n", ", " ) + " differs from " + Key( result[ 0 ] ).Replace( "\n", ", " ) + "." );
						return result;
					}
					case "paren":
					{
						if ( n.Args.Count == 1 )
							return Eval( n.Args[ 0 ], c );
						List<object> items = n.Args.Select( a => Eval( a, c ) ).ToList();
						if ( items.Any( i => i is List<Member[]> || i is Level ) )
							return CrossJoin( items.Select( ToSet ).ToList() );
						Member[] tuple = items.SelectMany( i => ToTuple( i, c ) ).ToArray();
						CheckDistinct( tuple );
						return tuple;
					}
					case "prop":
						return EvalProperty( n, Eval( n.Args[ 0 ], c ), c );
					case "call":
						return EvalCall( n, c );
					case "neg":
					{
						double? d = ToNumber( Eval( n.Args[ 0 ], c ), c );
						return d == null ? null : (object)( -d.Value );
					}
					case "not":
						return !ToBool( Eval( n.Args[ 0 ], c ), c );
					default:
						return EvalBinary( n, c );
				}
			}

			private object EvalProperty( Node n, object target, Context c )
			{
				switch ( n.Text )
				{
					case "MEMBERS":
					case "ALLMEMBERS":
						if ( target is Level || target is Hierarchy || target is Dimension )
							return ToSet( target );
						throw Error( "." + n.Text + " needs a level, hierarchy or dimension, not " + Describe( target ) + "." );
					case "CHILDREN":
						return ToMember( target, c ).ChildList.Select( m => new[] { m } ).ToList();
					case "PARENT":
						return ToMember( target, c ).ParentMember;
					case "DEFAULTMEMBER":
						return HierarchyOf( target is Member[] ? ToMember( target, c ) : target ).DefaultMember;
					default:
						// A measure's CurrentMember is the measure itself, read as its value at the current tuple.
						Member member = target as Member;
						if ( member != null && member.MeasureIndex >= 0 )
							return member;
						if ( target is Dimension )
							return CurrentMember( BoundHierarchy( (Dimension)target, c ), c );
						return CurrentMember( HierarchyOf( target ), c );
				}
			}

			private object EvalBinary( Node n, Context c )
			{
				string op = n.Text;
				if ( op == "AND" )
					return ToBool( Eval( n.Args[ 0 ], c ), c ) && ToBool( Eval( n.Args[ 1 ], c ), c );
				if ( op == "OR" )
					return ToBool( Eval( n.Args[ 0 ], c ), c ) || ToBool( Eval( n.Args[ 1 ], c ), c );
				if ( op == "XOR" )
					return ToBool( Eval( n.Args[ 0 ], c ), c ) ^ ToBool( Eval( n.Args[ 1 ], c ), c );
				// All remaining operators work on numbers only. Strings are parsed as numbers, and
				// sets are refused by ToNumber. As a result, comparing two non-numeric strings, or
				// applying +, - or * to sets (which MDX reads as union, except and crossjoin),
				// raises an error in this stub.
				double? a = ToNumber( Eval( n.Args[ 0 ], c ), c ), b = ToNumber( Eval( n.Args[ 1 ], c ), c );
				double x = a ?? 0, y = b ?? 0;
				switch ( op )
				{
					case "=": return x == y;
					case "<>": return x != y;
					case "<": return x < y;
					case "<=": return x <= y;
					case ">": return x > y;
					case ">=": return x >= y;
				}
				if ( a == null && b == null )
					return null;
				switch ( op )
				{
					case "+": return x + y;
					case "-": return x - y;
					case "*": return x * y;
					default: return x / y;
				}
			}

			private void Arguments( Node n, int min, int max )
			{
				if ( n.Args.Count < min || n.Args.Count > max )
					throw Error( n.Text + " takes " + ( min == max ? min.ToString() : min + " to " + max ) + " arguments, not " + n.Args.Count + "." );
			}

			private object EvalCall( Node n, Context c )
			{
				switch ( n.Text )
				{
					case "CROSSJOIN":
						Arguments( n, 2, int.MaxValue );
						return CrossJoin( n.Args.Select( a => ToSet( Eval( a, c ) ) ).ToList() );
					case "FILTER":
					{
						Arguments( n, 2, 2 );
						return ToSet( Eval( n.Args[ 0 ], c ) ).Where( t => ToBool( Eval( n.Args[ 1 ], c.With( t ) ), c.With( t ) ) ).ToList();
					}
					case "ORDER":
					{
						Arguments( n, 2, 3 );
						string flag = "ASC";
						if ( n.Args.Count == 3 )
						{
							Node f = n.Args[ 2 ];
							flag = f.Kind == "name" && f.Parts.Count == 1 && f.Parts[ 0 ].Bare ? f.Parts[ 0 ].Text.ToUpperInvariant() : f.Kind == "str" ? f.Text.ToUpperInvariant() : "";
							if ( !new[] { "ASC", "DESC", "BASC", "BDESC" }.Contains( flag ) )
								throw Error( "ORDER's third argument must be ASC, DESC, BASC or BDESC, not " + ( f.Kind == "name" ? f.NameText : f.Kind ) + "." );
						}
						return Order( ToSet( Eval( n.Args[ 0 ], c ) ), n.Args[ 1 ], flag, c );
					}
					case "TOPCOUNT":
					case "BOTTOMCOUNT":
					{
						Arguments( n, 2, 3 );
						List<Member[]> set = ToSet( Eval( n.Args[ 0 ], c ) );
						int count = Math.Max( 0, (int)Math.Round( ToNumber( Eval( n.Args[ 1 ], c ), c ) ?? 0 ) );
						if ( n.Args.Count == 3 )
							set = Sorted( set, n.Args[ 2 ], n.Text == "TOPCOUNT", c ).Select( p => p.Key ).ToList();
						return set.Take( count ).ToList();
					}
					case "TOPPERCENT":
					case "BOTTOMPERCENT":
					{
						Arguments( n, 3, 3 );
						List<Member[]> set = ToSet( Eval( n.Args[ 0 ], c ) );
						double percent = ToNumber( Eval( n.Args[ 1 ], c ), c ) ?? 0;
						List<KeyValuePair<Member[], double>> sorted = Sorted( set, n.Args[ 2 ], n.Text == "TOPPERCENT", c );
						double target = sorted.Sum( p => p.Value ) * percent / 100, sum = 0;
						List<Member[]> result = new List<Member[]>();
						foreach ( KeyValuePair<Member[], double> p in sorted )
						{
							if ( percent <= 0 || ( result.Count > 0 && sum >= target ) )
								break;
							result.Add( p.Key );
							sum += p.Value;
						}
						return result;
					}
					case "GENERATE":
					{
						// GENERATE takes exactly two arguments here and always drops duplicate
						// tuples. The ALL flag of MDX, which keeps duplicates, and the string form
						// of Generate with a delimiter are both refused by the argument count.
						Arguments( n, 2, 2 );
						List<Member[]> result = new List<Member[]>();
						HashSet<string> seen = new HashSet<string>();
						foreach ( Member[] t in ToSet( Eval( n.Args[ 0 ], c ) ) )
							foreach ( Member[] u in ToSet( Eval( n.Args[ 1 ], c.With( t ) ) ) )
								if ( seen.Add( Key( u ) ) )
									result.Add( u );
						return result;
					}
					case "HIERARCHIZE":
					{
						// HIERARCHIZE accepts only the set. The POST flag of MDX, which puts
						// children before their parents, is refused by the argument count.
						Arguments( n, 1, 1 );
						return ToSet( Eval( n.Args[ 0 ], c ) ).OrderBy( t => t, Comparer<Member[]>.Create( CompareOrdinals ) ).ToList();
					}
					default:
						// Only the nine functions above are handled. Any other MDX function, such
						// as Descendants, Union or Sum, ends here with an error.
						throw Error( "The function " + n.Text + " is not supported." );
				}
			}

			private static int CompareOrdinals( Member[] a, Member[] b )
			{
				for ( int k = 0; k < a.Length; k++ )
					if ( a[ k ].Ordinal != b[ k ].Ordinal )
						return a[ k ].Ordinal.CompareTo( b[ k ].Ordinal );
				return 0;
			}

			private List<Member[]> CrossJoin( List<List<Member[]>> sets )
			{
				List<Member[]> result = new List<Member[]> { new Member[ 0 ] };
				foreach ( List<Member[]> set in sets )
					result = result.SelectMany( a => set.Select( b => a.Concat( b ).ToArray() ) ).ToList();
				if ( result.Count > 0 )
					CheckDistinct( result[ 0 ] );
				return result;
			}

			/// <summary>The set's tuples with their values, largest first when descending; ties keep the set's order.</summary>
			private List<KeyValuePair<Member[], double>> Sorted( List<Member[]> set, Node expression, bool descending, Context c )
			{
				List<KeyValuePair<Member[], double>> values = set.Select( t => new KeyValuePair<Member[], double>( t, ToNumber( Eval( expression, c.With( t ) ), c.With( t ) ) ?? 0 ) ).ToList();
				return ( descending ? values.OrderByDescending( p => p.Value ) : values.OrderBy( p => p.Value ) ).ToList();
			}

			/// <summary>
			/// BASC and BDESC sort by value alone. ASC and DESC keep the hierarchy: tuples are compared
			/// member by member, and two members are ordered by the values of their ancestors where
			/// their paths part (each evaluated with the tuple's earlier members), a parent before its
			/// children.
			/// </summary>
			private List<Member[]> Order( List<Member[]> set, Node expression, string flag, Context c )
			{
				if ( flag[ 0 ] == 'B' )
					return Sorted( set, expression, flag == "BDESC", c ).Select( p => p.Key ).ToList();
				int sign = flag == "DESC" ? -1 : 1;
				Dictionary<string, double> cache = new Dictionary<string, double>();
				Func<Member[], int, Member, double> value = ( tuple, k, member ) =>
				{
					Member[] probe = tuple.Take( k ).Concat( new[] { member } ).ToArray();
					string key = Key( probe );
					double v;
					if ( !cache.TryGetValue( key, out v ) )
						cache[ key ] = v = ToNumber( Eval( expression, c.With( probe ) ), c.With( probe ) ) ?? 0;
					return v;
				};
				Comparison<Member[]> compare = ( a, b ) =>
				{
					for ( int k = 0; k < a.Length; k++ )
					{
						List<Member> pa = Path( a[ k ] ), pb = Path( b[ k ] );
						int j = 0;
						while ( j < pa.Count && j < pb.Count && pa[ j ] == pb[ j ] )
							j++;
						if ( j == pa.Count && j == pb.Count )
							continue;
						if ( j == pa.Count || j == pb.Count )
							return j == pa.Count ? -1 : 1;
						int byValue = sign * value( a, k, pa[ j ] ).CompareTo( value( b, k, pb[ j ] ) );
						return byValue != 0 ? byValue : pa[ j ].Ordinal.CompareTo( pb[ j ].Ordinal );
					}
					return 0;
				};
				return set.OrderBy( t => t, Comparer<Member[]>.Create( compare ) ).ToList();
			}

			private static List<Member> Path( Member m )
			{
				List<Member> path = new List<Member>();
				for ( ; m != null; m = m.ParentMember )
					path.Insert( 0, m );
				return path;
			}

			#endregion
		}

		#endregion
	}
}
