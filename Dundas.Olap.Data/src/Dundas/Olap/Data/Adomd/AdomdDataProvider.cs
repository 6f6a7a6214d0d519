/*
 * Wraps the ADOMD and ADODB COM objects to give dashboards OLAP metadata and query results. One
 * ADODB connection and an ADOMD catalog bound to it are opened lazily by CheckConnection and
 * Connect. Every public entry point except the member-navigation methods calls CheckConnection
 * first. GetDataSchema walks the catalog's cube definitions into dimension, hierarchy, level,
 * measure and named-set objects. Each member object keeps its ADOMD member under the
 * "_AdomdObject" property, so later parent and child lookups can go back to it. ExecuteCellSet
 * keeps the last ADOMD cellset open until the next query or until Disconnect(true) releases all
 * COM objects.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.Serialization;

using Dundas.Olap.Data.Mdx;

namespace Dundas.Olap.Data.Adomd
{
	/// <summary>
	/// This class represents ADOMD data provider 
	/// for connecting to an OLAP data source.
	/// </summary>
	[
	Description( "PelnoDor." ),
	ToolboxBitmap( typeof( AdomdDataProvider ), "OLAP-DataProvider.ico" )
	]
	[Serializable()]
	public class AdomdDataProvider : System.ComponentModel.Component, IDataProvider, ISerializable
	{
        #region Private Fields

        /// <summary>
        /// Used until ConnectionString is set. It is passed verbatim to ADODB Open and is also the
        /// key into the static connection cache.
        /// </summary>
        private string _connectionString = "Data Source=localhost; Provider=LCL750K.WEBREALTIME; Initial Catalog=Automotive;";
        /// <summary>
        /// Created by the first Connect and reused by later Connects. It becomes null only after
        /// Disconnect(true), which also releases the COM object.
        /// </summary>
        private ADODB.ConnectionClass _ADODBConnection;
        /// <summary>
        /// Bound to _ADODBConnection at the end of Connect. GetCubesInfo, GetDataSchema and
        /// GetLevelMembers all read their cube definitions from it.
        /// </summary>
        private ADOMD.CatalogClass _ADOMDCatalog;
        /// <summary>
        /// Wrapper built by the most recent ExecuteCellSet and exposed through CurrentCellSet. It
        /// is replaced by each new query.
        /// </summary>
        private CellSet _ADOMDResultCellSet;
        /// <summary>
        /// Kept open after a query so the next ExecuteCellSet or Disconnect(true) can close and
        /// release it.
        /// </summary>
        private ADOMD.CellsetClass _ADOMDResultCellSetObject;
        /// <summary>
        /// Turns axis and slicer descriptors into query text for the first ExecuteCellSet overload.
        /// </summary>
        private MdxQueryBuilder _MdxQueryBuilder;

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// AdomdDataProvider constructor
        /// </summary>
        public AdomdDataProvider()
		{
			// The slicer flag is read here from the default connection string. Setting
			// ConnectionString builds the builder again with the flag of the new string.
			this._MdxQueryBuilder = new MdxQueryBuilder(	this.SupportsMultipleSlicerMemberSelection );
        }

		/// <summary>
		/// AdomdDataProvider constructor.
		/// </summary>
		/// <param name="container">Parent container</param>
		public AdomdDataProvider( System.ComponentModel.IContainer container ) 
		{
			// Same builder setup as the parameterless constructor, so both construction paths
			// produce the same query text.
			this._MdxQueryBuilder = new MdxQueryBuilder( this.SupportsMultipleSlicerMemberSelection );
			// Registering with a container lets the container's disposal reach Dispose, which
			// calls Disconnect(true).
			if ( container != null )
			{
				container.Add( this );
			}
		}

        /// <summary>
        /// Constructor that uses serialization information.
        /// </summary>
        /// <param name="info">Serialization information object.</param>
        /// <param name="c">Streaming context.</param>
        private AdomdDataProvider( SerializationInfo info, StreamingContext c )
        {
            // Deserialize all fields from serialization info.
            this._connectionString = (string) info.GetValue( "connectionString", typeof( string ) );
            this._MdxQueryBuilder = new MdxQueryBuilder( this.SupportsMultipleSlicerMemberSelection );
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Gets current CellSet.
        /// </summary>
        [
        Description( "Gets current cellset." ),
        DefaultValue( (string) null ),
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        public CellSet CurrentCellSet
        {
            // Null until the first ExecuteCellSet completes. After that it is the result of the
            // most recent query.
            get { return this._ADOMDResultCellSet; }
        }

        /// <summary>
        /// Gets or sets ADOMD connection string.
        /// </summary>
        [
        Description( "Gets or sets ADOMD connection string." ),
        DefaultValue( "Data Source=localhost; Provider=LCL750K.WEBREALTIME; Initial Catalog=Automotive;" )
        ]
        public string ConnectionString
        {
            // Reads the stored string only. It does not report what an already open connection was
            // opened with.
            get { return this._connectionString; }
            // Stores the string and rebuilds the query builder with its slicer flag. An open
            // connection keeps its old settings, because CheckConnection reconnects only when the
            // connection is missing or closed.
            set
            {
                this._connectionString = value;
                this._MdxQueryBuilder = new MdxQueryBuilder( this.SupportsMultipleSlicerMemberSelection );
            }
        }

        #endregion Public Properties

        #region Private Methods

        /// <summary>
        /// Establishes a new ADOMD connection if none is open.
        /// </summary>
        protected virtual void CheckConnection()
        {
            // An existing open connection is reused as is, while a null or closed one goes through
            // Connect. For example, after Close() the field is null, so the next call reconnects.
            if( this._ADODBConnection == null || this._ADODBConnection.State == (int)ADODB.ObjectStateEnum.adStateClosed )
                this.Connect();
        }

        /// <summary>
        /// Connects data provider to the data source.
        /// </summary>
        protected virtual void Connect()
        {
            // Auto_open ADOMD connection that is kept in the hash table.
            this.AutoOpenAdomdConnection();
            
            // Create connection with new state.
            if( this._ADODBConnection == null )
                this._ADODBConnection = new ADODB.ConnectionClass();
            else
                // Close current connection.
                this.Disconnect( false );

            // Create catalog if needed.
            if( this._ADOMDCatalog == null )
                this._ADOMDCatalog = new ADOMD.CatalogClass();

            // Set properties & open connection.
            this._ADODBConnection.ConnectionString = this._connectionString;
            // The client-side cursor and read-only mode are set before Open so that they apply to
            // this connection.
            this._ADODBConnection.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
            this._ADODBConnection.Mode = ADODB.ConnectModeEnum.adModeRead;
            // Empty user and password are passed, so any credentials must be carried inside the
            // connection string itself.
            this._ADODBConnection.Open( this._connectionString, "", "", 0 );
            // The catalog is attached only after Open succeeds. If Open throws, the catalog keeps
            // whatever connection it had before.
            this._ADOMDCatalog.ActiveConnection = this._ADODBConnection;
        }

        /// <summary>
        /// Disconnects data provider from the data source.
        /// </summary>
        /// <param name="disposeConnection">Indicates if connection needs to be disposed or only defined state.</param>
        protected virtual void Disconnect( bool disposeConnection )
        {
            // Close current connection.
            if( this._ADODBConnection != null )
            {
                // Close is called only on a connection that is not already closed, so repeated
                // Disconnect calls do not close twice.
                if( this._ADODBConnection.State != (int)ADODB.ObjectStateEnum.adStateClosed )
                    this._ADODBConnection.Close();

                // With false, the connection and catalog objects are kept so that Connect can
                // reopen the same instances. With true, every COM object is released.
                if( disposeConnection )
                {
                    // Release ADOMD catalog.
                    if( this._ADOMDCatalog.ActiveConnection != null )
                    {
                        // The catalog is detached from the connection before its COM reference is
                        // released.
                        this._ADOMDCatalog.ActiveConnection = null;
                        ReleaseComObject( this._ADOMDCatalog );
                        // Nulling the field makes the next Connect create a fresh catalog.
                        this._ADOMDCatalog = null;
                    }

                    // Release result CellSet.
                    if( this._ADOMDResultCellSetObject != null )
                    {
                        // The last query's cellset is closed only when still open, then its COM
                        // reference is released.
                        if( this._ADOMDResultCellSetObject.State != (int)ADODB.ObjectStateEnum.adStateClosed )
                            this._ADOMDResultCellSetObject.Close();
                        ReleaseComObject( this._ADOMDResultCellSetObject );
                        // Cleared so that ExecuteCellSet and a later Disconnect do not touch the
                        // released object.
                        this._ADOMDResultCellSetObject = null;
                    }

                    // Release current ADODB connection.
                    ReleaseComObject( this._ADODBConnection );
                    // With the field null, CheckConnection sees no connection and Connect builds a
                    // new one.
                    this._ADODBConnection = null;
                }
            }
        }

        /// <summary>
        /// Releases a COM object. Objects that are not COM objects need no release.
        /// </summary>
        /// <param name="comObject">Object to release.</param>
        private static void ReleaseComObject( object comObject )
        {
            if( System.Runtime.InteropServices.Marshal.IsComObject( comObject ) )
                System.Runtime.InteropServices.Marshal.ReleaseComObject( comObject );
        }

        /// <summary>
        /// Creates a member.
        /// </summary>
        /// <param name="adomdMember">ADOMD member.</param>
        /// <param name="parentLevel">Parent level.</param>
        /// <param name="parentMember">Parent member.</param>
        /// <param name="includePropertyDrilledDown">load the 'drilled down' property</param>
        /// <returns>Create a member.</returns>
        private Member CreateMember( ADOMD.Member adomdMember, Level parentLevel, Member parentMember, bool includePropertyDrilledDown )
        {
            // Create member
            Member member = new Member();
            // Identity and display fields are copied directly from the ADOMD member.
            member.Name = adomdMember.Name;
            member.UniqueName = adomdMember.UniqueName;
            member.Caption = adomdMember.Caption;
            member.Description = adomdMember.Description;
            member.LevelDepth = adomdMember.LevelDepth;
            // The ADOMD LevelName value is what is stored as the level unique name here.
            member.LevelUniqueName = adomdMember.LevelName;

            //Some data providers throw errors when accessing DrilledDown property.
            //For the axes we do not have a choice.
            if (includePropertyDrilledDown)
            {
                // DrilledDown is read only when the caller asks. ExecuteCellSet passes true for
                // axis members, while the metadata and navigation callers pass false.
                member.DrilledDown = adomdMember.DrilledDown;
            }

            // Any positive ChildCount marks the member as expandable. A count of 0 leaves
            // HasChildMembers false.
            member.HasChildMembers = ( adomdMember.ChildCount > 0 );

            // try to correct any idiosyncrasies in the member meta-data
            if ( member.Name.Length == 0 ) 
            {
                // Members with an empty name are kept in the collection but marked hidden.
                member.Visible = false;
            }

            if ( member.Caption.Length == 0 )
            {
                // Fallback example: a member with Name "Q1" and an empty Caption ends up with
                // Caption "Q1".
                member.Caption = member.Name;
            }

            member.ParentLevel = parentLevel;
            // Either argument may be null. GetLevelMembers sets only the level, GetChildMembers
            // sets only the parent, and axis and parent lookups set neither.
            member.ParentMember = parentMember;

            // Add reference to ADOMD object
            member.Properties.Add( "_AdomdObject", adomdMember );
            // The returned member carries its ADOMD member under "_AdomdObject". GetParentMember
            // and GetChildMembers depend on that entry to navigate.
            return member;
        }

        /// <summary>
        /// This method opens new ADOMD connections that are kept
        /// in the hash table when the application is not running
        /// in user interactive mode.
        /// </summary>
        private void AutoOpenAdomdConnection()
        {
            // Only auto open if not in USER interactive mode.
            if( System.Environment.UserInteractive ) 
				return;

			// The static table is shared by every instance in the process and is keyed by the
			// exact connection string text.
			Hashtable activeConnections = m_OpenedADOConnections;

            // This unlocked check skips opening a connection for strings already cached. A race
            // between threads is settled by the second check inside the lock.
            if( !activeConnections.Contains( this._connectionString ) )
            {
                // The cached connection is opened with the same cursor location and mode that
                // Connect uses.
                ADODB.ConnectionClass conn = new ADODB.ConnectionClass();

                // Open connection
                conn.ConnectionString = this._connectionString;
                conn.CursorLocation = ADODB.CursorLocationEnum.adUseClient;
                conn.Mode = ADODB.ConnectModeEnum.adModeRead;
                // The connection is opened outside the lock, so two threads may each open one for
                // the same new string.
                conn.Open( this._connectionString, "", "", 0 );

                // Add open connection to hashtable
                lock( activeConnections )
                {
                    // Rechecked under the lock so only one connection per string enters the table.
                    // The losing thread closes and releases its own connection.
                    if( !activeConnections.Contains( this._connectionString ) )
                    {
                        // The cached connection is only stored here and never handed out. This
                        // instance's own work always runs on _ADODBConnection.
                        activeConnections.Add( this._connectionString, conn );
                    }
                    else
                    {
                        // Release alocated COM interface.
                        conn.Close();
                        // Releasing the surplus connection's COM reference right away avoids
                        // leaving it for finalization.
                        ReleaseComObject( conn );
                    }
                } 
            }           
        }

        #endregion Private Methods

		#region Interface Properties

        /// <summary>
        /// Check if current provider supports multiple slicer members selection.
        /// </summary>
        /// <returns>Returns true if current provider supports multiple slicer members selection.</returns>
        [
		Browsable(false),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
		]
		public bool SupportsMultipleSlicerMemberSelection
        {
            // The check is case-insensitive via ToUpper. The property returns false when the
            // connection string contains the marker text anywhere and true otherwise, including
            // for an empty string.
            get
            {
                // Check if current provider is dundas analysis service provider
                if( this.ConnectionString.ToUpper().IndexOf( "DUNDASANALYSISPROVIDER" ) >= 0 )
                    // Return value indicating that current provider does not support multiple slicer members selection.
                    return false;
                else
                    // Return value indicating that current provider supports multiple slicer members selection.
                    return true;
		    }
        }

        /// <summary>
        /// Checks available ADO catalog names.
        /// </summary>
        /// <returns>Available ADO catalog names.</returns>
        public virtual string[] GetAvailableCatalogNames()
        {
            // Check if connection exists.
            this.CheckConnection();

            // Names are collected first because the row count is not known until the recordset is
            // read to the end.
            ArrayList catalogNames = new ArrayList();

            // The guard matters only if Connect left the field null; after a successful
            // CheckConnection it is set.
            if( this._ADODBConnection != null )
            {
                // OpenSchema is invoked through reflection with the catalogs schema, giving one
                // recordset row per catalog on the server.
                ADODB.Recordset schemaRecordset = (ADODB.Recordset)this._ADODBConnection.GetType().InvokeMember( "OpenSchema", System.Reflection.BindingFlags.InvokeMethod, null, this._ADODBConnection, new object[] { ADODB.SchemaEnum.adSchemaCatalogs, } );

                // The recordset is read forward row by row until EOF. Each row's CATALOG_NAME is
                // cast directly to string.
                while ( !schemaRecordset.EOF )
                {
                    // A catalog row whose CATALOG_NAME is not a string makes this cast throw.
                    catalogNames.Add( (string)schemaRecordset.Fields[ "CATALOG_NAME" ].Value );
                    schemaRecordset.MoveNext();
                }
            }

            // Build result array.
            string[] ret = new string[ catalogNames.Count ];
            // The names are copied into a typed array. No catalogs yields an empty array, not
            // null.
            for ( int i = 0; i < catalogNames.Count; i++ )
            {
                ret[ i ] = (string)catalogNames[ i ];
            }
            return ret;

        }

		/// <summary>
		/// Checks if data provider is currently connected to the data source.
		/// </summary>
		[
		Description( "Checks if data provider is currently connected to the data source." ),
		DefaultValue( false ),
		Browsable( false ),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
		]
		public virtual bool IsConnected 
        {
            get
            {
                // True only when the connection exists and its state is exactly open. Closed or
                // any other state returns false.
                if( this._ADODBConnection != null && this._ADODBConnection.State == (int)ADODB.ObjectStateEnum.adStateOpen )
                    return true;
                else
                    return false;
		    }
		}

		/// <summary>
		/// Gets the flag that indicates if the data provider supports on-demand member retrieval.
		/// </summary>
		[
		Description( "Gets the flag that indicates if the data provider supports on-demand member retrieval." ),
		DefaultValue( true ),
		Browsable( false ),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
		]
		public virtual bool SupportsMembersOnDemand 
        {
            // Always true. Members are fetched on demand through GetLevelMembers and
            // GetChildMembers.
            get { return true; }
        }

		/// <summary>
		/// Gets the flag that indicates if the data provider supports supports multiple cubes.
		/// </summary>
		[
		Description( "Gets the flag that indicates if the data provider supports supports multiple cubes." ),
		DefaultValue( true ),
		Browsable( false ),
		DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
		]
		public virtual bool SupportsCubes 
        {
            // Always true. Cubes are listed by GetCubesInfo.
            get { return true; }
        }

        #endregion Interface Properties

		#region Interface Methods

		/// <summary>
		/// Gets a collection of available cubes from the data source.
		/// </summary>
		/// <returns>Collection of available cubes from the data source.</returns>
		public virtual CubeInfoCollection GetCubesInfo()
		{
			// check if connection exists
			this.CheckConnection();

			// Build cubes collection
			CubeInfoCollection cubesCollection = new CubeInfoCollection();
			// Reads the cube definitions of the catalog bound in Connect, one CubeInfo per
			// definition.
			foreach( ADOMD.CubeDef adomdCubeDef in _ADOMDCatalog.CubeDefs )
			{
				CubeInfo cube = new CubeInfo();
				cube.Name = adomdCubeDef.Name;
				// The ADOMD name is used as the caption as well, since no separate caption is read
				// here.
				cube.Caption = adomdCubeDef.Name;
				cube.Description = adomdCubeDef.Description;
				cubesCollection.Add( cube );
			}
			return cubesCollection;
		}

		/// <summary>
		/// Retrieves the schema and all members of given cube.
		/// </summary>
		/// <param name="cubeName">Name of the cube to retrieve data from.</param>
		/// <returns>Data schema for the given cube.</returns>
		public virtual CubeDataSchema GetDataSchema( string cubeName )
		{
			// check if connection exists
			this.CheckConnection();

			// The schema holds a reference back to this provider.
			CubeDataSchema DataSchema = new CubeDataSchema( this );

			// select first cube if none specified
			if ( cubeName.Length == 0 && _ADOMDCatalog.CubeDefs.Count > 0 ) 
            {
				// An empty name selects the first cube. If the catalog has no cubes, the name
				// stays empty and the method returns a schema with no dimensions, because the
				// check at the end needs a non-empty catalog to throw.
				cubeName = _ADOMDCatalog.CubeDefs[ 0 ].Name;
			}

            #region Retrieve Named Set definitions
            
            // Any error while reading named sets is swallowed. NamedSets may then be empty or
            // partly filled, and loading continues with dimensions.
            try
            {
                if( this._ADODBConnection != null )
                {
                    // No restrictions are passed to OpenSchema, so rows of every cube in the
                    // catalog come back, and those of other cubes are dropped below.
                    ADODB.Recordset schemaRecordset = (ADODB.Recordset)this._ADODBConnection.GetType().InvokeMember( "OpenSchema", System.Reflection.BindingFlags.InvokeMethod, null, this._ADODBConnection, new object[] { ADODB.SchemaEnum.adSchemaSets, } );

                    while ( !schemaRecordset.EOF )
                    {
                        string setName = string.Empty;
                        // A missing or non-string SET_NAME leaves the name empty, and such a row
                        // is dropped further down.
                        if ( schemaRecordset.Fields[ "SET_NAME" ] != null && schemaRecordset.Fields[ "SET_NAME" ].Value is string )
                            setName = (string)schemaRecordset.Fields[ "SET_NAME" ].Value;
                        // A row of another cube gets an empty name, so it is dropped too.
                        if ( schemaRecordset.Fields[ "CUBE_NAME" ] != null && schemaRecordset.Fields[ "CUBE_NAME" ].Value is string && (string)schemaRecordset.Fields[ "CUBE_NAME" ].Value != cubeName )
                            setName = string.Empty;

                        NamedSet existingNamedSet = null;
                        // This is a linear search by exact name. When several rows share a name,
                        // the first one read wins and later rows are skipped.
                        foreach ( NamedSet namedSet in DataSchema.NamedSets )
                        {
                            if ( namedSet.Name == setName )
                            {
                                existingNamedSet = namedSet;
                                break;
                            }
                        }

                        // Each optional column is copied only when present and a string. Otherwise
                        // the NamedSet keeps its own default for that field.
                        if ( existingNamedSet == null )
                        {
                            NamedSet namedSet = new NamedSet();
                            namedSet.Name = setName;

                            if ( schemaRecordset.Fields[ "DESCRIPTION" ] != null && schemaRecordset.Fields[ "DESCRIPTION" ].Value is string )
                                namedSet.Description = (string)schemaRecordset.Fields[ "DESCRIPTION" ].Value;

                            if ( schemaRecordset.Fields[ "SET_CAPTION" ] != null && schemaRecordset.Fields[ "SET_CAPTION" ].Value is string )
                                namedSet.Caption = (string)schemaRecordset.Fields[ "SET_CAPTION" ].Value;

                            if ( schemaRecordset.Fields[ "EXPRESSION" ] != null && schemaRecordset.Fields[ "EXPRESSION" ].Value is string )
                                namedSet.Expression = (string)schemaRecordset.Fields[ "EXPRESSION" ].Value;

                            if ( schemaRecordset.Fields[ "DISPLAY_FOLDER" ] != null && schemaRecordset.Fields[ "DISPLAY_FOLDER" ].Value is string )
                                namedSet.DisplayFolder = (string)schemaRecordset.Fields[ "DISPLAY_FOLDER" ].Value;

                            if ( schemaRecordset.Fields[ "DIMENSIONS" ] != null && schemaRecordset.Fields[ "DIMENSIONS" ].Value is string )
                                namedSet.Dimensions = (string)schemaRecordset.Fields[ "DIMENSIONS" ].Value;

                            // Rows with an empty set name are never added.
                            if ( namedSet.Name.Length > 0 )
                                DataSchema.NamedSets.Add( namedSet );
                        }

                        // Advancing happens for duplicates too, so a skipped row cannot stall the
                        // loop.
                        schemaRecordset.MoveNext();
                    }
                    // The recordset is closed only when every row was read without error. On an
                    // exception it is left to the catch.
                    schemaRecordset.Close();
                }
            }
            catch
            {
            }
    
            #endregion

			// Retrieve data from measures and dimensions
			bool cubeDefFound = false;
			// Cubes are matched by exact, case-sensitive name. Only the first match is loaded,
			// because of the break after it.
			foreach( ADOMD.CubeDef adomdCubeDef in _ADOMDCatalog.CubeDefs )
			{
				// For all cube dimensions
				if ( adomdCubeDef.Name == cubeName ) 
                {
					// Set flag indicating that cube was found
					cubeDefFound = true;

					// Load every dimension in the cube
					DataSchema.CubeInfo = new CubeInfo( adomdCubeDef.Name, adomdCubeDef.Name, adomdCubeDef.Description );
					// Each ADOMD dimension becomes a Dimension whose hierarchies and levels are
					// filled in below.
					foreach ( ADOMD.Dimension adomdDimension in adomdCubeDef.Dimensions ) 
                    {
						// Create new dimension with the same properties
						Dimension dim = new Dimension();
						dim.Name = adomdDimension.Name;
						dim.UniqueName = adomdDimension.UniqueName;
						dim.Description = adomdDimension.Description;
						// The caption falls back to the dimension name when CAPTION is missing or
						// not a string.
						dim.Caption = GetSimpleProperty( adomdDimension.Properties, "CAPTION", adomdDimension.Name );
						dim.DefaultHierarchyName = GetSimpleProperty( adomdDimension.Properties, "DEFAULT_HIERARCHY", string.Empty );
						// An unknown or missing DIMENSION_TYPE becomes DimensionType.Unknown,
						// which the measure branch below never matches.
						dim.DimensionType = GetDimensionTypeProperty( adomdDimension.Properties );
						dim.ParentCubeDataSchema = DataSchema;
						DataSchema.Dimensions.Add( dim );

						// For all hierarchies in the dimension
						foreach ( ADOMD.Hierarchy adomdHierarchy in adomdDimension.Hierarchies ) 
                        {
							// Create new hierarchy with the same properties
							bool hierarchyVisible = false;
							// The scan stops at the first HIERARCHY_VISIBILITY property, whatever
							// its value.
							foreach ( ADODB.Property prop in adomdHierarchy.Properties ) 
                            {
								if ( prop.Name == "HIERARCHY_VISIBILITY" ) 
                                {
									// Visibility depends only on the bit with value 2. For
									// example, 3 & 2 = 2 gives visible, 1 & 2 = 0 gives hidden,
									// and a non-int value also gives hidden.
									if ( prop.Value is int && ( (int) prop.Value & 2 ) == 2 ) 
                                    {
										// Properly decorated hierarchy
										hierarchyVisible = true;
									}
									break;
								}
							}
							// Visibility is passed to the constructor because it is the one value
							// fixed when the hierarchy is created.
							Hierarchy hier = new Hierarchy( hierarchyVisible );
							// A missing display folder, caption or default member falls back to
							// empty, the hierarchy name, or empty respectively.
							hier.DisplayFolder = GetSimpleProperty( adomdHierarchy.Properties, "HIERARCHY_DISPLAY_FOLDER", string.Empty );
							hier.Name = adomdHierarchy.Name;
							hier.UniqueName = adomdHierarchy.UniqueName;
							hier.Description = adomdHierarchy.Description;
							hier.Caption = GetSimpleProperty( adomdHierarchy.Properties, "HIERARCHY_CAPTION", adomdHierarchy.Name );
							hier.DefaultMemberUniqueName = GetSimpleProperty( adomdHierarchy.Properties, "DEFAULT_MEMBER", string.Empty );
							hier.ParentDimension = dim;
							dim.Hierarchies.Add( hier );
							
							// Some data providers actually have wrong structure with hierarchy name set to []
							if ( hier.Name.Length == 0 ) 
                            {
								// Trim removes brackets only at the ends. For example, "[Date]"
								// becomes "Date", and "[Date].[Fiscal]" becomes "Date].[Fiscal".
								hier.Name = hier.UniqueName.Trim( '[', ']' );
							}

							// For all hierarchy levels
							foreach ( ADOMD.Level adomdLevel in adomdHierarchy.Levels ) 
                            {
								// Create new level
								Level level = new Level();
								// A missing or undefined LEVEL_TYPE becomes LevelType.Regular.
								level.LevelType = GetLevelTypeProperty( adomdLevel.Properties );
								level.Name = adomdLevel.Name;
								level.UniqueName = adomdLevel.UniqueName;
								level.Description = adomdLevel.Description;
								level.Caption = adomdLevel.Caption;
								level.ParentHierarchy = hier;
								// Level members are not loaded here. GetLevelMembers fetches them
								// later on demand.
								level.MembersOnDemandLoaded = false;
								hier.Levels.Add( level );

								// For all measures
								if ( dim.DimensionType == DimensionType.Measure ) 
                                {
									// Add non-calculated measures without information about aggregates
									foreach ( ADOMD.Member adomdMember in adomdLevel.Members ) 
                                    {
										// Create new measure object
										Measure measure = new Measure();
										// This runs for every level of the measure dimension, so
										// members of each such level are added as measures.
										measure.Name = adomdMember.Name;
										measure.UniqueName = adomdMember.UniqueName;
										measure.Caption = adomdMember.Caption;
										measure.Description = adomdMember.Description;
										// Precision and scale fall back to 0 when the property is
										// missing or not an accepted integer type.
										measure.NumericPrecision = GetNumericProperty( adomdMember.Properties, "MEASURE_NUMERIC_PRECISION", 0 );
										measure.NumericScale = GetNumericProperty( adomdMember.Properties, "MEASURE_NUMERIC_SCALE", 0 );
										// Units fall back to empty when MEASURE_UNITS is absent.
										measure.Units = GetSimpleProperty( adomdMember.Properties, "MEASURE_UNITS", string.Empty );
										DataSchema.Measures.Add( measure );
									}

									// Retrieve measure group names.
                                    try
                                    {
                                        // The measures rowset is queried once per level of the
                                        // measure dimension, not once per cube.
                                        if( this._ADODBConnection != null )
                                        {
                                            // No restrictions are passed, so rows for every cube
                                            // in the catalog come back and are matched by name
                                            // only.
                                            ADODB.Recordset schemaRecordset = (ADODB.Recordset)this._ADODBConnection.GetType().InvokeMember( "OpenSchema", System.Reflection.BindingFlags.InvokeMethod, null, this._ADODBConnection, new object[] { ADODB.SchemaEnum.adSchemaMeasures, } );

                                            while ( !schemaRecordset.EOF )
                                            {
                                                string measureName = string.Empty;
                                                // A missing or non-string MEASURE_NAME leaves the
                                                // name empty.
                                                if ( schemaRecordset.Fields[ "MEASURE_NAME" ] != null && schemaRecordset.Fields[ "MEASURE_NAME" ].Value is string )
                                                    measureName = (string)schemaRecordset.Fields[ "MEASURE_NAME" ].Value;

                                                Measure measure = null;
                                                foreach ( Measure mes in DataSchema.Measures )
                                                {
                                                    // The first measure with an equal name receives the
                                                    // group. Rows with no matching measure are ignored.
                                                    if ( mes.Name == measureName )
                                                    {
                                                        measure = mes;
                                                        break;
                                                    }
                                                }

                                                // The group name is set only when both a matching
                                                // measure and a string MEASUREGROUP_NAME exist.
                                                if ( measure != null && schemaRecordset.Fields[ "MEASUREGROUP_NAME" ] != null && schemaRecordset.Fields[ "MEASUREGROUP_NAME" ].Value is string )
                                                    measure.GroupName = (string)schemaRecordset.Fields[ "MEASUREGROUP_NAME" ].Value;

                                                schemaRecordset.MoveNext();
                                            }
                                            // As with named sets, any error while reading groups
                                            // is swallowed, leaving some GroupName values unset.
                                            schemaRecordset.Close();
                                        }
                                    }
                                    catch
                                    {
                                    }
								}
							}
						}
					}
					// Stops after the requested cube, so later cube definitions are never visited.
					break;
				}
			}

			// Check if cube was found
			if ( ! cubeDefFound && _ADOMDCatalog.CubeDefs.Count > 0 ) 
            {
				// Thrown only when the catalog has cubes and none matched the name. Name
				// comparison is case-sensitive, so "sales" does not match "Sales".
				throw new InvalidOperationException( "Requested cube '" + cubeName + "' is not defined in the data source." );
			}

			// Return built schema
			return DataSchema;

        }

        /// <summary>
        /// Selects a string property with given name from the property collection,
        /// returning it's value or user specified default value if property is not found.
        /// </summary>
        /// <param name="properties">Collection of properties to extract value from.</param>
        /// <param name="propertyName">Property name.</param>
        /// <param name="defaultValue">Default value if property is not found.</param>
        /// <returns>Value of the property.</returns>
        private string GetSimpleProperty( ADODB.Properties properties, string propertyName, string defaultValue )
        {
            // Assume default value
            string retVal = defaultValue;

            // Attempt to find the property in the collection
            foreach ( ADODB.Property prop in properties )
            {
                // Names are compared case-insensitively, and the first matching property decides
                // the result.
                if ( string.Compare( prop.Name, propertyName, true ) == 0 )
                {
                    // A non-string or null value falls back to the default. For example, a numeric
                    // CAPTION returns defaultValue.
                    retVal = prop.Value as string;
                    if ( retVal == null )
                    {
                        retVal = defaultValue;
                    }
                    // Stops at the first match, so a later property with the same name is never
                    // read.
                    break;
                }
            }

            // Return value
            return retVal;
        }

		/// <summary>
		/// Selects a numeric property with given name from the property collection,
		/// returning it's value or user specified default value if property is not found.
		/// </summary>
		/// <param name="properties">Collection of properties to extract value from.</param>
		/// <param name="propertyName">Property name.</param>
		/// <param name="defaultValue">Default value if property is not found.</param>
		/// <returns>Value of the property.</returns>
		private int GetNumericProperty( ADODB.Properties properties, string propertyName, int defaultValue )
        {
            // Assume default value
            int retVal = defaultValue;

            // Attempt to find the property in the collection
            foreach ( ADODB.Property prop in properties )
            {
                if ( string.Compare( prop.Name, propertyName, true ) == 0 )
                {
                    // Only int, uint, short and ushort values are converted. Any other type, such
                    // as a string or a long, leaves the default.
                    if ( ( ! ( prop.Value is int ) && ! ( prop.Value is uint ) && ! ( prop.Value is short ) && ! ( prop.Value is ushort ) ) )
                    {
                        break;
                    }
                    // A uint above int.MaxValue makes Convert.ToInt32 throw an OverflowException.
                    retVal = Convert.ToInt32( prop.Value );
                    break;
                }
            }

            // Return value
            return retVal;
        }

        /// <summary>
        /// Selects a DimensionType property from the property collection.
        /// </summary>
        /// <param name="properties">Collection of properties to extract value from.</param>
        /// <returns>Value of the property.</returns>
        private DimensionType GetDimensionTypeProperty(ADODB.Properties properties)
        {
            //Assume default value of 0.
            int value = GetNumericProperty(properties, "DIMENSION_TYPE", -1);

            // Verify that the value is within the possible enumeration set
            if (Enum.IsDefined(typeof(DimensionType), value))
                return (DimensionType)value;

            // Return the default value.
            return DimensionType.Unknown;
        }

        /// <summary>
        /// Selects a LevelType property from the property collection.
        /// </summary>
        /// <param name="properties">Collection of properties to extract value from.</param>
        /// <returns>Value of the property.</returns>
        private LevelType GetLevelTypeProperty(ADODB.Properties properties)
        {
            //Assume default value of 0.
            int value = GetNumericProperty(properties, "LEVEL_TYPE", -1);

            // Verify that the value is within the possible enumeration set
            if (Enum.IsDefined(typeof(LevelType), value))
                return (LevelType)value;

            // Return the default value.
            return LevelType.Regular;
        }

        /// <summary>
        /// Retrieve collection of members in the given dimension's level.
        /// </summary>
        /// <param name="level">Level whose members are to be retrieved.</param>
        /// <returns>Collection of members in the requested level.</returns>
        public virtual MemberCollection GetLevelMembers( Level level )
        {
            // check if connection exists
            this.CheckConnection();

            // Locate desired level
            ADOMD.Level activeLevel = null;

            // Find cube
            foreach ( ADOMD.CubeDef adomdCubeDef in _ADOMDCatalog.CubeDefs )
            {
                // Check if proper cube
                if ( adomdCubeDef.Name == level.ParentHierarchy.ParentDimension.ParentCubeDataSchema.CubeInfo.Name )
                {
                    // Find dimension
                    foreach ( ADOMD.Dimension adomdDimension in adomdCubeDef.Dimensions )
                    {
                        // Check if proper dimension
                        if ( adomdDimension.Name == level.ParentHierarchy.ParentDimension.Name )
                        {
                            // Find hierarchy
                            foreach ( ADOMD.Hierarchy adomdHierarchy in adomdDimension.Hierarchies )
                            {
                                // Check if proper hierarchy
                                if ( adomdHierarchy.UniqueName == level.ParentHierarchy.UniqueName )
                                {
                                    // Find level
                                    foreach ( ADOMD.Level adomdLevel in adomdHierarchy.Levels )
                                    {
                                        // first check for an exact unique name match
                                        if ( level.UniqueName.Length > 0 ) 
                                        {
											// When the level's unique name is known, only an exact
											// unique-name match counts. Otherwise the level name
											// is compared instead.
											if ( adomdLevel.UniqueName == level.UniqueName ) 
                                            {
												// The matching ADOMD level is kept, ending the
												// search through the catalog.
												activeLevel = adomdLevel;
												// Only the level loop is left here. The breaks below
												// unwind the hierarchy, dimension and cube loops.
												break;
											}			
										} 
										else 
                                        {
											// level unique name is not available, try compare by name
											// some data providers may not support level unique name discovery, so level.UniqueName is not set
											if ( adomdLevel.Name == level.Name ) 
                                            {
												// Match by plain name, used when the level has no
												// unique name.
												activeLevel = adomdLevel;
												break;
											}
										}
                                    }
                                    // The search stops after the matching hierarchy whether or not
                                    // a level matched, leaving activeLevel null when none did.
                                    break;

                                }
                            }
                            // Leaves the dimension loop after the first dimension whose name
                            // matches.
                            break;
                        }
                    }
                    // Leaves the cube loop after the schema's cube. This relies on the catalog set
                    // by an earlier Connect, since no connection check is made here.
                    break;
                }
            }
		
			// Create collection object
			MemberCollection levelMembers = new MemberCollection( level );

            // Populate member collection
            if ( activeLevel != null )
			{
				// Reading Members asks the ADOMD level for its members at this point.
				ADOMD.Members adomdMembers = activeLevel.Members;
				// Every member of the level is wrapped in order. A level with no members yields an
				// empty collection.
				foreach ( ADOMD.Member adomdMember in adomdMembers ) 
                {
					// Level members get the requested level as parent level, no parent member, and
					// no DrilledDown value.
					levelMembers.Add( CreateMember( adomdMember, level, null, false ) );
				}

			}
			// Returns an empty collection, not null, when the level could not be located.
			return levelMembers;
		}

        /// <summary>
        /// Retreives a parent member for the requested member
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public virtual Member GetParentMember( Member member )
        {
            // The ADOMD member is recovered from the "_AdomdObject" entry that CreateMember
            // stored.
            ADOMD.Member AdomdMember = null;

            // Locate member properties
            Property prop = member.Properties.FindByName( "_AdomdObject" );
            if ( prop != null )
            {
                // A missing entry, or a value that is not an ADOMD member, leaves AdomdMember
                // null, and the method then returns null.
                AdomdMember = prop.Value as ADOMD.Member;
            }

            // Locate dimension level
            Member parentMember = null;
            if ( AdomdMember != null )
            {
                // The parent is read from the live ADOMD member. For a top-level member there is
                // none, and null is returned.
                ADOMD.Member parent = AdomdMember.Parent;
                if ( parent != null )
                {
                    // The parent wrapper has no level or parent member set. It carries its own
                    // "_AdomdObject", so navigation can continue upward.
                    parentMember = CreateMember( parent, null, null, false );
                }
            }

            // Return parent member
            return parentMember;
        }

        /// <summary>
        /// Retreives child members for the requested tuple member
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        public virtual MemberCollection GetChildMembers( Member member )
        {
            // Same lookup as GetParentMember: without the stored ADOMD member, no children can be
            // fetched.
            ADOMD.Member AdomdMember = null;

            // Locate member properties
            Property prop = member.Properties.FindByName( "_AdomdObject" );
            if ( prop != null )
            {
                // A non-member value in the property leaves AdomdMember null.
                AdomdMember = prop.Value as ADOMD.Member;
            }

            // Populate member collection
            MemberCollection tupleMembers = new MemberCollection( member );
			// Returns an empty collection, not null, when the member has no stored ADOMD member.
			if ( AdomdMember != null ) 
            {
                // Refresh & Load members on demand.
                ADOMD.Members members = AdomdMember.Children;
                // Children are read from the live ADOMD member at the time of the call.
                foreach ( ADOMD.Member adomdChild in members ) 
                {
                    // Each child gets the requested member as parent and no level, and carries its
                    // own ADOMD reference for further expansion.
                    tupleMembers.Add( CreateMember( adomdChild, null, member, false ) );
				}
			}

            // Return member colleciton
            return tupleMembers;
        }

        /// <summary>
        /// Executes a query against an opened query socket and returns the resulting cellset.  Note that a query
        /// could contain multiple queries, which could theoretically return multiple cell sets; however, this is
        /// not currently supported.
        /// </summary>
        /// <param name="cubeName">Cube name</param>
        /// <param name="cubeDataSchema">Cube data schema.</param>
        /// <param name="nonEmptyCellsOnly">Indicates if only non empty cells needs to be returned.</param>
        /// <param name="requestedAxes">List of requested axes descriptors.</param>
        /// <param name="slicerAxis">Slicer descriptor.</param>
        /// <returns>A CellSet which represents the result of the query.</returns>
        public virtual CellSet ExecuteCellSet( string cubeName, CubeDataSchema cubeDataSchema, bool nonEmptyCellsOnly, AxisDescriptorCollection requestedAxes, AxisDescriptor slicerAxis )
        {
            
			// The query text is built from the schema and descriptors, then run through the text
			// overload.
            string commandText = _MdxQueryBuilder.GetCommandText( cubeDataSchema, requestedAxes, slicerAxis, cubeName, nonEmptyCellsOnly );
            // All connection handling and cellset management happen in the text overload.
            return ExecuteCellSet(cubeName, nonEmptyCellsOnly, commandText);		
            
        }

        /// <summary>
        /// Executes a query built from the descriptors, drops the tuples whose drilled down members
        /// hang under a tuple that is not expanded, and keeps the requested page of each axis.
        /// </summary>
        /// <param name="cubeName">Cube name</param>
        /// <param name="cubeDataSchema">Cube data schema.</param>
        /// <param name="nonEmptyCellsOnly">Indicates if only non empty cells needs to be returned.</param>
        /// <param name="requestedAxes">List of requested axes descriptors.</param>
        /// <param name="slicerAxis">Slicer descriptor.</param>
        /// <param name="paging">Page size and index of the categorical (first) and series (second) axes.</param>
        /// <param name="expandedTuples">Unique strings of the expanded tuples.</param>
        /// <returns>A CellSet which represents the result of the query.</returns>
        public virtual CellSet ExecuteCellSet( string cubeName, CubeDataSchema cubeDataSchema, bool nonEmptyCellsOnly, AxisDescriptorCollection requestedAxes, AxisDescriptor slicerAxis, CellSetPaging paging, ArrayList expandedTuples )
        {
            CellSet cellSet = ExecuteCellSet( cubeName, cubeDataSchema, nonEmptyCellsOnly, requestedAxes, slicerAxis );

            // Cellset axes come back in the order of the requested axes.
            ArrayList axisDescriptors = new ArrayList();
            foreach( AxisDescriptor axisDescriptor in requestedAxes )
                axisDescriptors.Add( axisDescriptor );

            int axisIndex = 0;
            foreach( Axis axis in cellSet.Axes )
            {
                AxisDescriptor axisDescriptor = (AxisDescriptor)axisDescriptors[ axisIndex ];
                int pageSize = ( axisIndex == 0 ) ? paging.CategoricalPageSize : ( axisIndex == 1 ) ? paging.SeriesPageSize : 0;
                int pageIndex = ( axisIndex == 0 ) ? paging.CategoricalPageIndex : paging.SeriesPageIndex;

                ArrayList visibleTuples = new ArrayList();
                foreach( Tuple tuple in axis.TupleSet )
                {
                    if( this.IsTupleVisible( tuple, axisDescriptor, expandedTuples ) )
                        visibleTuples.Add( tuple );
                }

                axis.TupleSet.Clear();
                for( int i = 0; i < visibleTuples.Count; i++ )
                {
                    if( pageSize == 0 || i / pageSize == pageIndex )
                        axis.TupleSet.Add( (Tuple)visibleTuples[ i ] );
                }
                axisIndex++;
            }
            return cellSet;
        }

        /// <summary>
        /// A tuple member whose parent is listed in the same dimension descriptor was brought in by a
        /// drill down; it is visible only when the members before it followed by that parent form
        /// an expanded tuple.
        /// </summary>
        private bool IsTupleVisible( Tuple tuple, AxisDescriptor axisDescriptor, ArrayList expandedTuples )
        {
            string path = string.Empty;
            for( int i = 0; i < tuple.Members.Count && i < axisDescriptor.Dimensions.Count; i++ )
            {
                Member parent = this.GetParentMember( tuple.Members[ i ] );
                if( parent != null && !expandedTuples.Contains( path + parent.UniqueName ) )
                {
                    foreach( DimensionMemberDescriptor memberDescriptor in axisDescriptor.Dimensions[ i ].Members )
                    {
                        if( memberDescriptor.MemberUniqueName == parent.UniqueName )
                            return false;
                    }
                }
                path += tuple.Members[ i ].UniqueName;
            }
            return true;
        }

        /// <summary>
        /// Executes a query against an opened query socket and returns the resulting cellset.  Note that a query
        /// could contain multiple queries, which could theoretically return multiple cell sets; however, this is
        /// not currently supported.
        /// </summary>
        /// <param name="cubeName">Cube name</param>
        /// <param name="nonEmptyCellsOnly">Indicates if only non empty cells needs to be returned.</param>
        /// <param name="query">Query text to execute.</param>
        /// <returns>A CellSet which represents the result of the query.</returns>
        public virtual CellSet ExecuteCellSet( string cubeName, bool nonEmptyCellsOnly, string query )
        {
            // Check if connection exists.
            this.CheckConnection();

            // Close previous CellSet result.
            if ( this._ADOMDResultCellSetObject != null )
            {
                // The previous cellset is closed if still open and the field is cleared before a
                // new one is created.
                if ( this._ADOMDResultCellSetObject.State != (int)ADODB.ObjectStateEnum.adStateClosed )
                    this._ADOMDResultCellSetObject.Close();
                this._ADOMDResultCellSetObject = null;
            }
      
            // Execute command.
            this._ADOMDResultCellSetObject = new ADOMD.CellsetClass();
            // The query runs on the instance connection that CheckConnection ensured is open. A
            // failing query throws here, leaving the result field null.
            this._ADOMDResultCellSetObject.Open( query, this._ADODBConnection );

            // Create CellSet
            this._ADOMDResultCellSet = new CellSet( this );

			// One Axis is created per ADOMD axis, in the order ADOMD returns them.
			foreach( ADOMD.Axis adomdAxis in this._ADOMDResultCellSetObject.Axes )
			{
				// Create new axis wrapper
				Axis axis = new Axis();
				axis.Name = adomdAxis.Name;
				_ADOMDResultCellSet.Axes.Add( axis );

				// One Tuple is created per axis position.
				foreach( ADOMD.Position adomdPosition in adomdAxis.Positions )
				{
					// Create new tuple wrapper based on ADOMD position
					Tuple tuple = new Tuple();
					// The tuple joins the axis before its members are filled, so axis order
					// follows position order.
					axis.TupleSet.Add( tuple );

					// Importat to check for drilldown state on members
					foreach( ADOMD.Member adomdMember in adomdPosition.Members )
					{
						// Create regular member object
						Member newMember = CreateMember( adomdMember, null, null, true );
						// Axis members are created with DrilledDown read, so the tuple keeps each
						// member's drill state.
						tuple.Members.Add( newMember );
					}

				}
			}
			// The same object stays available through CurrentCellSet until the next query.
			return _ADOMDResultCellSet;
        }

        /// <summary>
        /// Closes data provider.
        /// </summary>
        public virtual void Close()
        {
            // Releases every COM object and nulls the connection, so a later Open or query
            // reconnects through CheckConnection.
            this.Disconnect( true );
        }

        /// <summary>
        /// Opens data provider.
        /// </summary>
        public virtual void Open()
        {
            // Opens only when needed. An already open connection is left untouched.
            this.CheckConnection();
        }

        /// <summary>
        /// Gets current catalog name from the data provider.
        /// Returns empty sting if catalog name is not available.
        /// </summary>
        [
        Description( "Gets current catalog name from the data provider." ),
        DefaultValue( "" ),
        Browsable( false ),
        DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )
        ]
        public string CatalogName
        {
            get
            {
                // Empty before the first connection and after Close, since Disconnect(true) nulls
                // the catalog.
                if ( this._ADOMDCatalog != null )
                    return this._ADOMDCatalog.Name;
                else
                    return string.Empty;
            }
        }

        #endregion Interface Methods

		#region ISerializable Members

		/// <summary>
		/// Populate a SerializationInfo with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">SerializationInfo to populate with data.</param> 
		/// <param name="context">Streaming context.</param>
		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) 
        {
            // Serialize all fields into the serialization info.
            info.AddValue( "connectionString", this.ConnectionString );
        }

		#endregion

		#region Dispose

		/// <summary>
        /// Dispose the component.
        /// </summary>
        /// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
			// The base disposal runs first, then all COM objects are released.
			base.Dispose (disposing);
			// A second Dispose finds the connection null and does nothing.
			Disconnect( true );
		}

        #endregion

        #region Private Static Members

        /// <summary>
        /// Cache of opened ADO connections.
        /// </summary>
        private static Hashtable m_OpenedADOConnections = new Hashtable();

        #endregion Private Static Members
    }

}
