/*
 * Stand-in for the ADO / ADO MD client and the OLAP server. This file parses MDX SELECT statements
 * (and the member lists and named-set expressions of catalog files) into a syntax tree.
 * MdxEvaluator.cs resolves names and evaluates the tree against a cube.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ADOMD
{
	internal static partial class MdxEngine
	{
		#region Syntax tree

		internal class NamePart
		{
			public string Text;
			public bool Key;
			public bool Bare;
		}

		/// <summary>
		/// Kinds: num, str, name, set ({..}), paren ((..)), call, prop (postfix .Word), neg, not, binary.
		/// </summary>
		internal class Node
		{
			public string Kind, Text;
			public double Number;
			public int Pos;
			public readonly List<NamePart> Parts = new List<NamePart>();
			public readonly List<Node> Args = new List<Node>();

			public string NameText
			{
				get { return string.Join( ".", Parts.Select( p => ( p.Key ? "&" : "" ) + ( p.Bare ? p.Text : CatalogData.Bracket( p.Text ) ) ) ); }
			}
		}

		private class AxisSpec
		{
			public int Number;
			public bool NonEmpty;
			public Node Set;
		}

		private class QueryTree
		{
			public readonly List<AxisSpec> Axes = new List<AxisSpec>();
			public string Cube;
			public Node Where;
		}

		#endregion

		#region Entry points

		public static List<Axis> Execute( CatalogData catalog, string text )
		{
			QueryTree tree = new Parser( text ).ParseQuery();
			CubeDef cube = catalog.Cubes.FirstOrDefault( c => string.Equals( c.Name, tree.Cube, StringComparison.OrdinalIgnoreCase ) );
			if ( cube == null )
				throw Error( "The cube '" + tree.Cube + "' does not exist in the catalog '" + catalog.Name + "'." );
			return new Evaluator( cube ).Run( tree );
		}

		public static Node ParseExpression( string text )
		{
			Parser parser = new Parser( text );
			Node node = parser.ParseExpr();
			parser.ExpectEnd();
			return node;
		}

		public static Member ResolveMember( CubeDef cube, string text )
		{
			return ToMemberName( cube, ParseExpression( text ) );
		}

		/// <summary>Resolves a comma-separated list of member names.</summary>
		public static List<Member> ResolveMembers( CubeDef cube, string text )
		{
			Parser parser = new Parser( text );
			List<Member> members = new List<Member>();
			do
				members.Add( ToMemberName( cube, parser.ParseExpr() ) );
			while ( parser.Accept( "," ) );
			parser.ExpectEnd();
			return members;
		}

		private static Member ToMemberName( CubeDef cube, Node node )
		{
			Member m = node.Kind == "name" ? Resolve( cube, node.Parts ) as Member : null;
			if ( m == null )
				throw Error( "'" + ( node.Kind == "name" ? node.NameText : node.Kind ) + "' is not a member of the cube '" + cube.Name + "'." );
			return m;
		}

		internal static Exception Error( string message )
		{
			return new InvalidOperationException( message );
		}

		#endregion

		#region Parser

		private class Token
		{
			public char Kind; // N name, K key (&[..]), W word, 9 number, S string, P punctuation, E end
			public string Text;
			public int Pos;
		}

		private class Parser
		{
			private readonly string _text;
			private readonly List<Token> _tokens = new List<Token>();
			private int _next;

			public Parser( string text )
			{
				_text = text;
				Tokenize();
			}

			private Token Peek
			{
				get { return _tokens[ _next ]; }
			}

			private Exception Syntax( string expected )
			{
				Token t = Peek;
				string near = t.Kind == 'E' ? "the end of the text" : "'" + _text.Substring( t.Pos, Math.Min( 30, _text.Length - t.Pos ) ) + "'";
				return Error( "MDX syntax error at position " + t.Pos + ": expected " + expected + " near " + near + "." );
			}

			private void Tokenize()
			{
				int i = 0;
				while ( true )
				{
					while ( i < _text.Length && char.IsWhiteSpace( _text[ i ] ) )
						i++;
					if ( i + 1 < _text.Length && ( _text.Substring( i, 2 ) == "--" || _text.Substring( i, 2 ) == "//" ) )
					{
						while ( i < _text.Length && _text[ i ] != '\n' )
							i++;
						continue;
					}
					if ( i + 1 < _text.Length && _text.Substring( i, 2 ) == "/*" )
					{
						int end = _text.IndexOf( "*/", i + 2, StringComparison.Ordinal );
						i = end < 0 ? _text.Length : end + 2;
						continue;
					}
					Token t = new Token { Pos = i };
					_tokens.Add( t );
					if ( i >= _text.Length )
					{
						t.Kind = 'E';
						return;
					}
					char c = _text[ i ];
					if ( c == '[' || ( c == '&' && i + 1 < _text.Length && _text[ i + 1 ] == '[' ) )
					{
						t.Kind = c == '[' ? 'N' : 'K';
						i += c == '[' ? 1 : 2;
						StringBuilder sb = new StringBuilder();
						while ( true )
						{
							if ( i >= _text.Length )
								throw Error( "MDX syntax error at position " + t.Pos + ": the name is not closed with ']'." );
							if ( _text[ i ] == ']' )
							{
								if ( i + 1 < _text.Length && _text[ i + 1 ] == ']' )
									i++;
								else
									break;
							}
							sb.Append( _text[ i++ ] );
						}
						i++;
						t.Text = sb.ToString();
					}
					else if ( char.IsLetter( c ) || c == '_' )
					{
						int start = i;
						while ( i < _text.Length && ( char.IsLetterOrDigit( _text[ i ] ) || _text[ i ] == '_' || _text[ i ] == '$' ) )
							i++;
						t.Kind = 'W';
						t.Text = _text.Substring( start, i - start );
					}
					else if ( char.IsDigit( c ) || ( c == '.' && i + 1 < _text.Length && char.IsDigit( _text[ i + 1 ] ) ) )
					{
						int start = i;
						while ( i < _text.Length && ( char.IsDigit( _text[ i ] ) || _text[ i ] == '.' ) )
							i++;
						if ( i < _text.Length && ( _text[ i ] == 'e' || _text[ i ] == 'E' ) )
						{
							i++;
							if ( i < _text.Length && ( _text[ i ] == '+' || _text[ i ] == '-' ) )
								i++;
							while ( i < _text.Length && char.IsDigit( _text[ i ] ) )
								i++;
						}
						t.Kind = '9';
						t.Text = _text.Substring( start, i - start );
					}
					else if ( c == '"' || c == '\'' )
					{
						StringBuilder sb = new StringBuilder();
						for ( i++; ; i++ )
						{
							if ( i >= _text.Length )
								throw Error( "MDX syntax error at position " + t.Pos + ": the string is not closed." );
							if ( _text[ i ] == c && !( i + 1 < _text.Length && _text[ i + 1 ] == c ) )
								break;
							if ( _text[ i ] == c )
								i++;
							sb.Append( _text[ i ] );
						}
						i++;
						t.Kind = 'S';
						t.Text = sb.ToString();
					}
					else
					{
						string two = i + 1 < _text.Length ? _text.Substring( i, 2 ) : "";
						t.Kind = 'P';
						t.Text = two == "<=" || two == ">=" || two == "<>" ? two : c.ToString();
						if ( "{}(),.;=<>+-*/".IndexOf( c ) < 0 )
							throw Error( "MDX syntax error at position " + i + ": unexpected character '" + c + "'." );
						i += t.Text.Length;
					}
				}
			}

			public bool Accept( string punctuation )
			{
				if ( Peek.Kind == 'P' && Peek.Text == punctuation )
				{
					_next++;
					return true;
				}
				return false;
			}

			private bool AcceptWord( string word )
			{
				if ( Peek.Kind == 'W' && Same( Peek.Text, word ) )
				{
					_next++;
					return true;
				}
				return false;
			}

			private void Expect( string punctuation )
			{
				if ( !Accept( punctuation ) )
					throw Syntax( "'" + punctuation + "'" );
			}

			private void ExpectWord( string word )
			{
				if ( !AcceptWord( word ) )
					throw Syntax( word );
			}

			public void ExpectEnd()
			{
				Accept( ";" );
				if ( Peek.Kind != 'E' )
					throw Syntax( "the end of the statement" );
			}

			public QueryTree ParseQuery()
			{
				QueryTree tree = new QueryTree();
				// Only SELECT queries are parsed here. A query that opens with a WITH clause,
				// which MDX uses for calculated members and query-scoped named sets, fails at this
				// point with a syntax error. A CELL PROPERTIES clause after WHERE is refused by
				// ExpectEnd.
				ExpectWord( "SELECT" );
				if ( !( Peek.Kind == 'W' && Same( Peek.Text, "FROM" ) ) )
				{
					do
					{
						AxisSpec axis = new AxisSpec();
						if ( AcceptWord( "NON" ) )
						{
							ExpectWord( "EMPTY" );
							axis.NonEmpty = true;
						}
						axis.Set = ParseExpr();
						ExpectWord( "ON" );
						axis.Number = ParseAxisName();
						tree.Axes.Add( axis );
					}
					while ( Accept( "," ) );
				}
				ExpectWord( "FROM" );
				if ( Peek.Kind != 'N' && Peek.Kind != 'W' )
					throw Syntax( "a cube name" );
				tree.Cube = _tokens[ _next++ ].Text;
				if ( AcceptWord( "WHERE" ) )
					tree.Where = ParseExpr();
				ExpectEnd();
				return tree;
			}

			private int ParseAxisName()
			{
				string[] names = { "COLUMNS", "ROWS", "PAGES", "CHAPTERS", "SECTIONS" };
				for ( int i = 0; i < names.Length; i++ )
					if ( AcceptWord( names[ i ] ) )
						return i;
				if ( AcceptWord( "AXIS" ) )
				{
					Expect( "(" );
					int n = ParseAxisNumber();
					Expect( ")" );
					return n;
				}
				return ParseAxisNumber();
			}

			private int ParseAxisNumber()
			{
				int n;
				if ( Peek.Kind != '9' || !int.TryParse( Peek.Text, NumberStyles.None, CultureInfo.InvariantCulture, out n ) )
					throw Syntax( "an axis name (COLUMNS, ROWS, PAGES, CHAPTERS, SECTIONS, AXIS(n))" );
				_next++;
				return n;
			}

			public Node ParseExpr()
			{
				Node left = ParseAnd();
				while ( Peek.Kind == 'W' && ( Same( Peek.Text, "OR" ) || Same( Peek.Text, "XOR" ) ) )
					left = Binary( _tokens[ _next++ ].Text.ToUpperInvariant(), left, ParseAnd() );
				return left;
			}

			private Node ParseAnd()
			{
				Node left = ParseNot();
				while ( AcceptWord( "AND" ) )
					left = Binary( "AND", left, ParseNot() );
				return left;
			}

			private Node ParseNot()
			{
				int pos = Peek.Pos;
				if ( AcceptWord( "NOT" ) )
					return Unary( "not", ParseNot(), pos );
				Node left = ParseAdd();
				string[] comparisons = { "=", "<>", "<", "<=", ">", ">=" };
				if ( Peek.Kind == 'P' && comparisons.Contains( Peek.Text ) )
					left = Binary( _tokens[ _next++ ].Text, left, ParseAdd() );
				return left;
			}

			private Node ParseAdd()
			{
				Node left = ParseMul();
				while ( Peek.Kind == 'P' && ( Peek.Text == "+" || Peek.Text == "-" ) )
					left = Binary( _tokens[ _next++ ].Text, left, ParseMul() );
				return left;
			}

			private Node ParseMul()
			{
				Node left = ParseUnary();
				while ( Peek.Kind == 'P' && ( Peek.Text == "*" || Peek.Text == "/" ) )
					left = Binary( _tokens[ _next++ ].Text, left, ParseUnary() );
				return left;
			}

			private Node ParseUnary()
			{
				int pos = Peek.Pos;
				if ( Accept( "-" ) )
					return Unary( "neg", ParseUnary(), pos );
				Accept( "+" );
				Node node = ParsePrimary();
				while ( Accept( "." ) )
				{
					Token t = Peek;
					if ( ( t.Kind == 'N' || t.Kind == 'K' || ( t.Kind == 'W' && !Properties.Contains( t.Text.ToUpperInvariant() ) ) ) && node.Kind == "name" )
					{
						node.Parts.Add( new NamePart { Text = t.Text, Key = t.Kind == 'K', Bare = t.Kind == 'W' } );
						_next++;
					}
					else if ( t.Kind == 'W' && Properties.Contains( t.Text.ToUpperInvariant() ) )
					{
						_next++;
						Node prop = new Node { Kind = "prop", Text = t.Text.ToUpperInvariant(), Pos = t.Pos };
						prop.Args.Add( node );
						node = prop;
					}
					else
						throw Syntax( "a name or one of " + string.Join( ", ", Properties ) );
				}
				return node;
			}

			private Node ParsePrimary()
			{
				Token t = Peek;
				Node node = new Node { Pos = t.Pos };
				if ( t.Kind == '9' )
				{
					_next++;
					double value;
					if ( !double.TryParse( t.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out value ) )
						throw Syntax( "a number" );
					node.Kind = "num";
					node.Number = value;
				}
				else if ( t.Kind == 'S' )
				{
					_next++;
					node.Kind = "str";
					node.Text = t.Text;
				}
				else if ( t.Kind == 'N' || t.Kind == 'K' || ( t.Kind == 'W' && !( _tokens[ _next + 1 ].Kind == 'P' && _tokens[ _next + 1 ].Text == "(" ) ) )
				{
					_next++;
					node.Kind = "name";
					node.Parts.Add( new NamePart { Text = t.Text, Key = t.Kind == 'K', Bare = t.Kind == 'W' } );
				}
				else if ( t.Kind == 'W' )
				{
					_next += 2;
					node.Kind = "call";
					node.Text = t.Text.ToUpperInvariant();
					ParseList( node, ")", true );
				}
				else if ( Accept( "{" ) )
				{
					node.Kind = "set";
					ParseList( node, "}", true );
				}
				else if ( Accept( "(" ) )
				{
					node.Kind = "paren";
					ParseList( node, ")", false );
				}
				else
					throw Syntax( "a member, set or value" );
				return node;
			}

			private void ParseList( Node node, string close, bool mayBeEmpty )
			{
				if ( mayBeEmpty && Accept( close ) )
					return;
				do
					node.Args.Add( ParseExpr() );
				while ( Accept( "," ) );
				Expect( close );
			}

			private static Node Binary( string op, Node left, Node right )
			{
				Node node = new Node { Kind = "binary", Text = op, Pos = left.Pos };
				node.Args.Add( left );
				node.Args.Add( right );
				return node;
			}

			private static Node Unary( string kind, Node operand, int pos )
			{
				Node node = new Node { Kind = kind, Pos = pos };
				node.Args.Add( operand );
				return node;
			}
		}

		/// <summary>
		/// Only these six properties are known to the parser. Any other word after a dot, such as
		/// Name or UniqueName, which MDX reads as a property, is taken instead as one more part of
		/// the preceding name.
		/// </summary>
		private static readonly string[] Properties = { "MEMBERS", "ALLMEMBERS", "CHILDREN", "PARENT", "CURRENTMEMBER", "DEFAULTMEMBER" };

		#endregion
	}
}
