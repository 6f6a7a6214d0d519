/*
 * Stand-in for the ADO / ADO MD client and the OLAP server. This file: namespace ADODB, with only
 * the members that AdomdDataProvider uses. A connection reads its catalog from an XML file on this
 * machine (Data Source = folder, Initial Catalog = <folder>/<catalog>.xml) instead of talking to a
 * server.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace ADODB
{
	public enum ObjectStateEnum
	{
		adStateClosed = 0,
		adStateOpen = 1
	}

	public enum CursorLocationEnum
	{
		adUseClient = 3
	}

	public enum ConnectModeEnum
	{
		adModeRead = 1
	}

	public enum SchemaEnum
	{
		adSchemaCatalogs = 1,
		adSchemaMeasures = 36,
		adSchemaSets = 43
	}

	/// <summary>
	/// A connection to the catalog folder named by the connection string.
	/// </summary>
	public class ConnectionClass
	{
		private int _state = (int)ObjectStateEnum.adStateClosed;

		public string ConnectionString { get; set; }

		public CursorLocationEnum CursorLocation { get; set; }

		public ConnectModeEnum Mode { get; set; }

		public int State
		{
			get { return _state; }
		}

		/// <summary>The catalog file's folder, set by Open.</summary>
		internal string Folder { get; private set; }

		/// <summary>The catalog read by Open.</summary>
		internal ADOMD.CatalogData Catalog { get; private set; }

		/// <summary>
		/// Reads the catalog from an XML file on this machine. The user ID, the password and the
		/// options are ignored, and no server is contacted as ADO would do.
		/// </summary>
		public void Open( string ConnectionString, string UserID, string Password, int Options )
		{
			if ( _state == (int)ObjectStateEnum.adStateOpen )
				throw new InvalidOperationException( "The connection is already open." );
			if ( !string.IsNullOrEmpty( ConnectionString ) )
				this.ConnectionString = ConnectionString;

			Dictionary<string, string> settings = ParseConnectionString( this.ConnectionString ?? string.Empty );
			string folder, catalog;
			if ( !settings.TryGetValue( "data source", out folder ) || folder.Length == 0 )
				throw new InvalidOperationException( "The connection string has no Data Source." );
			if ( !settings.TryGetValue( "initial catalog", out catalog ) || catalog.Length == 0 )
				throw new InvalidOperationException( "The connection string has no Initial Catalog." );
			if ( !Directory.Exists( folder ) )
				throw new InvalidOperationException( "The Data Source folder '" + folder + "' does not exist." );
			string file = Path.Combine( folder, catalog + ".xml" );
			if ( !File.Exists( file ) )
				throw new InvalidOperationException( "The catalog '" + catalog + "' does not exist: no file '" + file + "'." );

			this.Catalog = ADOMD.CatalogData.Load( file, catalog );
			this.Folder = folder;
			_state = (int)ObjectStateEnum.adStateOpen;
		}

		public void Close()
		{
			if ( _state != (int)ObjectStateEnum.adStateOpen )
				throw new InvalidOperationException( "The connection is not open." );
			_state = (int)ObjectStateEnum.adStateClosed;
			this.Catalog = null;
		}

		/// <summary>
		/// Answers the catalogs, measures and sets schema rowsets, without restrictions.
		/// </summary>
		public Recordset OpenSchema( SchemaEnum Schema )
		{
			ADOMD.CatalogData catalog = CheckOpen();
			switch ( Schema )
			{
				case SchemaEnum.adSchemaCatalogs:
				{
					Recordset rs = new Recordset( "CATALOG_NAME" );
					// Lists the .xml files of the Data Source folder, ordered by name without
					// regard to case, where ADO would ask the provider for the server's catalogs.
					List<string> files = new List<string>( Directory.GetFiles( this.Folder, "*.xml" ) );
					files.Sort( StringComparer.OrdinalIgnoreCase );
					foreach ( string file in files )
						rs.AddRow( Path.GetFileNameWithoutExtension( file ) );
					return rs;
				}
				case SchemaEnum.adSchemaMeasures:
				{
					// Only these six columns are filled; any other measures column of the
					// provider's rowset gives null through Fields here.
					Recordset rs = new Recordset( "CATALOG_NAME", "CUBE_NAME", "MEASURE_NAME", "MEASURE_UNIQUE_NAME", "MEASURE_CAPTION", "MEASUREGROUP_NAME" );
					foreach ( ADOMD.CubeDef cube in catalog.Cubes )
						foreach ( ADOMD.Member measure in cube.Measures )
							rs.AddRow( catalog.Name, cube.Name, measure.Name, measure.UniqueName, measure.Caption, measure.MeasureGroup );
					return rs;
				}
				case SchemaEnum.adSchemaSets:
				{
					Recordset rs = new Recordset( "CATALOG_NAME", "CUBE_NAME", "SET_NAME", "SET_CAPTION", "DESCRIPTION", "EXPRESSION", "DIMENSIONS", "DISPLAY_FOLDER" );
					foreach ( ADOMD.CubeDef cube in catalog.Cubes )
						foreach ( ADOMD.NamedSet set in cube.NamedSets )
							rs.AddRow( catalog.Name, cube.Name, set.Name, set.Caption, set.Description, set.Expression, set.Dimensions, set.DisplayFolder );
					return rs;
				}
				default:
					throw new NotSupportedException( "The schema rowset " + Schema + " is not supported." );
			}
		}

		/// <summary>The open connection's catalog; throws when the connection is closed.</summary>
		internal ADOMD.CatalogData CheckOpen()
		{
			if ( _state != (int)ObjectStateEnum.adStateOpen )
				throw new InvalidOperationException( "The connection is not open." );
			return this.Catalog;
		}

		/// <summary>Splits "key=value;" pairs; keys are lower-cased, values trimmed and unquoted.</summary>
		internal static Dictionary<string, string> ParseConnectionString( string text )
		{
			Dictionary<string, string> settings = new Dictionary<string, string>();
			// A key given twice keeps its last value.
			foreach ( string pair in text.Split( ';' ) )
			{
				int eq = pair.IndexOf( '=' );
				if ( eq < 0 )
				{
					if ( pair.Trim().Length > 0 )
						throw new ArgumentException( "The connection string part '" + pair.Trim() + "' is not a key=value pair." );
					continue;
				}
				string value = pair.Substring( eq + 1 ).Trim();
				if ( value.Length >= 2 && ( value[ 0 ] == '"' || value[ 0 ] == '\'' ) && value[ value.Length - 1 ] == value[ 0 ] )
					value = value.Substring( 1, value.Length - 2 );
				settings[ pair.Substring( 0, eq ).Trim().ToLowerInvariant() ] = value;
			}
			return settings;
		}
	}

	/// <summary>
	/// A forward-only rowset held in memory.
	/// </summary>
	public class Recordset
	{
		private readonly string[] _columns;
		private readonly List<object[]> _rows = new List<object[]>();
		private int _position;
		private bool _closed;

		internal Recordset( params string[] columns )
		{
			_columns = columns;
		}

		internal void AddRow( params object[] values )
		{
			_rows.Add( values );
		}

		public bool EOF
		{
			get { return CheckOpen() >= _rows.Count; }
		}

		public Fields Fields
		{
			get
			{
				if ( CheckOpen() >= _rows.Count )
					throw new InvalidOperationException( "The recordset is at EOF: there is no current row." );
				return new Fields( _columns, _rows[ _position ] );
			}
		}

		public void MoveNext()
		{
			if ( CheckOpen() >= _rows.Count )
				throw new InvalidOperationException( "The recordset is at EOF." );
			_position++;
		}

		public void Close()
		{
			CheckOpen();
			_closed = true;
		}

		private int CheckOpen()
		{
			if ( _closed )
				throw new InvalidOperationException( "The recordset is closed." );
			return _position;
		}
	}

	/// <summary>
	/// The current row's fields, by column name (case-insensitive) or index. An unknown name gives null.
	/// </summary>
	public class Fields
	{
		private readonly string[] _columns;
		private readonly object[] _values;

		internal Fields( string[] columns, object[] values )
		{
			_columns = columns;
			_values = values;
		}

		public Field this[ object index ]
		{
			get
			{
				if ( index is int )
				{
					int i = (int)index;
					if ( i < 0 || i >= _columns.Length )
						throw new IndexOutOfRangeException( "No field at index " + i + "." );
					return new Field( _columns[ i ], _values[ i ] );
				}
				for ( int i = 0; i < _columns.Length; i++ )
					if ( string.Equals( _columns[ i ], index as string, StringComparison.OrdinalIgnoreCase ) )
						return new Field( _columns[ i ], _values[ i ] );
				return null;
			}
		}
	}

	public class Field
	{
		internal Field( string name, object value )
		{
			this.Name = name;
			this.Value = value;
		}

		public string Name { get; private set; }

		public object Value { get; private set; }
	}

	/// <summary>
	/// The named properties of a catalog object.
	/// </summary>
	public class Properties : IEnumerable
	{
		private readonly List<Property> _items = new List<Property>();

		internal void Add( string name, object value )
		{
			_items.Add( new Property( name, value ) );
		}

		public IEnumerator GetEnumerator()
		{
			return _items.GetEnumerator();
		}
	}

	public class Property
	{
		internal Property( string name, object value )
		{
			this.Name = name;
			this.Value = value;
		}

		public string Name { get; private set; }

		public object Value { get; private set; }
	}
}
