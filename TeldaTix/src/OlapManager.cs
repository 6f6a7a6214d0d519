using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Xml;
using System.Text;
using System.Drawing;
using Dundas.Olap.Data;
using System.Collections.Generic;
using TeldaTix;
using Tuple = Dundas.Olap.Data.Tuple;
using Data = Dundas.Olap.Data;

namespace TeldaTix
{
	/// <summary>
	/// OLAP Manager component is the main class that enables connectity and fast operations on OLAP data cube
	/// </summary>
	/// <remarks>
	/// The main task of the OlapManager is to provide access and services on OLAP data of choice. Manager supports
	/// following features:
	/// <list type="">
	/// <item>Connectivity to single or multiple data cubes,</item>
	/// <item>Obtaining data model from connected data cube/cubes</item>
	/// <item>Execution of queries of flat or OLAP type on data cubes</item>
	/// <item>OlapManager also supports multiple formatting options for display of OLAP data</item>
	/// </list>
	/// 
	/// Beside these tasks, manager also provides wide range of events that enable user to easily intercept necessary
	/// conditions and execute required operations for them respectively.
	/// 
	/// You can drag and drop this component on the form and then set all the configuration props.
	/// </remarks>
	/// <example>
	/// <para>There are many diffent ways of setting manager instance to operate on particular cube or cubes.</para>
	/// <para>1. This is minimal set of lines of code that user have to do to successfully set instance of OlapManager
	/// to operate on mondrian (and datasource) cube:</para>
	/// <code>
	/// // List cubes based on the connection string stored in web parameters 
	/// OlapManager m = new OlapManager();
	/// m.DataProvider = new Dundas.Olap.Data.MondrianDataProvider(@"Jdbc:Mondrian:Jdbc=jdbc:Odbc:MondrianFoodmart;Catalog=file:///c:/Program Files/TeldaTix/Examples/Data/FoodMart.xml");
	/// Dundas.Olap.Data.CubeInfo cubeInfo = m.GetCubesInfo()[0];
	/// m.CurrentCubeName = cubeInfo.Name;
	/// 
	/// // add dimension to rows (Stores dimension)
	/// m.AddAxisDimensionDescriptor(Dundas.Olap.Data.DataAxisType.Categorical, 
	///		new Dundas.Olap.Data.DimensionDescriptor("Stores"));
	///	
	/// // add dimension to columns (Measures dimension)
	/// m.AddAxisDimensionDescriptor(Dundas.Olap.Data.DataAxisType.Series, 
	///		new Dundas.Olap.Data.DimensionDescriptor("Measures"));
	///		
	/// // execute query on cube 
	/// Dundas.Olap.Data.CellSet cellSet = m.GetCurrentData();
	/// // display row axis members in the console
	/// foreach(Dundas.Olap.Data.Member rowMember in cellSet.Axes[0].TupleSet[0].Members){
	///		Console.WriteLine(rowMember.Caption);
	///	}
	///	// display column axis members in the console
	/// foreach(Dundas.Olap.Data.Member columnMember in cellSet.Axes[1].TupleSet[0].Members){
	///		Console.WriteLine(columnMember.Caption);
	/// }
	/// </code>
	/// <para>2. Following approach kind of mimics work of OlapReport and OlapReportList windows form control user and extends user 
	/// by registering event handlers restricting any level of member to be drilled up</para>
	/// <code>
	///	// create olap manager and set initial state
	///	OlapManager manager = new OlapManager();
	///	manager.DataProvider = new MondrianDataProvider(@"Jdbc:Mondrian:Jdbc=jdbc:Odbc:MondrianFoodmart;Catalog=file:///c:/Program Files/TeldaTix/Examples/Data/FoodMart.xml");
	///	manager.CurrentCubeName = "Sales";
	/// 
	///	// register drill up events for row and column axes
	///	manager.DataAxisDimensionsChanged += new TeldaTix.OlapManager.DataAxisDimensionsChangedEventHandler(manager_DataAxisDimensionsChanged);
	///	manager.CurrentCubeChanged += new TeldaTix.OlapManager.CurrentCubeChangedEventHandler(manager_CurrentCubeChanged);
	///	
	///	// register function that will display or data
	///	manager.CurrentOlapReportChanged += new TeldaTix.OlapManager.CurrentOlapReportChangedEventHandler(manager_CurrentOlapReportChanged);
	///	manager.CellSetChanged += new TeldaTix.OlapManager.CellSetChangedEventHandler(manager_CellSetChanged);
	///	
	///	// set initial report state -> clean query state
	///	Dundas.Olap.Data.OlapReport report = new Dundas.Olap.Data.OlapReport();
	///	report.AxisDescriptors[0].Dimensions.Add(new Dundas.Olap.Data.DimensionDescriptor("Store", "[Store].[All Stores]"));
	///	report.AxisDescriptors[1].Dimensions.Add(new Dundas.Olap.Data.DimensionDescriptor("Measures", "[Measures].[All Measures]"));
	///	manager.SetCurrentOlapReport(report);
	///	
	///	// execute empty query - execute required events to display data
	///	manager.LoadData();
	/// }
	/// 
	/// // current cube changed -- set state to DrillUpAll
	/// private void manager_CurrentCubeChanged(object sender, System.EventArgs e)
	/// {
	///		// restrict drill up level
	///		OlapManager manager = (OlapManager) sender;
	///		manager.DataAxisDimensionsChanged += new TeldaTix.OlapManager.DataAxisDimensionsChangedEventHandler(manager_DataAxisDimensionsChanged);
	/// }
	/// 
	/// // data axis changed -> clean rows axis
	/// private void manager_DataAxisDimensionsChanged(object sender, TeldaTix.DataAxisDimensionsChangedEventArgs e)
	/// {
	///		// clean row (or column) axes
	///		OlapManager manager = (OlapManager) sender;
	///		manager.DrillUpAllMembers(e.AxisType);
	///	}
	///	
	///	// display current olap report
	/// private void manager_CurrentOlapReportChanged(object sender, TeldaTix.ReportEventArgs e)
	/// {
	///	 Console.WriteLine("Current OlapReport changed... ");
	///	 Console.WriteLine("\t Row count:");
	///	 foreach(Dundas.Olap.Data.DimensionDescriptor dimesnion in e.OlapReport.AxisDescriptors[0].Dimensions){
	///		Console.WriteLine("\t\t Dimension: "+dimesnion.DimensionName);
	///	  foreach(Dundas.Olap.Data.DimensionMemberDescriptor member in dimesnion.Members){
	///	   Console.WriteLine("\t\t\t Member: "+member.MemberName);
	///	  }
	///  }
	/// 
	/// 	Console.WriteLine("\t Column count:");
	///  foreach(Dundas.Olap.Data.DimensionDescriptor dimesnion in e.OlapReport.AxisDescriptors[1].Dimensions){
	///	  Console.WriteLine("\t\t Dimension: "+dimesnion.DimensionName);
	///	  foreach(Dundas.Olap.Data.DimensionMemberDescriptor member in dimesnion.Members){
	///	   Console.WriteLine("\t\t\t Member: "+member.MemberName);
	///   }
	///  }
	/// }
	/// 
	/// // execute query - within cell set changed event
	/// private void manager_CellSetChanged(object sender, System.EventArgs e)
	/// {
	///	 OlapManager manager = (OlapManager) sender;
	///	 Console.WriteLine("Cellset changed ... ");
	///	 Console.WriteLine("\t Axis Rows (0) count: "+manager.GetCurrentData().Axes[0].TupleSet.Count);
	///	 Console.WriteLine("\t Axis Columns (1) count: "+manager.GetCurrentData().Axes[1].TupleSet.Count);
	///	 foreach(Dundas.Olap.Data.Tuple tuple in manager.GetCurrentData().Axes[0].TupleSet){
	///		string text = "";
	///		foreach(Dundas.Olap.Data.Member member in tuple.Members){
	///			text+= " "+member.Caption;
	///		}
	///		Console.WriteLine(text);
	///	 }
	/// }
	/// </code>
	/// <para>3. User can handle the events in which users downloads data by its own and then sets it directly on cube data provider.</para>
	/// <code>
	/// // asynchronously download the data and then sets in directly on manager
	/// private void Download(object repositoryAsString){
	///	 	CellSet cs = (CellSet) repositoryAsString;
	///		System.Threading.Thread.Sleep(3000);
	///		manager.DataProvider.UpdateCellSet(cs);
	/// }
	/// 
	/// private void button2_Click(object sender, System.EventArgs e)
	/// {
	///	 	manager = new OlapManager();
	///		manager.DataProvider = new MondrianDataProvider(@"Jdbc:Mondrian:Jdbc=jdbc:Odbc:MondrianFoodmart;Catalog=file:///c:/Program Files/TeldaTix/Examples/Data/FoodMart.xml");
	///		// register cubes
	///		foreach(CubeInfo info in manager.GetCubesInfo())
	///		{
	///			comboBox1.Items.Add(info);
	///		}
	///		comboBox1.DisplayMember = "DisplayName";
	///		
	///		// register current olap report changed event that display cube data in the callback
	///		manager.CurrentOlapReportChanged += new TeldaTix.OlapManager.CurrentOlapReportChangedEventHandler(manager_CurrentOlapReportChanged);
	///		
	///		// asynchronously execute query on data manager
	///		manager.LoadData();
	///}
	/// </code>
	/// </example>
	/// <seealso cref='Dundas.Olap.Data.CubeInfo'/>
	/// <seealso cref='TeldaTix'/>
	[ToolboxItemFilter("System.Windows.Forms")]
	[Description("TeldaTix.")]
	[ToolboxBitmap(typeof(OlapManager),"OLAP-Manager.ico")]
	public class OlapManager : Component, ITollbarClientProvider, IToolbarClient, IServiceContainer, IServiceProvider, ILocalizableControl
	{
        /// <summary>
        /// Name of the measures dimension.
        /// </summary>
        public const string MeasuresName = "Measures";

        /// <summary>
        /// Name of the KPIs dimension.
        /// </summary>
        public static readonly string KpisName = "Kpis";

        private const string DrilledMemberPropName = "DrilledMember";

        private CubeInfoCollection m_cubeInfos;
        private CellSet m_cellSet;
        private IDataProvider m_dataProvider;
        private OlapReportCollection m_olapReports;
        private OlapReport m_originalOlapReport;
        private OlapReport m_newOlapReportTemplate;
        private int m_batchCount;
        private bool m_schemaChangeOccurred;
        private bool m_currentOlapReportChanged;
        private bool m_currentCubeChanged;
        private bool m_olapReportsChanged;
        private bool m_dataAxisDimensionsCategoricalChanged;
        private bool m_dataAxisDimensionsSeriesChanged;
        private bool m_dataAxisDimensionsSlicerChanged;
        private bool m_cellSetUpdated;
        private bool m_inLoadFromReport;
        private bool m_bAllowRemoveMeasures;
        private LocalizationManager m_localizationManager;
        private OlapManagerToolbarSettings m_toolbarSettings;
        private ArrayList m_localizationItems;
        private CellSetPaging m_cellSetPaging = new CellSetPaging();
        private Hashtable m_dataSchemas = new Hashtable();
        private OlapReport m_currentOlapReport = new OlapReport();
        private bool m_autoGenerateFirstQuery = true;
        private CubeBrowserSettings m_cubeBrowserSettings = new CubeBrowserSettings();
        private Cursor m_oldCursor = Cursors.Default;
        private bool m_shouldDrillUpAllMembers = true;
        private ArrayList m_toolbarClients = new ArrayList();
        private ServiceContainer m_container = new ServiceContainer();
        private OlapManagerStrings m_localizableStrings = new OlapManagerStrings();
        private MessageStrings m_messages = new MessageStrings();


        /// <summary>
		/// Constructor for olap manager -- use it to create new instance of manager
		/// </summary>
		public OlapManager():base()
		{
			this.m_olapReports = new OlapReportCollection(this);

            // The current report is named and added to the report list first. Saving reports
            // therefore always writes it along with the others.
            this.CurrentOlapReport.Name = "_CurrentOlapReportTree";
			this.m_olapReports.Add(this.CurrentOlapReport);

			this.m_toolbarSettings = new OlapManagerToolbarSettings(this);

            this.m_localizationManager = new LocalizationManager();
            this.m_localizationItems = new ArrayList();

            this.m_localizationItems.Add(new LocalizationInfo(Data.MemberSortOrder.BreakHierarchyAsc.ToString(),
                    "By hierarchy in asending order"));
            this.m_localizationItems.Add(new LocalizationInfo(Data.MemberSortOrder.BreakHierarchyDesc.ToString(),
                "By hierarchy in dessending order"));
            this.m_localizationItems.Add(new LocalizationInfo(Data.MemberSortOrder.None.ToString(), "None"));

            this.m_localizationItems.Add(new LocalizationInfo(DataAxisType.Categorical.ToString(), "rows"));
            this.m_localizationItems.Add(new LocalizationInfo(DataAxisType.Series.ToString(), "columns"));
            this.m_localizationItems.Add(new LocalizationInfo(DataAxisType.Slicer.ToString(), "filter"));


            this.m_localizationItems.Add(new LocalizationInfo("_CurrentOlapReportTree", "_CurrentOlapReportTree"));
            // The list is sorted here because GetLocalizedItem finds entries by binary search with
            // this comparer.
            this.m_localizationItems.Sort(new LocalizationInfoComparer());


            // When the language changes, the current report's display name is refreshed to the
            // localized text.
            this.AddLocalizedHandler(new EventHandler(this.UpdateCurrentReportName));

            this.m_localizationManager.RegisterLocalizableControl(this);
		}

        private void UpdateCurrentReportName(object sender, EventArgs e)
        {
            // The report is looked up by its old name, before it is renamed to the localized one.
            OlapReport report = m_olapReports.FindByName(CurrentOlapReport.Name);
            if (report != null)
            {
                report.Name = this.LocalizableStrings.CurrentReportName;
                // re-inserting report after change to reorder collection based on report name (sorted array)
                m_olapReports.Remove(report);
                m_olapReports.Add(report);
            }
            
            CurrentOlapReport.Name = this.LocalizableStrings.CurrentReportName;
        }

        /// <summary>
		/// Olap manager created with added constructor for designer - not to be used externally
		/// </summary>
		public OlapManager(System.ComponentModel.IContainer container) : this()
		{
			// A designer-created instance registers with its container so it is disposed with the
			// form.
			if (container != null) {
				container.Add(this);
			}
		}

        #region properties - public API

        [Description("Localization manager.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LocalizationManager LocalizationManager
        {
            get { return m_localizationManager; }
            set { this.m_localizationManager = value; }
        }

        /// <summary>
        /// Returns instance of CellSetPaging that currently manager uses to page the 
        /// currently active and executed query.
        /// </summary>
        [Category("Paging")]
        [Description("Gets or sets value for cellset page size.")]
        public CellSetPaging CellSetPaging
        {
            get { return m_cellSetPaging; }
            set { m_cellSetPaging = value; }
        }

        /// <summary>
        /// gets or sets the value that defines whether measures button may be removed from the axis.
        /// </summary>
        [DefaultValue(typeof(bool), "false")]
        [Description("Gets or sets property to allow measures button to be removed from the axis.")]
        public bool AllowRemoveMeasures
        {
            get { return this.m_bAllowRemoveMeasures; }
            set { this.m_bAllowRemoveMeasures = value; }
        }

        /// <summary>
        /// Gets or sets the CubeBrowserSettings object.
        /// </summary>
        /// <remarks>
        /// <para>Use this property to set Cube Dimension Browser properties.
        /// </para>
        /// </remarks>
        [DefaultValue(null)]
        [TypeConverter(typeof(Dundas.Olap.Data.NoNameExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Gets or sets a CubeBrowserSettings object that defines the multidimensional Cube Dimension Browser settings.")]
        public CubeBrowserSettings CubeBrowserSettings
        {
            get
            {
                return this.m_cubeBrowserSettings;
            }
            set
            {
                this.m_cubeBrowserSettings = value;
            }
        }

        /// <summary>
		/// Gets or sets OlapManager data schema cache object. Usually used when olap manager should restore the 
		/// state save in xml between the sessions so user don't have to reload cube definition from remote server.
		/// </summary>
		[Browsable(false)]
        [Description("Sets or gets OlapManager data schema cache object.")]
        [DefaultValue(null)]
		[System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public System.Collections.Hashtable DataSchemaCacheObject
        {
			get { return this.m_dataSchemas; }
			set {
                // do not allow value that is set to null
                if (value != null)
                {
                    this.m_dataSchemas = value;
                }
			}
		}
		
		/// <summary>
		/// Flag that indicates if manager is connected to data source. Returns false if no data provider is set.
		/// </summary>
        [Browsable(false)]
        [Description("Checks if the OLAP Manager is connected to the data source.")]
        [DefaultValue(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsConnected
		{
			get {
				if (this.DataProvider == null) {
					return false;
				}
				return this.DataProvider.IsConnected;
			}
		}
		

		/// <summary>
		/// Property that returns instance of current active OlapReport.
		/// </summary>
        [Browsable(false)]
        [Description("Gets the current OLAP Report.")]
        [DefaultValue(null)]
        // do not serialize subproperties that belong to current OLAP Report (only serialize OLAP Report list)
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OlapReport CurrentOlapReport
		{
			get {
				return this.m_currentOlapReport;
			}
		}

        [Description("Gets current OLAP Manager report list.")]
        [DefaultValue(null)]
        [Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OlapReportCollection OlapReports
        {
            get
            {
                return this.m_olapReports;
            }
        }

        /// <summary>
        /// Returns instance of OlapReport that is available as template to OlapReportList control.
        /// Will get and set adequate report if assigned to OlapReportList Items collection.
        /// </summary>
        [DefaultValue(null)]
        [Description("Gets or sets the OLAP Report used as a new report template in the OlapReportList control.")]
        [Browsable(false)]
        // do not serialize
        [System.ComponentModel.DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OlapReport NewOlapReportTemplate
        {
            get { return this.m_newOlapReportTemplate; }
            set { this.m_newOlapReportTemplate = value; }
        }

        /// <summary>
        /// This prop also accelerates first query because if it is set to true and all 
        /// axes are empty it automaticaly populates axis with measures and categorical axis with 
        /// cube default dimension.
        /// </summary>
        [DefaultValue(true)]
        [Description("Gets or sets a flag that indicates if any empty axis descriptors should automatically be filled.")]
        public bool AutoGenerateFirstQuery
		{
			get { return this.m_autoGenerateFirstQuery; }
			set { this.m_autoGenerateFirstQuery = value;}
		}


		/// <summary>
		/// Property sets and gets data provider for the manager to communicate with.
		/// Data provider at this stage encapsulates manager access to the data.
		/// </summary>
        [DefaultValue(null)]
        [Description("Gets or sets a DataProvider associated with the OLAP Manager.")]
        public IDataProvider DataProvider
		{
			get { return this.m_dataProvider; }
			set {
				this.m_dataProvider = value;
                // The caches are reset only for a provider that is already connected. An
                // unconnected provider is just stored.
                if (this.m_dataProvider != null && this.m_dataProvider.IsConnected) {
                    this.m_cellSetPaging.Reset();
                    this.m_currentOlapReport.ExpandedTuples.Clear();

                    // Inside a batch the schema reload is skipped. The caller is expected to
                    // trigger it after EndUpdate.
                    if (this.m_batchCount == 0) {
                        this.ReloadDataSchema();
                    }

				}
			}
		}


        /// <summary>
        /// Exposes settings for toolbar and gives access to add commands to toolbar
        /// </summary>
        [NotifyParentProperty(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Exposes olap toolbar serrings and commands.")]
        public OlapManagerToolbarSettings ToolbarSettings
        {
            get
            {
                return m_toolbarSettings;
            }
        }

        /// <summary>
        /// Flag that indicates that current provider supports multiple cubes. For example Mondrian: Foodmart 
        /// provider supports multiple cube connections, while for example WebGlue provider could expose only single
        /// cube connection. If provider exposes only one cube, CubeSelectionControl will show information about only
        /// one cube and will automcatically select it 
        /// <seealso cref='Dundas.Olap.Data.IDataProvider#SupportsCubes'/>
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [Description("Gets the flag that indicates if current data provider supports multiple cubes.")]
        public virtual bool SupportsCubes
        {
            get
            {
                this.LoadCubesInfo(false);

                // A null provider reports true here, while IsConnected reports false for the same
                // state.
                return (this.m_dataProvider == null || this.m_dataProvider.SupportsCubes);
            }
        }

		/// <summary>
		/// Flag that is set to indicate if empty cells should be filtered out -- the result is dependant on an underlying provider.
		/// Mondrian can easily utilize this command whereas WebGlue doesn't  --  gets current olap report NonEmptyCellsOnly
		/// </summary>
        [Description("Gets or sets the flag that indicates if empty series or categories should be filtered out.")]
        [DefaultValue(true)]
		// olap report specific property
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool NonEmptyCellsOnly 
		{
			get { return this.CurrentOlapReport.NonEmptyCellsOnly; }
			set { this.CurrentOlapReport.NonEmptyCellsOnly = value; }
		}
		
		/// <summary>
		/// Gets or sets the current cube name. Maps to the cube name of the current olap report.
		/// </summary>
        [Description("Gets or sets the current cube name.")]
        [DefaultValue("")]
		[Browsable(false)]  // olap report specific property
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string CurrentCubeName
		{
			get { return this.CurrentOlapReport.CubeName; }
			set 
			{ 
				// Setting the same cube name does nothing. A different name drops the cell set and
				// resets all three axes.
				if (this.CurrentOlapReport.CubeName != value) 
				{
					this.CurrentOlapReport.CubeName = value; 
					
					// clear cell set
					this.m_cellSet = null;
				
					// clear axis descriptor
					this.CurrentOlapReport.AxisDescriptors = new Dundas.Olap.Data.AxisDescriptor[3];
					this.CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Categorical] = new Dundas.Olap.Data.AxisDescriptor(); // rows
					this.CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Series] = new Dundas.Olap.Data.AxisDescriptor(); // cols
					this.CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Slicer] = new Dundas.Olap.Data.AxisDescriptor(); // slicer
					// false means the axis events are not raised inside PopulateFirstQueryFields,
					// because this setter raises them itself right after.
					this.PopulateFirstQueryFields(false);

					// trigger events
                    this.OnDataAxisDimensionsChanged(DataAxisType.Categorical);
                    this.OnDataAxisDimensionsChanged(DataAxisType.Series);
                    this.OnDataAxisDimensionsChanged(DataAxisType.Slicer);
					
					this.OnCurrentCubeChanged();
					this.OnDataSchemaChanged();
				}
			}
		}
		
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [DefaultValue(true)]
        [EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]  // GUI specific property -> accessible from toolbar only, not by the property browser
		public bool ShouldDrillUpAllMembers
		{
			get { return this.m_shouldDrillUpAllMembers; }
			set { this.m_shouldDrillUpAllMembers = value; }
		}

        #endregion 


        #region methods

        internal static string[] SplitTuplePath(string tuple)
        {
            
            // Splits a tuple path such as "[A].[x]][B].[y]" on the "][" and "]].[" separators,
            // dropping empty pieces. Each cut removes the bracket on both sides, so the code below
            // puts back a "]" on the first piece, "[" and "]" on the middle pieces and a "[" on
            // the last piece.
            string[] tupleItems = tuple.Split(new String[]{"][", "]].["}, StringSplitOptions.RemoveEmptyEntries);

            // A single piece has lost no brackets and is returned unchanged. This also covers a
            // path with no separator at all.
            if (tupleItems.Length > 1)
            {
                // Example: "[A].[x]][B].[y]" splits into "[A].[x]" and "B].[y]". Adding "]" and
                // "[" turns them into "[A].[x]]" and "[B].[y]".
                tupleItems[0] = tupleItems[0] + "]";
                
                for (int i = 1; i < tupleItems.Length - 1; i++)
                {
                    tupleItems[i] = "[" + tupleItems[i] + "]";
                }
                
                tupleItems[tupleItems.Length - 1] = "[" + tupleItems[tupleItems.Length - 1];
            }

            return tupleItems;
        }

        /// <summary>
        /// Method that drills up all members on rows and columns, by default value, or on given axis
        /// through argument. Axis can be rows, cols or slicer and argument should be of DataAxisType enum type.
        /// </summary>
		public void DrillUpAllMembers()
		{
            bool anyAxisChanged = false;

            foreach (DataAxisType axisType in Enum.GetValues(typeof(DataAxisType)))
            {
                // Data is not loaded per axis. A single LoadData runs after all axes are
                // processed, and only if any axis changed.
                if (this.DrillUpAllMembersByType(axisType, false))
                {
                    this.OnDataAxisDimensionsChanged(axisType);
                    anyAxisChanged = true;
                }
            }

            if (anyAxisChanged)
            {
                this.LoadData();
            }
		}

        /// <summary>
        /// Method that drills up all members on rows and columns, by default value, or on given axis
        /// through argument. Axis can be rows, cols or slicer and argument should be of DataAxisType enum type.
        /// </summary>
        /// <param name="axisType">Axis type to apply the operation on.</param>
        public void DrillUpAllMembers(DataAxisType axisType)
		{
            this.DrillUpAllMembersByType(axisType, true);
		}

        private bool DrillUpAllMembersByType(DataAxisType axisType, bool doLoadData)
        {
            bool hasExpandedMembersOnAxis = false;
            // With no expanded tuples there can be no drilled members to remove. The method then
            // returns false without touching the axis.
            if (this.CurrentOlapReport.ExpandedTuples.Count > 0)
            {
                AxisDescriptor axisDescriptor = this.CurrentOlapReport.AxisDescriptors[(int)axisType];
                { // for all dimensions on axis -> remove expanded members
                    foreach (DimensionDescriptor dimension in axisDescriptor.Dimensions)
                    {
                        // ParentList is cleared for every dimension on the axis, even when no
                        // drilled member is found.
                        dimension.ParentList.Clear();       
                        
                        // for all drilled down members -> remove them
                        for (int i = 0; i < dimension.Members.Count; i++) 
                        {
                            DimensionMemberDescriptor memberDescriptor = dimension.Members[i];
                            // Only descriptors marked by DrillDownMember are removed. Members the
                            // user picked directly stay on the axis.
                            if (memberDescriptor.Properties.FindByName(DrilledMemberPropName) != null)
                            {
                                dimension.Members.RemoveAt(i);

                                // The parent of the removed member is looked up in the schema. It
                                // is used to find which expanded tuple entry to drop.
                                Member member = this.GetDataSchema().FindMemberByUniqueName(memberDescriptor.MemberUniqueName, true);

                                Member parentMember = member.ParentMember;

                                int index = 0;
                                foreach (string drilledMember in this.CurrentOlapReport.ExpandedTuples)
                                {
                                    // The first expanded tuple ending with the parent's unique
                                    // name is removed. If none matches, index ends equal to Count
                                    // and the guard below skips the removal.
                                    if (drilledMember.EndsWith(parentMember.UniqueName))
                                    {
                                        break;
                                    }
                                    index++;
                                }
                                if (this.CurrentOlapReport.ExpandedTuples.Count > index)
                                {
                                    this.CurrentOlapReport.ExpandedTuples.RemoveAt(index);
                                }

                                hasExpandedMembersOnAxis = true;
                                
                                // The index steps back after RemoveAt so the element that shifted
                                // into position i is not skipped.
                                i--;
                            }
                        }
                    }
                }
                
                if (hasExpandedMembersOnAxis && doLoadData)
                {
                    // drillUpAll is false here. Passing true would call DrillUpAllMembersByType
                    // again from inside itself.
                    this.OnDataAxisDimensionsChanged(axisType, false); // need to fire event for current tuples to be removed
                    this.ResetPageForAxisType(axisType);
                    this.LoadData();
                }
            }
            return hasExpandedMembersOnAxis;
        }

        private void ResetPageForAxisType(DataAxisType axisType)
        {
            switch (axisType)
            {
                case DataAxisType.Categorical:
                    this.m_cellSetPaging.CategoricalPageIndex = 0;
                    break;
                case DataAxisType.Series:
                    this.m_cellSetPaging.SeriesPageIndex = 0;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Drill up level of members of dimension defined within dimension name argument.
        /// </summary>
        /// <param name="dimensionName">Dimension to drill up</param>
        /// <returns>Returns flag indicating if drill up level operation executed successfully or not</returns>
        public bool DrillUpLevel(string dimensionName)
		{
			return this.DrillUpOrDownLevel(dimensionName, true);
		}

        /// <summary>
        /// Drill down level operation on dimension defined within dimension name argument.
        /// </summary>
        /// <param name="dimensionName">Dimension to drill down</param>
        /// <returns>Returns flag indicating if drill up level operation executed successfully or not</returns>
        public bool DrillDownLevel(string dimensionName)
		{
			return this.DrillUpOrDownLevel(dimensionName, false);
		}
		
		private bool DrillUpOrDownLevel(string dimName, bool isDrillUpLevel)
		{
			DimensionDescriptor dim = null;
			DataAxisType axisType = DataAxisType.Categorical;

			dim = this.CurrentOlapReport.AxisDescriptorCategorical.Dimensions.FindByName(dimName);
			if (dim == null)
			{
				axisType = DataAxisType.Series;
				dim = this.CurrentOlapReport.AxisDescriptorSeries.Dimensions.FindByName(dimName);
			}

			if (dim == null)
			{
				throw new ArgumentException("Cannot find dimension "+dimName+
					" on rows or column axis. Value of Dimension Level Name can be changed only on "+
					"CategoricalAxisDescriptor or SeriesAxisDescriptor.","dimensionName");
			}

			CubeDataSchema cubeSchema = this.GetDataSchema();
			Dimension cubeDim = null;

			cubeDim = cubeSchema.Dimensions.FindByUniqueName(dimName);
			if (cubeDim == null) { cubeDim = cubeSchema.Dimensions.FindByName(dimName); }
			if (cubeDim == null)
			{
				throw new ArgumentException("Cannot find dimension "+dimName+
					" in the cube. Value of Dimension Level Name can be changed only on "+
					"CategoricalAxisDescriptor or SeriesAxisDescriptor.","dimensionName");
			}

			string curLevelUniqueName = dim.LevelName;
			// An empty level name means the dimension's default level.
			if (curLevelUniqueName.Length == 0) 
			{
				curLevelUniqueName = cubeDim.GetDefaultLevel().UniqueName;
			}

			// detect levels
			Level testLevel = null;
			Hierarchy curHir = null;
			// The current level is found by unique name across all hierarchies first, then by
			// plain name. If neither matches, the default hierarchy is used.
			foreach(Hierarchy hir in cubeDim.Hierarchies)
			{	
				testLevel = hir.Levels.FindByUniqueName(curLevelUniqueName);
				if (testLevel != null)
				{
					curHir = hir;
					break;
				}
			}

			// last chance to detect level
			if (testLevel == null)
			{
				foreach(Hierarchy hir in cubeDim.Hierarchies)
				{
					testLevel = hir.Levels.FindByName(curLevelUniqueName);
					if (testLevel != null)
					{
						curHir = hir;
						break;
					}
				}
			}

			// get default hierarchy - thsi is just fo safekeeping
			if (curHir == null)
			{
				curHir = cubeDim.GetDefaultHierarchy();
			}

			string resLevelUniqueName = string.Empty;
			for(int i=0; i<curHir.Levels.Count; i++)
			{
				if (curHir.Levels[i].Name == curLevelUniqueName || curHir.Levels[i].UniqueName == curLevelUniqueName) 
				{
                    if (isDrillUpLevel && i > 0)
                    {
                        // Drilling up stops before an All level, so the dimension can't collapse
                        // to its single total member.
                        if (curHir.Levels[i - 1].LevelType == LevelType.All)
                        {
                            break;
                        }
                        else
                        {
                            resLevelUniqueName = curHir.Levels[i - 1].UniqueName;
                        }
                    }
                    else if (!isDrillUpLevel && i < curHir.Levels.Count - 1)
                    {
                        resLevelUniqueName = curHir.Levels[i + 1].UniqueName;
                    }
                    break;
				}
			}
	
			// An empty result means no level above or below, and the method returns false without
			// any change.
			if (resLevelUniqueName.Length > 0)
			{
				dim.LevelName = resLevelUniqueName;
				// Members are cleared so SetAxisDimensionDescriptor reloads them for the new
				// level.
				dim.Members.Clear();
						
				this.SetAxisDimensionDescriptor(axisType, dim);
				return true;
			}
            return false;
		}

        private void RemoveTupleFromParentLists(Tuple tuple)
        {
            foreach (AxisDescriptor axisDescriptor in this.CurrentOlapReport.AxisDescriptors)
            {
                foreach (DimensionDescriptor dimensionDescriptor in axisDescriptor.Dimensions)
                {
                    dimensionDescriptor.ParentList.Remove(tuple.ToUniqueString());
                }
            }
        }

        /// <summary>
        /// Drill up (collapse) operation of given tuple.
        /// </summary>
        /// <param name="tuple">Tuple to collapse</param>
        public void DrillUpMember(Tuple tuple)
        {
            // check if tuple has members and if last member has loaded child members
            if (tuple.Members.Count > 0 && tuple.Members[tuple.Members.Count - 1].HasChildMembers 
                && tuple.Members[tuple.Members.Count - 1].ChildMembers.Count > 0)
            { // if yes -> collapse tuple

                Member lastMember = tuple.Members[tuple.Members.Count - 1];

                string uniqueString = tuple.ToUniqueString();
                // The tuple's own entry is removed first. The loop below then only finds other
                // expanded copies of the same last member.
                if (this.CurrentOlapReport.ExpandedTuples.Contains(uniqueString))
                {
                    this.CurrentOlapReport.ExpandedTuples.Remove(uniqueString);
                }
                // References to child tuples inside other expanded paths are rewritten to point at
                // the collapsed member, so they don't hang off the removed children.
                this.RemoveReferenceToMemberInExpandedTuples(lastMember.UniqueName, tuple);

                // interate through expanded tuples
                foreach (string foundExpTuple in this.CurrentOlapReport.ExpandedTuples)
                {
                    // Another expanded tuple still ends with this member, for example the same
                    // member under a different parent on another axis. Its child descriptors must
                    // stay, so the query is only re-run.
                    if (foundExpTuple.EndsWith(lastMember.UniqueName))
                    {
                        this.LoadData();  //executes the query before returning
                        // need to reload the data because another expanded version of the member exists
                        return;
                    }
                }

                Dimension dimension = lastMember.GetDimension();
                if (dimension != null)
                {
                    int i = 0;
                    foreach (AxisDescriptor axisDescriptor in this.CurrentOlapReport.AxisDescriptors)
                    {
                        // foreach dimension descriptor
                        foreach (DimensionDescriptor dimensionDescriptor in axisDescriptor.Dimensions) 
                        {
                            if (dimensionDescriptor.DimensionName == dimension.Name)
                            {
                                dimensionDescriptor.ParentList.Remove(tuple.ToUniqueString());

                                // With several hierarchies of one dimension allowed on an axis,
                                // only the descriptor for the member's own hierarchy is collapsed.
                                if (this.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
                                {
                                    Hierarchy dimDescHierarchy = this.GetDimensionDescriptorHierarchy(dimensionDescriptor);
                                    Hierarchy memberHierarchy = null;
                                    if (lastMember.ParentLevel != null) {
                                        memberHierarchy = lastMember.ParentLevel.ParentHierarchy;
                                    }
                                    if (memberHierarchy != null && dimDescHierarchy != null &&
                                         memberHierarchy.UniqueName != dimDescHierarchy.UniqueName)
                                    {
                                        continue;
                                    }
                                }

                                // Passing true forces member loading when the descriptor is empty.
                                // The removal below then has concrete descriptors to match
                                // against.
                                this.SetAxisDimensionDescriptorDataMembers(dimensionDescriptor, (DataAxisType)i, true);
                                
                                int indexOfTupleMemberToReplace = -1;
                                PropertyCollection nonCopyablePropeties = null;
                                for (int j = 0; j < dimensionDescriptor.Members.Count; j++)
                                {
                                    DimensionMemberDescriptor memberDescriptor = dimensionDescriptor.Members[j];
                                    if (this.CheckMemberMatchingRule(lastMember, memberDescriptor))
                                    {
                                        indexOfTupleMemberToReplace = j;
                                        // The matched descriptor's properties are kept before it
                                        // is removed, and copied onto the descriptor that is put
                                        // back in its place.
                                        nonCopyablePropeties = memberDescriptor.Properties;
                                        dimensionDescriptor.Members.RemoveAt(j);
                                        break;
                                    }
                                } // for
                                
                                // should incorporate the data into members x amount of members to parent node
                                MemberCollection memberList = null;
                                try
                                {
                                    memberList = lastMember.ChildMembers;
                                }
                                catch (Exception exc)
                                {
                                    this.OnErrorDetected(exc);
                                    return;
                                }

                                // Children already on the descriptor are removed, then inserted
                                // again at the earliest position any of them held.
                                // RemoveMatchingDescriptors finds that position.
                                this.MergeMemberCollectionWithDimensionDescriptorMembers(memberList, dimensionDescriptor);

                                if (indexOfTupleMemberToReplace >= 0)
                                {
                                    DimensionMemberDescriptor dimensionMemberDescriptor = new DimensionMemberDescriptor(lastMember.Name, lastMember.UniqueName);
                                    dimensionDescriptor.Members.Insert(indexOfTupleMemberToReplace, dimensionMemberDescriptor);
                                    
                                    //	set recovered non-copyable props
                                    if (nonCopyablePropeties != null)
                                    {
                                        foreach (Property nonCopyableProp in nonCopyablePropeties)
                                        {
                                            dimensionMemberDescriptor.Properties.Add(nonCopyableProp);
                                        }
                                    }

                                    // The member's cached child information is reset so a later
                                    // drill down fetches the children again.
                                    lastMember.ResetChildInfo(); // reset information on child members
                                }

                                this.OnDataAxisDimensionsChanged((DataAxisType)i, false);
                                this.ResetPageForAxisType((DataAxisType)i);
                                
                                this.LoadData();

                                // Only the first matching dimension descriptor on each axis is
                                // collapsed. The axis counter i still advances for the remaining
                                // axes.
                                break; //executes the query before returning
                            }
                        } // foreach dimension descriptor
                        i++;
                    }
                }
            }
        }

        /// <summary>
        /// Drill down (expand) operation of given tuple.
        /// </summary>
        /// <param name="tuple">Tuple to expand</param>
        public void DrillDownMember(Tuple tuple)
        {
            // check if tuple has members and if last member has child members
            if (tuple.Members.Count > 0 && tuple.Members[tuple.Members.Count - 1].HasChildMembers)
            { // if yes -> expand tuple

                Member lastMember = tuple.Members[tuple.Members.Count - 1];

                int i = 0;
                // foreach data axis type (categorical, series, slicer)
                foreach (AxisDescriptor axisDescriptor in this.CurrentOlapReport.AxisDescriptors)
                {
                    // foreach dimension descriptor
                    foreach (DimensionDescriptor dimensionDescriptor in axisDescriptor.Dimensions)
                    {
                        this.SetAxisDimensionDescriptorDataMembers(dimensionDescriptor, (DataAxisType)i, true);

                        int memberIndex = 0;
                        foreach (DimensionMemberDescriptor memberDescriptor in dimensionDescriptor.Members)
                        {
                            if (this.CheckMemberMatchingRule(lastMember, memberDescriptor))
                            {
                                // need for proper copying of the elements to the fetched row
                                {
                                    // New child descriptors go straight after the matched parent
                                    // descriptor. The insert index moves forward on each insert,
                                    // so the children keep their source order.
                                    int indexOfTupleMemberToReplace = memberIndex + 1;
                                    bool membersInserted = false;

                                    MemberCollection memberList = null;
                                    try
                                    {
                                        memberList = lastMember.GetFilteredAndSortedChildMemberList(this.GetDataSchema(), axisDescriptor);
                                    }
                                    catch (Exception exc)
                                    {
                                        this.OnErrorDetected(exc);
                                        return;
                                    }

                                    // With no children to show, nothing is recorded as expanded
                                    // and no query runs.
                                    if (memberList == null || memberList.Count == 0)
                                    {
                                        return;
                                    }
                                    
                                    // also store drilled down member tuple here to manage drilled down members on tuple level
                                    string lastMemberUniqueName = tuple.ToUniqueString();

                                    // The clicked tuple's path pieces are used as a prefix length.
                                    // Existing expanded tuples that extend this tuple are split at
                                    // that length.
                                    string[] lastMemberUniqueNameComponents = SplitTuplePath(lastMemberUniqueName);
                                    
                                    List<string> uniqueNameList = new List<string>();

                                    for (int j = 0; j < this.CurrentOlapReport.ExpandedTuples.Count; j++)
                                    {
                                        string comptuple = (string)this.CurrentOlapReport.ExpandedTuples[j];

                                        // A StartsWith match means an expanded tuple lies deeper
                                        // under the clicked tuple. Those paths are kept rather
                                        // than removed.
                                        if (comptuple.StartsWith(lastMemberUniqueName))
                                        {
                                            // more deeper drill down -> should not remove the tuples
                                            List<string> expandedTupleParts = new List<string>();
                                            expandedTupleParts.AddRange(SplitTuplePath(comptuple));

                                            // firstPart takes the pieces before the clicked
                                            // tuple's last member. lastPart takes everything after
                                            // the clicked path length.
                                            List<string> firstPart = expandedTupleParts.GetRange(0, lastMemberUniqueNameComponents.Length - 1);
                                            List<string> lastPart = expandedTupleParts.GetRange(lastMemberUniqueNameComponents.Length, expandedTupleParts.Count - lastMemberUniqueNameComponents.Length);

                                            foreach (Member childMember in memberList)
                                            {
                                                List<string> newTupleParts = new List<string>();
                                                newTupleParts.AddRange(firstPart);
                                                newTupleParts.Add(childMember.UniqueName);
                                                newTupleParts.AddRange(lastPart);

                                                uniqueNameList.Add(Join(newTupleParts, "]["));
                                            }
                                        }
                                    }
                                    // Names already present in ExpandedTuples are taken out of the
                                    // candidate list, so AddRange below adds no duplicates.
                                    foreach (string uniqueName in this.CurrentOlapReport.ExpandedTuples)
                                    {
                                        if (uniqueNameList.Contains(uniqueName))
                                        {
                                            uniqueNameList.Remove(uniqueName);
                                        }
                                    }
                                    this.CurrentOlapReport.ExpandedTuples.AddRange(uniqueNameList);

                                    // store tuple
                                    this.CurrentOlapReport.ExpandedTuples.Add(lastMemberUniqueName);

                                    // foreach member in member list -> if current member not in dimension member descriptor collection 
                                    // -> add to dimension member descriptor collection
                                    {
                                        foreach (Member member in memberList)
                                        {
                                            bool alreadyPresent = false;
                                            foreach (DimensionMemberDescriptor existingDescriptor in dimensionDescriptor.Members)
                                            {
                                                alreadyPresent = this.CheckMemberMatchingRule(member, existingDescriptor);
                                                if (alreadyPresent)
                                                {
                                                    break;
                                                }

                                            }
                                            if (!alreadyPresent)
                                            {
                                                membersInserted = true;
                                                // not present -> add to member descriptor collection
                                                DimensionMemberDescriptor newMemberDescriptor = new DimensionMemberDescriptor(member.Name, member.UniqueName);
                                                dimensionDescriptor.Members.Insert(indexOfTupleMemberToReplace, newMemberDescriptor);
                                                // The DrilledMember property marks descriptors added
                                                // by drill down. DrillUpAllMembersByType uses it to
                                                // find and remove exactly these entries.
                                                newMemberDescriptor.Properties.Add(DrilledMemberPropName, bool.TrueString);

                                                // if inserted new member -> increase counter
                                                indexOfTupleMemberToReplace++;
                                            }
                                        }
                                        if (membersInserted)
                                        {
                                            this.OnDataAxisDimensionsChanged((DataAxisType)i, false); // to update row and columns collections with newly inserted members
                                        }
                                        // The query runs even when no new descriptor was inserted,
                                        // because the expanded tuple list changed above.
                                        this.LoadData();

                                        // The break leaves only the descriptor loop. The outer
                                        // loops keep going, so a match on a later dimension or
                                        // axis can run a second insert and query.
                                        break; //executes the query before returning
                                    }
                                }
                            } // if
                            memberIndex++;
                        }// for
                        
                    } // foreach dimension descriptor
                    i++;
                } // foreach data axis type
            }
        }

        /// <summary>
        /// Whether tuple is drilled down or collapsed.
        /// </summary>
        /// <param name="tuple">Tuple to check</param>
        /// <returns>Flag that indicates that tuple is drilled down (expanded) or not</returns>
        public bool IsMemberDrilledDown(Tuple tuple)
        {
            return (this.CurrentOlapReport.ExpandedTuples.Contains(tuple.ToUniqueString()));
        }

        /// <summary>
        /// Method that checks if there are any tuples in the current report's drilled down tuples collection
        /// </summary>
        /// <returns>flag indicating whether or not tuples are currently drilled down</returns>
        public bool HasDrilledDownMembers()
        {
            return this.CurrentOlapReport.ExpandedTuples.Count > 0;
        }

        private void RemoveReferenceToMemberInExpandedTuples(string memberUniqueName, Tuple sourceTuple)
        {
            if (this.CurrentOlapReport.ExpandedTuples.Count > 0
                && sourceTuple != null && sourceTuple.Members.Count > 0)
            {
                Member sourceMember = sourceTuple.Members[sourceTuple.Members.Count - 1];

                // Only children that are already loaded are walked. Reading ChildMembers on an
                // unloaded member would fetch it from the data source.
                if (sourceMember.HasChildMembers && sourceMember.MembersOnDemandLoaded)
                {
                    MemberCollection memberList = null;
                    try
                    {
                        memberList = sourceMember.ChildMembers;

                    }
                    catch (Exception exc)
                    {
                        this.OnErrorDetected(exc);
                        return;
                    }

                    foreach (Member childMember in memberList)
                    {
                        Tuple childTuple = new Tuple();
                        foreach (Member tupleMember in sourceTuple.Members)
                        {
                            childTuple.Members.Add(tupleMember);
                        }
                        // The child tuple copies every member of the source tuple, then replaces
                        // only the last one with the child. Earlier axis coordinates stay the
                        // same.
                        childTuple.Members[childTuple.Members.Count - 1] = childMember;
                        string childUniqueName = childTuple.ToUniqueString();

                        bool foundAtLeastOneMatch = false;
                        int i = 0;
                        while (i < this.CurrentOlapReport.ExpandedTuples.Count)
                        {
                            string foundExpTuple = (string)this.CurrentOlapReport.ExpandedTuples[i];
                            List<string> foundExpTupleList = new List<string>();
                            // This split keeps empty entries, unlike SplitTuplePath. The bracket
                            // repair that follows does the same work as SplitTuplePath.
                            foundExpTupleList.AddRange(foundExpTuple.Split(new String[]{"]].[", "]["}, StringSplitOptions.None));

                            if (foundExpTupleList.Count > 1)
                            {
                                foundExpTupleList[0] = foundExpTupleList[0] + "]";

                                for (int j = 1; j < foundExpTupleList.Count - 1; j++)
                                {
                                    foundExpTupleList[j] = "[" + foundExpTupleList[j] + "]";
                                }
                                
                                foundExpTupleList[foundExpTupleList.Count - 1] = "[" + foundExpTupleList[foundExpTupleList.Count - 1];
                            }

                            // The whole child tuple string is compared with each path piece. So a
                            // match needs one piece equal to the child's unique string.
                            if (foundExpTupleList.Contains(childUniqueName.Trim()))
                            {
                                int index = foundExpTupleList.IndexOf(childUniqueName.Trim());
                                if (foundExpTupleList.Count > 1)
                                {
                                    // In a multi-part path, the child reference is swapped for the
                                    // collapsed member's unique name. The pieces are then joined
                                    // back with "].[".
                                    foundExpTupleList[index] = memberUniqueName;

                                    string updatedExpTuple = string.Empty;

                                    foreach (string piece in foundExpTupleList)
                                    {
                                        if (updatedExpTuple.Length > 0)
                                        {
                                            updatedExpTuple = updatedExpTuple + "].[" + piece;
                                        }
                                        else
                                        {
                                            updatedExpTuple = piece;
                                        }
                                    }
                                    this.CurrentOlapReport.ExpandedTuples[i] = updatedExpTuple;
                                }
                                else
                                {
                                    // A single-piece path that names the child is dropped
                                    // completely. The index is not advanced, because the list has
                                    // shifted down.
                                    this.CurrentOlapReport.ExpandedTuples.RemoveAt(i);
                                }
                                foundAtLeastOneMatch = true;
                            }
                            else
                            {
                                // The index only advances when nothing was replaced or removed.
                                // This lets the same entry be checked again after an in-place
                                // rewrite.
                                i++;
                            }
                        }
                        // Once no expanded tuples remain, nothing else can be rewritten, so the
                        // recursion stops early.
                        if (this.CurrentOlapReport.ExpandedTuples.Count == 0)
                        {
                            return;
                        }
                        if (foundAtLeastOneMatch)
                        {
                            if (childMember.HasChildMembers && !childMember.MembersOnDemandLoaded)
                            {
                                // load child members
                                try
                                {
                                    // Reading ChildMembers is done only so the children load on
                                    // demand. The recursive call below then sees them as loaded
                                    // and walks one level deeper.
                                    MemberCollection anotherMemberList = childMember.ChildMembers;
                                }
                                catch (Exception exc)
                                {
                                    this.OnErrorDetected(exc);
                                    return;
                                }
                            }
                        }

                        // The recursion goes down through every loaded descendant. Each
                        // descendant's references are rewritten to the original collapsed member
                        // name passed in at the top.
                        this.RemoveReferenceToMemberInExpandedTuples(memberUniqueName, childTuple);
                    }
                }
            }
        }


        /// <summary>
        /// Flips axes in olap report -- before this each axis should be checked if empty and not default initalized
        /// </summary>
        public void PivotData()
        {
            // Rows and columns are swapped as whole descriptors. The slicer and the expanded tuple
            // list stay as they are.
            if (this.CurrentOlapReport.AxisDescriptors[(int) DataAxisType.Categorical].Dimensions.Count > 0
                || this.CurrentOlapReport.AxisDescriptors[(int) DataAxisType.Series].Dimensions.Count > 0)
            { // if at least one axis has more than one elements 
                AxisDescriptor axisPrec = this.CurrentOlapReport.AxisDescriptors[(int) DataAxisType.Categorical];
                this.CurrentOlapReport.AxisDescriptors[(int) DataAxisType.Categorical] = this.CurrentOlapReport.AxisDescriptors[(int) DataAxisType.Series];
                this.CurrentOlapReport.AxisDescriptors[(int) DataAxisType.Series] = axisPrec;

                this.OnDataAxisDimensionsChanged(DataAxisType.Categorical);
                this.OnDataAxisDimensionsChanged(DataAxisType.Series);
                this.LoadData();
            }
		}


		/// <summary>
		/// Returns true if all cell set axis descriptors are empty
		/// </summary>
		private bool CellSetAxesAreEmpty()
		{
			foreach(AxisDescriptor desc in this.CurrentOlapReport.AxisDescriptors)
			{
				if (desc.Dimensions.Count > 0) 
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Set query row and column axis to contain measures dimension and the
		/// default dimension used by the cube.
		/// </summary>
        /// <param name="executeQuery">Flag that indicates if to fire axis changed events after populating axes.</param>
        /// <returns>Flags that indicates if axis was populated with default values or not.</returns>
        private bool PopulateFirstQueryFields(bool executeQuery)
		{
			// load data schema
			if (this.m_autoGenerateFirstQuery && this.CellSetAxesAreEmpty())
			{
				CubeDataSchema cube = this.GetDataSchema();
				if (cube != null)
				{
					// create measures descriptor on columns
                    foreach (Measure measure in cube.Measures)
                    {
                        // Only the first visible measure goes on columns.
                        if (measure.Visible)
                        {
                            DimensionDescriptor measuresDescriptor = new DimensionDescriptor(DataAttribute.MeasuresDimension);
                            measuresDescriptor.Members.Add(measure.Name, measure.UniqueName);
                            this.CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Series].Dimensions.Add(measuresDescriptor);
                            break;
                        }
                    }
					
					// create second dimension descriptor using default cube level
					Dimension defDim = null;
                    
                    if(cube.Dimensions.Count > 0)
                    {
                        foreach (Dimension dim in cube.Dimensions)
                        {
                            if (dim.Visible)
                            {
                                // take first visible non measures dimension
                                if (dim.DimensionType != DimensionType.Measures && defDim == null)
                                {
                                    defDim = dim;
                                }

                                if (dim.DimensionType == DimensionType.Other)
                                {
                                    defDim = dim;
                                    break;
                                }
                            }
                        }
                    }
					
					if (defDim != null)
					{
						string levelUniqueName = string.Empty;
						Level defLevel = defDim.GetDefaultLevel();
						if (defLevel != null) {
							levelUniqueName = defLevel.UniqueName;
						}
						DimensionDescriptor defdimdesc = new DimensionDescriptor(defDim.Name, levelUniqueName);
						this.SetAxisDimensionDescriptorDataMembers(defdimdesc, DataAxisType.Categorical, false);
					
						// insert new descriptor into axis
						this.CurrentOlapReport.AxisDescriptors[(int) DataAxisType.Categorical].Dimensions.Add(defdimdesc);
					}

					// update and run the query
					if (executeQuery)
					{
						this.OnDataAxisDimensionsChanged(DataAxisType.Categorical);
						this.OnDataAxisDimensionsChanged(DataAxisType.Series);
					}

					// The query runs whether or not events were raised. The method returns true
					// whenever a schema was available.
					this.LoadData();

					return true;
				}
			}
            return false;
		}

        #region dimensions methods
        /// <summary>
        /// Removes axis dimension descriptor from axes using dimension descriptor argument values.
        /// </summary>
        /// <param name="dimensionDescriptor">Dimension descriptor to be remove</param>
        public void RemoveAxisDimensionDescriptor(DimensionDescriptor dimensionDescriptor)
        {
            //If only one hierarchy from a cube dimension is allowed on a query axis, the
            //hierarchy we need to remove is stored off in here to compare
            Hierarchy hierarchyToRemove = null;

            int i = 0;
            foreach (AxisDescriptor axisDescriptor in this.CurrentOlapReport.AxisDescriptors)
            {
                for (int j = 0; j < axisDescriptor.Dimensions.Count; j++)
                {
                    DimensionDescriptor descriptor = axisDescriptor.Dimensions[j];

                    // Only the first match on each axis is removed. The break leaves the inner
                    // loop, and the remaining axes are still searched.
                    if (descriptor.DimensionName == dimensionDescriptor.DimensionName ||
                        (descriptor.IsNamedSetUsed && descriptor.NamedSetName == dimensionDescriptor.NamedSetName))  
                    {
                        if (this.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
                        {
                            if (hierarchyToRemove == null)
                            {
                                hierarchyToRemove = this.GetDimensionDescriptorHierarchy(dimensionDescriptor);
                            }

                            Hierarchy descriptorHierarchy = this.GetDimensionDescriptorHierarchy(descriptor);

                            if (hierarchyToRemove != null && descriptorHierarchy != null &&
                                hierarchyToRemove.UniqueName != descriptorHierarchy.UniqueName)
                            {
                                continue;
                            }
                        }

                        axisDescriptor.Dimensions.RemoveAt(j);
                        this.OnDataAxisDimensionsChanged((DataAxisType) i); // need to fire event for current tuples to be removed
                        this.LoadData();

                        break;
                    }
                } // foreach dimesnion descriptor
                i++;
            }
        }

        /// <summary>
        /// Sets axis dimension descriptor -> 
        /// if dimension with same name already present on specific axis -> replaces it
        /// if it is not present -> though it is "novel" in this context -> adds it.
        /// </summary>
        /// <param name="axisType">Axis type: categorical, series or slicer.</param>
        /// <param name="dimensionDescriptor">Dimension descriptor to add.</param>
        public void SetAxisDimensionDescriptor(DataAxisType axisType, DimensionDescriptor dimensionDescriptor)
        {
            //If only one hierarchy from a cube dimension is allowed on a query axis, the
            //hierarchy we need to remove is stored off in here to compare
            Hierarchy hierarchyToRemove = null;

            AxisDescriptor axis = this.GetAxisDescriptor(axisType);

            // update axis -> remove old dimension descriptor, add new with given properties
            int updateIndex = -1;

            for (int j = 0; j < axis.Dimensions.Count; j++)
            {
                DimensionDescriptor descriptor = axis.Dimensions[j];
                
                // An empty dimension name never matches, so a named-set descriptor is only matched
                // by set name.
                if ( (descriptor.DimensionName.Length > 0 && descriptor.DimensionName == dimensionDescriptor.DimensionName) ||
                     (descriptor.IsNamedSetUsed && descriptor.NamedSetName == dimensionDescriptor.NamedSetName))
                {
                    if (this.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
                    {
                        if (hierarchyToRemove == null)
                        {
                            hierarchyToRemove = this.GetDimensionDescriptorHierarchy(dimensionDescriptor);
                        }

                        Hierarchy descriptorHierarchy = this.GetDimensionDescriptorHierarchy(descriptor);

                        if (hierarchyToRemove != null && descriptorHierarchy != null &&
                            hierarchyToRemove.UniqueName != descriptorHierarchy.UniqueName)
                        {
                            continue;
                        }
                    }

                    updateIndex = j;
                    break;
                }
            }

            if (updateIndex < 0)
            {
                // A descriptor not found on the axis is added instead. That path also clears
                // clashing descriptors from the other axes.
                this.AddAxisDimensionDescriptor(axisType, dimensionDescriptor); // therefore reload data executed in this method
                return;
            }

            this.SetAxisDimensionDescriptorDataMembers(dimensionDescriptor, axisType, false);
            axis.Dimensions[updateIndex] = dimensionDescriptor;
            
            this.OnDataAxisDimensionsChanged(axisType); // need to fire event for current tuples to be removed
            this.LoadData();
        }

        /// <summary>
        /// Add axis dimension descriptor to specific axis.
        /// </summary>
        /// <param name="axisType">Axis type: categorical, series or slicer.</param>
        /// <param name="dimensionDescriptor">Dimension descriptor to add.</param>
        /// <seealso cref='TeldaTix.OlapManager#AddAxisDimensionDescriptor(Dundas.Olap.Data.DataAxisType,Dundas.Olap.Data.DimensionDescriptor,int)'/>
        public void AddAxisDimensionDescriptor(DataAxisType axisType, DimensionDescriptor dimensionDescriptor)
        {
            this.AddAxisDimensionDescriptor(axisType, dimensionDescriptor, -1);
        }

        /// <summary>
        /// Add axis dimension descriptor to specific axis.
        /// </summary>
        /// <param name="axisType">Axis type: categorical, series or slicer.</param>
        /// <param name="dimensionDescriptor">Dimension descriptor to add.</param>
        /// <param name="index">Index on which to insert dimension</param>
        /// <seealso cref='TeldaTix.OlapManager#AddAxisDimensionDescriptor(Dundas.Olap.Data.DataAxisType,Dundas.Olap.Data.DimensionDescriptor)'/>
        public void AddAxisDimensionDescriptor(DataAxisType axisType, DimensionDescriptor dimensionDescriptor, int index)
        {
            // add to definite axis
            AxisDescriptor axis = this.GetAxisDescriptor(axisType);

            //If only one hierarchy from a cube dimension is allowed on a query axis, the
            //hierarchy we need to remove is stored off in here to compare
            Hierarchy hierarchyToRemove = null;
            DimensionDescriptor dimensionToReplace = null;
            // remove dims with same name on ALl axes
            // that have same name and not selected member 
            int i = 0;
            foreach (AxisDescriptor axisDescriptor in this.CurrentOlapReport.AxisDescriptors)
            {
                for (int j = 0; j < axisDescriptor.Dimensions.Count; j++)
                {
                    bool isDimensionRemoved = false;
                    DimensionDescriptor descriptor = axisDescriptor.Dimensions[j];

                    // Measures and Kpis can't both stay on the axes when one of them is added. The
                    // other is always removed, whatever the hierarchy rules say.
                    if ((descriptor.DimensionName == DataAttribute.MeasuresDimension && dimensionDescriptor.DimensionName == OlapManager.KpisName)
                        || (dimensionDescriptor.DimensionName == DataAttribute.MeasuresDimension && descriptor.DimensionName == OlapManager.KpisName))
                    {
                        isDimensionRemoved = true;
                    }
                    else if (descriptor.DimensionName.Length > 0 
                        && descriptor.DimensionName == dimensionDescriptor.DimensionName ||
                        (descriptor.IsNamedSetUsed && descriptor.NamedSetName == dimensionDescriptor.NamedSetName))
                    {
                        if (this.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis)
                        {
                            if (hierarchyToRemove == null)
                            {
                                hierarchyToRemove = this.GetDimensionDescriptorHierarchy(dimensionDescriptor);
                            }

                            Hierarchy descriptorHierarchy = this.GetDimensionDescriptorHierarchy(descriptor);

                            if (hierarchyToRemove != null
                                && descriptorHierarchy != null
                                && hierarchyToRemove.UniqueName != descriptorHierarchy.UniqueName)
                            {
                                continue;
                            }
                        }

                        // Only a match on the target axis is kept for JoinDimensionDescriptors.
                        // Matches on other axes are simply dropped.
                        if (axisDescriptor == axis)
                        {
                            dimensionToReplace = descriptor;
                        }
                        if (descriptor == dimensionDescriptor)
                        {
                            // Re-adding the same descriptor object earlier on its own axis moves
                            // the target index back by one, to account for its own removal.
                            if (i == (int)axisType && index > 0 && j < index)
                            {
                                index--;
                            }
                            // Dropping a descriptor back at the position it already holds does
                            // nothing. It returns before anything is removed or reloaded.
                            if (i == (int)axisType && index == j)
                            {
                                return;
                            }
                        }
                        isDimensionRemoved = true;
                    }

                    // Two named sets clash when their comma-separated dimension lists share any
                    // trimmed name.
                    if (dimensionDescriptor.IsNamedSetUsed && descriptor.IsNamedSetUsed)
                    {
                        NamedSet first = null;
                        NamedSet second = null;
                        CubeDataSchema schema = this.GetDataSchema();

                        foreach (NamedSet set in schema.NamedSets)
                        {
                            if (set.Name == dimensionDescriptor.NamedSetName)
                            {
                                first = set;
                            }
                            if (set.Name == descriptor.NamedSetName)
                            {
                                second = set;
                            }
                        }

                        // Named sets must already be in the cached schema. A descriptor naming an
                        // unknown set throws instead of being kept.
                        if (first == null)
                        {
                            throw new InvalidOperationException("No named set found. Dimension descriptor is using invalid named set name: "
                                + dimensionDescriptor.NamedSetName
                                +". All named sets should be prefetched in GetDataSchema.");
                        }
                        if (second == null)
                        {
                            throw new InvalidOperationException("No named set found. Dimension descriptor is using invalid named set name: "
                                + descriptor.NamedSetName
                                + ". All named sets should be prefetched in GetDataSchema.");
                        }

                        if (first.Dimensions.Length > 0 && second.Dimensions.Length > 0)
                        {
                            string[]firstSetDimensions = first.Dimensions.Split(new char[]{ ','});
                            string[]secondSetDimensions = second.Dimensions.Split(new char[]{ ','});

                            foreach (string firstName in firstSetDimensions)
                            {
                                foreach (string secondName in secondSetDimensions)
                                {
                                    if (firstName.Trim() == secondName.Trim())
                                    {
                                        isDimensionRemoved = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else if(dimensionDescriptor.IsNamedSetUsed || descriptor.IsNamedSetUsed)
                    {
                        string namedSetName = dimensionDescriptor.IsNamedSetUsed 
                            ? dimensionDescriptor.NamedSetName : descriptor.NamedSetName;

                        string dimensionName = !dimensionDescriptor.IsNamedSetUsed 
                            ? dimensionDescriptor.DimensionName : descriptor.DimensionName;

                        NamedSet relevantNamedSet = null;
                        CubeDataSchema schema = this.GetDataSchema();

                        foreach (NamedSet set in schema.NamedSets)
                        {
                            if (set.Name == namedSetName)
                            {
                                relevantNamedSet = set;
                                break;
                            }
                        }

                        if (relevantNamedSet == null)
                        {
                            throw new InvalidOperationException("No named set found. Dimension descriptor is using invalid named set name: "
                                + namedSetName
                                + ". All named sets should be prefetched in GetDataSchema.");
                        }

                        if (relevantNamedSet.Dimensions.Length > 0)
                        {
                            string[] dimensions = relevantNamedSet.Dimensions.Split(new char[] { ',' });

                            foreach (string uniqueName in dimensions)
                            {
                                Hierarchy setHierarchy = schema.FindHierarchyByUniqueName(uniqueName.Trim());

                                if (setHierarchy != null
                                    && setHierarchy.ParentDimension != null
                                    && setHierarchy.ParentDimension.Name == dimensionName)
                                {
                                    isDimensionRemoved = true;
                                }
                            }
                        }
                    }

                    if (isDimensionRemoved)
                    {
                        axisDescriptor.Dimensions.RemoveAt(j);

                        // j steps back so the loop checks the descriptor that moved into the
                        // removed slot.
                        j--; // decrement j to compensate "removed" dimensio descriptor

                        // A removal on the target axis is not reported here, because the single
                        // event after the insert covers that axis.
                        if (axisDescriptor != axis)
                        {
                            this.OnDataAxisDimensionsChanged((DataAxisType) i); // for dim descriptors found in matching axes -> remove dim descriptor
                        }
                    }

                } // foreach dimesnion descriptor

                i++;
            }

            // add dimension descriptor to specified axis -> if is found in axis -> replace it
            if (dimensionDescriptor.DimensionName == DataAttribute.MeasuresDimension || dimensionDescriptor.DimensionName == OlapManager.KpisName)
            {
                // Measures or Kpis added to an axis that already had them keep the old members.
                // The new members come first and old ones are appended only if not duplicated.
                dimensionDescriptor = this.JoinDimensionDescriptors(dimensionDescriptor, dimensionToReplace);
            }

            this.SetAxisDimensionDescriptorDataMembers(dimensionDescriptor, axisType, false);
            // An index that is negative or past the end means append. -1 comes from the
            // two-argument overload.
            if (index >= 0 && index < axis.Dimensions.Count)
            {
                axis.Dimensions.Insert(index, dimensionDescriptor);
            }
            else
            {
                axis.Dimensions.Add(dimensionDescriptor);
            }
            this.OnDataAxisDimensionsChanged(axisType);
            this.LoadData();
        }

        private int RemoveMatchingDescriptors(MemberCollection source, DimensionDescriptor target)
        {
            // int.MaxValue means no match has been found yet. It becomes 0 on return, so merging
            // then inserts at the start.
            int insertIndex = int.MaxValue;

            if (target.Members.Count > 0)
            {
                foreach (Member member in source)
                {
                    for (int j = 0; j < target.Members.Count; j++)
                    {
                        DimensionMemberDescriptor memberDescriptor = target.Members[j];
                        if (this.CheckMemberMatchingRule(member, memberDescriptor))
                        {
                            insertIndex = Math.Min(insertIndex, j);
                            // Matching descriptors are removed while the scan runs. The smallest
                            // index seen is where the merged block will be inserted again.
                            target.Members.RemoveAt(j);
                            j--;
                        }
                    }
                    if (member.HasChildMembers && member.MembersOnDemandLoaded)
                    {
                        // Loaded grandchildren are removed recursively too, so a collapse clears
                        // every visible level below the member.
                        int childIndex = this.RemoveMatchingDescriptors(member.ChildMembers, target);
                        insertIndex = Math.Min(insertIndex, childIndex);
                    }
                }
            }

            if (insertIndex == int.MaxValue)
            {
                return 0;
            }

            return insertIndex;
        }

        private DimensionDescriptor JoinDimensionDescriptors(DimensionDescriptor dimensionDescriptor, DimensionDescriptor dimensionToReplace)
        {
            if (dimensionToReplace != null
                && dimensionDescriptor.DimensionName == dimensionToReplace.DimensionName
                && dimensionToReplace.Members.Count > 0)
            {
                foreach (DimensionMemberDescriptor memberDescriptor in dimensionToReplace.Members)
                {
                    bool isNewMember = true;
                    foreach (DimensionMemberDescriptor descriptor in dimensionDescriptor.Members)
                    {
                        // Duplicates are found by unique name, or by plain name when both are
                        // non-empty. Plain-name matching is skipped for Kpis.
                        if (descriptor.MemberUniqueName == memberDescriptor.MemberUniqueName
                            && descriptor.MemberUniqueName.Length > 0)
                        {
                            isNewMember = false;
                            break;
                        }
                        if (descriptor.MemberName == memberDescriptor.MemberName
                            && descriptor.MemberName.Length > 0
                            && dimensionDescriptor.DimensionName != OlapManager.KpisName)
                        {
                            isNewMember = false;
                            break;
                        }
                    }

                    if (isNewMember)
                    {
                        dimensionDescriptor.Members.Add(memberDescriptor);
                    }
                }
            }
            return dimensionDescriptor;
        }

        public AxisDescriptor GetAxisDescriptor(DataAxisType axisType)
        {
            int index = (int) axisType;
            // An axis type past the array returns null. GetSortingText and similar callers use the
            // result without checking it.
            if (index < this.CurrentOlapReport.AxisDescriptors.Length)
            {
                return this.CurrentOlapReport.AxisDescriptors[index];
            }
            
            return null;
        }

        private void SetAxisDimensionDescriptorDataMembers(DimensionDescriptor dimDesc, DataAxisType axisType, 
            bool forceLoadingMembers)
        {
            // if no members present in dim desc -> add at least default members on axis
            // -> otherwise if hierarchy broken - all dimesnion members are displayed on each location
            if (dimDesc.Members.Count == 0 
                || (dimDesc.DimensionName != DataAttribute.MeasuresDimension 
                    && dimDesc.DimensionName != OlapManager.KpisName
                    && dimDesc.IsNamedSetUsed == false 
                    && dimDesc.LevelName.Length == 0))
            {
                CubeDataSchema cubeDataSchema = this.GetDataSchema();
                if (cubeDataSchema != null)
                {
                    Dimension cubeDimension = null;
                    foreach (Dimension dimension in cubeDataSchema.Dimensions)
                    {
                        if (dimension.Name == dimDesc.DimensionName
                            || dimension.UniqueName == dimDesc.DimensionName)
                        {
                            cubeDimension = dimension;
                            break;
                        }
                    }
                    if (cubeDimension != null)
                    {
                        Level flatLevel = null;
                        if (dimDesc.LevelName.Length > 0)
                        {
                            // either find level by unique name or
                            // level in any hierarchy by name
                            foreach (Hierarchy hierarchy in cubeDimension.Hierarchies)
                            {
                                foreach (Level levelSchema in hierarchy.Levels)
                                {
                                    // A level matches by unique name first, then by plain name
                                    // within each hierarchy. Later hierarchies can overwrite an
                                    // earlier match, because the outer loop does not break.
                                    if (levelSchema.UniqueName.Length > 0
                                            && levelSchema.UniqueName == dimDesc.LevelName)
                                    {
                                        flatLevel = levelSchema;
                                        break;
                                    }
                                }
                                if (flatLevel == null)
                                {
                                    foreach (Level levelSchema in hierarchy.Levels)
                                    {
                                        if (levelSchema.Name == dimDesc.LevelName)
                                        {
                                            flatLevel = levelSchema;
                                            break;
                                        }
                                    }
                                }
                            }
                        }

                        // named level not found -> use default level
                        if (flatLevel == null)
                        {
                            flatLevel = cubeDimension.GetDefaultLevel();
                            // The default level's name is written back only when the descriptor
                            // had no level. A named level that can't be found keeps its text.
                            if (flatLevel != null && dimDesc.LevelName.Length == 0)
                            {
                                dimDesc.LevelName = flatLevel.UniqueName;
                            }
                        }

                        // Members are loaded only when forced, for Measures, or when a sort order
                        // is set. Otherwise the descriptor stays empty and the provider picks
                        // members.
                        if (forceLoadingMembers || dimDesc.DimensionName == DataAttribute.MeasuresDimension || dimDesc.MemberSortOrder != MemberSortOrder.None)
                        {
                            if (flatLevel != null && dimDesc.Members.Count == 0)
                            {
                                this.StartingAccessStateOperation();
                                // load members with proper caption
                                MemberCollection memList = null;
                                try
                                {
                                    memList = flatLevel.GetFilteredAndSortedMemberList(cubeDataSchema, this.GetAxisDescriptor(axisType));
                                }
                                catch (Exception exc)
                                {
                                    // The cursor is restored before the error is raised, because
                                    // OnErrorDetected can rethrow.
                                    this.ReleaseAccessStateOperation();
                                    this.OnErrorDetected(exc);
                                    return;
                                }

                                foreach (Member mem in memList)
                                {
                                    dimDesc.Members.Add(mem.Name, mem.UniqueName);
                                }
                                this.ReleaseAccessStateOperation();
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the data title by using standard tokens for the present OlapReport.
        /// </summary>
        /// <returns>
        /// <para>Returns formatted string that represents data title.
        /// </para>
        /// </returns>
        /// <remarks>
        /// <para>Use this method to get the data title using the set of tokens defined by the DataTitleFormat property
        /// of the OlapReport.</para>
        /// <para>A number of tags are available for constructing the data title. They can be used inside the String as commands within <c>{}</c>
        /// characters. The following example shows an OLAP report title containing a number of tags:
        /// </para>
        /// <para>
        /// {GetDataTitle} {GetSortingAndFilteringText}
        /// </para>
        /// <para>
        /// Here is the list of the tags. Copy any of the following lines into the DataTitleFormat property and use it to generate the OLAP report grid and chart
        /// title:
        /// </para>
        /// <para>
        /// <paramref name="{GetMeasures}">Displays measures axis element names only.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetDataAxisText}">Displays all axes element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetDataAxisTextOnSeries}">Displays series axis element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetDataAxisTextOnCategorical}">Displays categorical axis element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetDataAxisTextOnSlicer}">Displays slicer axis element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetNonMeasures}">Displays categorical and slicer axes element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetNonMeasuresOnCategorical}">Displays categorical axes element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetNonMeasuresOnSeries}">Displays series axes element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetNonMeasuresOnSlicer}">Displays slicer axes element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetSortingText}">Displays sorting information for olap report.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetSortingAndFilteringText}">Displays sorting and filtering strings.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetFilteringText}">Displays filtering text for olap report.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetFilteringTopBottomText}">Displays text for filtering first and last member counts.</paramref>
        /// </para>
        /// <para>The tags can be given between any text. For example, to generate an Axis Descriptor
        /// title like <c>Drill by OlapManager.GetDataTitleFormat: 4 members</c>, where
        /// <c>4</c> is actually the number of selected members, you can use the following value for the
        /// DataTitleFormat property:
        /// Drill by {GetNonMeasures}: {NumSelected} members.
        /// </para>
        /// </remarks>
        /// <seealso cref='TeldaTix.OlapManager.GetSortingAndFilteringText'/>
        /// <seealso cref='TeldaTix.OlapManager.GetSortingText'/>
        /// <seealso cref='TeldaTix.OlapManager.GetFilteringText'/>
        public string GetDataTitle()
        {
            return this.GetDataTitle(this.CurrentOlapReport.DataTitleFormat);
        }

        /// <summary>
        /// Gets the data title by using standard tokens for the specified format.
        /// </summary>
        /// <param name="format">The string with tokens for the data title.</param>
        /// <returns>
        /// <para>Returns formatted string that represents data title.
        /// </para>
        /// </returns>
        /// <remarks>
        /// <para>Use this method to get the data title with the string other than the stored one. </para>
        /// <para>A number of tags are available for constructing the data title. They can be used inside the String as commands within <c>{}</c>
        /// characters. The following example shows an OLAP report title containing a number of tags:
        /// </para>
        /// <para>
        /// {GetDataTitle} {GetSortingAndFilteringText}
        /// </para>
        /// <para>
        /// Here is the list of the tags. Copy any of the following lines into the DataTitleFormat property and use it to generate the OLAP report grid and chart
        /// title:
        /// </para>
        /// <para>
        /// <paramref name="{GetMeasures}">Displays measures axis element names only.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetDataAxisText}">Displays all axes element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetDataAxisTextOnSeries}">Displays series axis element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetDataAxisTextOnCategorical}">Displays categorical axis element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetDataAxisTextOnSlicer}">Displays slicer axis element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetNonMeasures}">Displays categorical and slicer axes element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetNonMeasuresOnCategorical}">Displays categorical axes element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetNonMeasuresOnSeries}">Displays series axes element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetNonMeasuresOnSlicer}">Displays slicer axes element names.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetSortingText}">Displays sorting information for olap report.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetSortingAndFilteringText}">Displays sorting and filtering strings.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetFilteringText}">Displays filtering text for olap report.</paramref>
        /// </para>
        /// <para>
        /// <paramref name="{GetFilteringTopBottomText}">Displays text for filtering first and last member counts.</paramref>
        /// </para>
        /// <para>The tags can be given between any text. For example, to generate an Axis Descriptor
        /// title like <c>Drill by OlapManager.GetDataTitleFormat: 4 members</c>, where
        /// <c>4</c> is actually the number of selected members, you can use the following value for the
        /// parameter:
        /// Drill by {GetNonMeasures}: {NumSelected} members.
        /// </para>
        /// </remarks>
        /// <seealso cref='TeldaTix.OlapManager.GetSortingAndFilteringText'/>
        /// <seealso cref='TeldaTix.OlapManager.GetSortingText'/>
        /// <seealso cref='TeldaTix.OlapManager.GetFilteringText'/>
        /// <seealso cref='TeldaTix.OlapManager#GetDataTitle'/>
        public virtual string GetDataTitle(string format)
		{
			// At design time there is no data, so the format is returned with its tokens
			// unreplaced.
			if (this.DesignMode) 
			{
				return format;
			}

			string title = format;
			// {GetMeasures} 		<- measures captions
			if (title.IndexOf("{GetMeasures}") >= 0) 
			{
				title = title.Replace("{GetMeasures}", this.GetMeasuresText());
			}

			// {GetDataAxisText} 	<- data axes dimensions caption
			if (title.IndexOf("{GetDataAxisText}") >= 0) 
			{
				title = title.Replace("{GetDataAxisText}", this.GetDataAxesText());
			}

			// {GetDataAxisTextOnSeries}
			if (title.IndexOf("{GetDataAxisTextOnSeries}") >= 0) 
			{
				title = title.Replace("{GetDataAxisTextOnSeries}", this.GetDataAxisText(DataAxisType.Series));
			}

			// {GetDataAxisTextOnCategorical}
			if (title.IndexOf("{GetDataAxisTextOnCategorical}") >= 0) 
			{
				title = title.Replace("{GetDataAxisTextOnCategorical}", this.GetDataAxisText(DataAxisType.Categorical));
			}

			// {GetDataAxisTextOnSlicer}
			if (title.IndexOf("{GetDataAxisTextOnSlicer}") >= 0) 
			{
				title = title.Replace("{GetDataAxisTextOnSlicer}", this.GetDataAxisText(DataAxisType.Slicer));
			}

			// {GetNonMeasures} 	<- non measures dimensions caption
			if (title.IndexOf("{GetNonMeasures}") >= 0) 
			{
				title = title.Replace("{GetNonMeasures}", this.GetNonMeasuresText());
			}

			// {GetNonMeasuresOnCategorical} 	<- non measures dimensions caption
			if (title.IndexOf("{GetNonMeasuresOnCategorical}") >= 0) 
			{
				title = title.Replace("{GetNonMeasuresOnCategorical}", this.GetNonMeasuresText(DataAxisType.Categorical));
			}

			// {GetNonMeasuresOnSeries} 	<- non measures dimensions caption
			if (title.IndexOf("{GetNonMeasuresOnSeries}") >= 0) 
			{
				title = title.Replace("{GetNonMeasuresOnSeries}", this.GetNonMeasuresText(DataAxisType.Series));
			}

			// {GetNonMeasuresOnSlicer} 	<- non measures dimensions caption
			if (title.IndexOf("{GetNonMeasuresOnSlicer}") >= 0) 
			{
				title = title.Replace("{GetNonMeasuresOnSlicer}", this.GetNonMeasuresText(DataAxisType.Slicer));
			}

			// {GetSortingAndFilteringText}		<- sorting and filtering command caption
			if (title.IndexOf("{GetSortingAndFilteringText}") >= 0) 
			{
				title = title.Replace("{GetSortingAndFilteringText}", this.GetSortingAndFilteringText());
			}
			
			// {GetSortingText}					<- sorting command caption
			if (title.IndexOf("{GetSortingText}") >= 0) 
			{
				title = title.Replace("{GetSortingText}", this.GetSortingText());
			}

			// {GetFilteringText}				<- filtering command caption
			if (title.IndexOf("{GetFilteringText}") >= 0) 
			{
				title = title.Replace("{GetFilteringText}", this.GetFilteringText());
			}

			// {GetFilteringTopBottomText}		<- filtering top bottom command caption
			if (title.IndexOf("{GetFilteringTopBottomText}") >= 0) 
			{
				title = title.Replace("{GetFilteringTopBottomText}", this.GetFilteringTopBottomText());
			}

			return title;
		}

        /// <summary>
        /// Gets the combination of the sorting and filtering titles for both axes.
        /// </summary>
        /// <returns>
        /// <para>String that contains combined sorting and filetring data for all axes.</para>
        /// </returns>
        /// <remarks>
        /// <para>This method is used to display properly the sorting and filtering titles in the
        /// data title on the OLAP Report constrols.</para>
        /// </remarks>
		public string GetSortingAndFilteringText()
		{
			// Parts are joined with single spaces in the order top/bottom, then filtering, then
			// sorting. Empty parts are left out.
			string returnText = string.Empty;
			
			string filteringTopBottomtext = this.GetFilteringTopBottomText();
			if (filteringTopBottomtext.Length > 0) 
			{
				if (returnText.Length > 0) 
				{
					returnText += " ";
				}
				returnText += filteringTopBottomtext;
			}

			string filteringText =	this.GetFilteringText();
			if (filteringText.Length > 0) 
			{
				if (returnText.Length > 0) 
				{
					returnText += " ";
				}
				returnText += filteringText;
			}

			string sortingText =		this.GetSortingText();
			if (sortingText.Length > 0) 
			{
				if (returnText.Length > 0) 
				{
					returnText += " ";
				}
				returnText += sortingText;
			}

			return returnText;
		}

        /// <summary>
        /// Gets the sorting title for both axes.
        /// </summary>
        /// <returns>
        /// <para>String that contains sorting data for all axes.</para>
        /// </returns>
        /// <remarks>
        /// <para>This method is used to display the sorting title in the
        /// data title on the OLAP Report constrols.</para>
        /// </remarks>
        /// <seealso cref='TeldaTix.OlapManager#GetSortingText(Dundas.Olap.Data.DataAxisType)'/>
        public string GetSortingText()
        {
            string returnText = this.GetSortingText(DataAxisType.Categorical);
            string seriesText = this.GetSortingText(DataAxisType.Series);

            if (seriesText.Length > 0)
            {
                if (returnText.Length > 0)
                {
                    returnText += " ";
                }
                returnText += seriesText;
            }

            return returnText;
        }

        /// <summary>
        /// Gets the localization items used for sorting and axis texts.
        /// </summary>
        internal ArrayList Items
        {
            get
            {
                return this.m_localizationItems;
            }
        }

        /// <summary>
        /// Gets the sorting title for the olap report sorting information.
        /// </summary>
        /// <param name="axisType">The data axis type.</param>
        /// <returns>
        /// <para>String that contains sorting data for the specified axes.</para>
        /// </returns>
        /// <remarks>
        /// <para>This method is used to display the sorting title in the
        /// data title on the OLAP Report constrols.</para>
        /// </remarks>
        public string GetSortingText(DataAxisType axisType)
		{
			string returnText = string.Empty;
			
			AxisDescriptor axis = this.GetAxisDescriptor(axisType);
			// Sorting text is produced only when both an order and a measure are set. Otherwise it
			// is empty.
			if (axis.SortingAndFiltering.SortOrder != MemberSortOrder.None && axis.SortingAndFiltering.SortMeasure.Length > 0) {

                LocalizationInfo orderItem = this.GetLocalizedItem(axis.SortingAndFiltering.SortOrder.ToString());
                LocalizationInfo axisItem = this.GetLocalizedItem(axisType.ToString());

                returnText = this.LocalizableStrings.SortingText;

				if (returnText.IndexOf("{OrderText}") > -1) 
				{
                    returnText = returnText.Replace("{OrderText}", orderItem.Text);
				}

				if (returnText.IndexOf("{SortMeasure}") > -1) 
				{
					returnText = returnText.Replace("{SortMeasure}", axis.SortingAndFiltering.SortMeasure);
				}

				if (returnText.IndexOf("{DataText}") > -1) 
				{
					returnText = returnText.Replace("{DataText}", axisItem.Text);
				}
			}

			return returnText;
		}

        private LocalizationInfo GetLocalizedItem(string toFind)
        {
            // BinarySearch needs the list sorted with the same comparer, which is done once in the
            // constructor. It compares on Value, case-insensitively.
            int index = this.m_localizationItems.BinarySearch(new LocalizationInfo(toFind, toFind), new LocalizationInfoComparer());

            if (index > -1)
            {
                return (LocalizationInfo)this.m_localizationItems[index];
            }
            // A missing key falls back to the key text itself. For example, "Slicer" shows as
            // "Slicer" when no entry is registered for it.
            return new LocalizationInfo(toFind, toFind);
        }

        /// <summary>
        /// Gets the filter title for the both axes.
        /// </summary>
        /// <returns>
        /// <para>Title that shows filtering information on both axes.</para>
        /// </returns>
        /// <remarks>
        /// <para>This method is used to display filtering information on the OLAP report controls.</para>
        /// </remarks>
        public string GetFilteringText()
        {
            string returnText = this.GetFilteringText(DataAxisType.Categorical);
            string seriesText = this.GetFilteringText(DataAxisType.Series);

            if (seriesText.Length > 0)
            {
                if (returnText.Length > 0)
                {
                    returnText += " ";
                }
                returnText += seriesText;
            }

            return returnText;
        }

        /// <summary>
        /// Gets the filter title for an axis by axis type.
        /// </summary>
        /// <param name="axisType">The axis type for which to get the title.</param>
        /// <returns>
        /// <para>Title that shows filtering information for the specified axis.</para>
        /// </returns>
        /// <remarks>
        /// <para>This method is used to display filtering information on the OLAP report controls.</para>
        /// </remarks>
        public string GetFilteringText(DataAxisType axisType)
		{
			string returnText = string.Empty;
			
			AxisDescriptor axis = this.GetAxisDescriptor(axisType);
			if (axis.SortingAndFiltering.FilterCondition != FilterCondition.None && axis.SortingAndFiltering.FilterMeasure.Length > 0) 
			{
				if (returnText.Length > 0) 
				{
					returnText += " ";
				}

				// This assignment overwrites the empty-string check just above. The text always
				// starts from the localized template.
				returnText = this.m_localizableStrings.FilteringText;

				if (returnText.IndexOf("{FilterMeasure}") > -1) 
				{
					returnText = returnText.Replace("{FilterMeasure}", axis.SortingAndFiltering.FilterMeasure);
				}

				string condText;
				if (axis.SortingAndFiltering.FilterCondition != FilterCondition.Between 
					&& axis.SortingAndFiltering.FilterCondition != FilterCondition.NotBetween) 
				{
					returnText += " "+this.GetFilterConditionText(axis.SortingAndFiltering.FilterCondition);
					// The value is followed by "%%" when the condition is not a between range.
					returnText += " "+axis.SortingAndFiltering.FilterValue.ToString()+"%%";
				}
				else 
				{
					if (axis.SortingAndFiltering.FilterCondition == FilterCondition.Between)
					{
						condText = this.m_localizableStrings.Between;
					}
					else
					{
						condText = this.m_localizableStrings.NotBetween;
					}
				
					if (condText.IndexOf("{Value1}") > -1) 
					{
						condText = condText.Replace("{Value1}", axis.SortingAndFiltering.FilterValue.ToString());
					}
				
					if (condText.IndexOf("{Value2}") > -1) 
					{
						condText = condText.Replace("{Value2}", axis.SortingAndFiltering.FilterValue2.ToString());
					}
				
					returnText += condText;
				}
			}

			return returnText;
		}

        private string GetFilterConditionText(FilterCondition condition)
        { // equal to
            if (condition == FilterCondition.EqualTo)
            {
                return "=";
            }
            else if (condition == FilterCondition.LessThan)
            { // less than
                return "<";
            }
            else if (condition == FilterCondition.LessThanOrEqualTo)
            { // less than or equal to
                return "<=";
            }
            else if (condition == FilterCondition.GreaterThan)
            {// greater than
                return ">";
            }
            else if (condition == FilterCondition.GreaterThanOrEqualTo)
            {// greater than or equal to
                return ">=";
            }
            else if (condition == FilterCondition.NotEqualTo)
            { // not equal to
                return "<>";
            }

			return string.Empty;
		}

        /// <summary>
        /// Gets the filtering information for both axes. Only first or last N members per axis are included.
        /// </summary>
        /// <returns>
        /// <para>Filtering information for first and last member for both axes.</para>
        /// </returns>
        /// <remarks>
        /// <para>This method allows for displaying data title in the OLAP report controls that contains the information about
        /// the first or last number of members.
        /// </para>
        /// </remarks>
        public string GetFilteringTopBottomText()
        {
            string returnText = this.GetFilteringTopBottomText(DataAxisType.Categorical);
            string seriesText = this.GetFilteringTopBottomText(DataAxisType.Series);

            if (seriesText.Length > 0)
            {
                if (returnText.Length > 0)
                {
                    returnText += " ";
                }
                returnText += seriesText;
            }

            return returnText;
        }

        /// <summary>
        /// Gets the filtering information for the first or last N members for the specified axis type.
        /// </summary>
        /// <param name="axisType">The axis type for which to get the filtering information.</param>
        /// <returns>
        /// <para>Filtering information for first and last member for specified axis.</para>
        /// </returns>
        /// <remarks>
        /// <para>This method allows for displaying data title in the OLAP report controls that contains the information about
        /// the first or last number of members for specified axis.
        /// </para>
        /// </remarks>
        public string GetFilteringTopBottomText(DataAxisType axisType)
		{
			string returnText = string.Empty;
			
			AxisDescriptor axis = this.GetAxisDescriptor(axisType);
			if (axis.SortingAndFiltering.FilterTopBottomType != FilterTopBottomType.None 
				&& axis.SortingAndFiltering.FilterTopBottomMeasure.Length > 0) 
			{
				if (returnText.Length > 0) 
				{
					returnText += " ";
				}
				
				// Any setting other than TopN uses the bottom template.
				if (axis.SortingAndFiltering.FilterTopBottomType == FilterTopBottomType.TopN) 
				{
					returnText += this.m_localizableStrings.TopText;
				}
				else 
				{
					returnText += this.m_localizableStrings.BottomText;
				}
			
				if (returnText.IndexOf("{TopBottomValue}") > -1) 
				{
					returnText = returnText.Replace("{TopBottomValue}", axis.SortingAndFiltering.FilterTopBottomValue.ToString());
				}

				// The Percentage value type puts "%%" into the text and other value types put
				// nothing there.
				if (axis.SortingAndFiltering.FilterTopBottomValueType == FilterTopBottomValueType.Percentage) 
				{
					if (returnText.IndexOf("{PercentCountText}") > -1) 
					{
						returnText = returnText.Replace("{PercentCountText}", "%%");
					}
				}
				else 
				{
					if (returnText.IndexOf("{PercentCountText}") > -1) 
					{
						returnText = returnText.Replace("{PercentCountText}", string.Empty);
					}
				}

				if (returnText.IndexOf("{DataText}") > -1) 
				{
					returnText = returnText.Replace("{DataText}", this.GetLocalizedItem(axisType.ToString()).Text);
				}

				if (returnText.IndexOf("{FilterTopBottomMeasure}") > -1) 
				{
					returnText = returnText.Replace("{FilterTopBottomMeasure}", axis.SortingAndFiltering.FilterTopBottomMeasure);
				}
			}
			
			return returnText;
		}

        /// <summary>
        /// Gets the display title for the specified axis.
        /// </summary>
        /// <param name="axisType">The axis type for which to get the display title.</param>
        /// <returns>
        /// <para>The display title for the specified axis.</para>
        /// </returns>
        /// <remarks>
        /// <para>Use this method to get the display title for the specified axis. </para>
        /// </remarks>
        private string GetDataAxisText(DataAxisType axisType)
		{
			string returnText = string.Empty;

			try 
			{
				CubeDataSchema schema = this.GetDataSchema();
				AxisDescriptor axis = this.GetAxisDescriptor(axisType);
				
				// Dimensions are walked from last to first, so the innermost dimension comes first
				// in the joined text.
				for (int i = axis.Dimensions.Count - 1; i >= 0; i--) 
				{
					DimensionDescriptor dimDesc = axis.Dimensions[i];
					if (dimDesc.DimensionName == DataAttribute.MeasuresDimension || dimDesc.DimensionName == OlapManager.KpisName) 
					{
						continue;
					}
					
					if (dimDesc.IsNamedSetUsed)
					{
						// find named set
						foreach(NamedSet dimSet in schema.NamedSets)
						{
							if (dimSet.Name == dimDesc.NamedSetName)
							{
								if (returnText.Length > 0) 
								{
									returnText += " in ";
								}
								returnText += dimSet.ToString();
								break;
							}
						}
					}
					else
					{
						// find dimension
						Dimension dimDef = schema.Dimensions.FindByName(dimDesc.DimensionName);
						if (dimDef != null && dimDef.DimensionType != DimensionType.Measures)
						{
							if (axisType == DataAxisType.Slicer) 
							{
								if (returnText.Length > 0) 
								{
									returnText += " with ";
								}
								returnText += dimDef.Caption+" = ";

								// if slicer dimension -> then use calculated member caption
								StringBuilder s = new StringBuilder();
								if (dimDesc.Members.Count > 0)
								{
									foreach(DimensionMemberDescriptor memDesc in dimDesc.Members)
									{
										Member actMember = schema.FindMemberByUniqueName(memDesc.MemberUniqueName, true);
										if (s.Length > 0) 
										{
											// Slicer members in this text are separated by "],[".
											// GetNonMeasuresText uses a plain comma.
											s.Append("],[");
										}
										if (actMember != null) {
											s.Append(actMember.Caption);
										}
										else if (memDesc.MemberName != null && memDesc.MemberName.Length > 0) {
											s.Append(memDesc.MemberName);
										}
										else {
											s.Append(memDesc.MemberUniqueName);	
										}
									}
									returnText += s.ToString();
								}
							}
							else
							{
								if (returnText.Length > 0) 
								{
									returnText += " in ";
								}
								returnText += dimDef.Caption;
							}
						}
					}
				}
			} 
			catch(Exception exc) 
			{
				this.OnErrorDetected(exc);
			}

			return returnText;
		}

        /// <summary>
        /// Gets the data axis text for non measures axis element.
        /// </summary>
        /// <returns>
        /// <para>The non measures data axis text, including both axes (both rows axis and columns axis).</para>
        /// </returns>
        private string GetNonMeasuresText()
		{
            // Columns come before rows in the combined text, joined with " in ".
            string returnText = this.GetNonMeasuresText(DataAxisType.Series);
            string categoricalText = this.GetNonMeasuresText(DataAxisType.Categorical);

            if (categoricalText.Length > 0)
            {
                if (returnText.Length > 0)
                {
                    returnText += " in ";
                }
                returnText += categoricalText;
            }

            return returnText;
		}

        /// <summary>
        /// Get non measures data axis text element for specified axis.
        /// </summary>
        /// <param name="axisType">The axis for which to get the non-measures text.</param>
        /// <returns>
        /// <para>Returns non measures data axis text element for specified axis.</para>
        /// </returns>
        private string GetNonMeasuresText(DataAxisType axisType)
		{
			string returnText = string.Empty;

			try 
			{
                CubeDataSchema cubeSchema = this.GetDataSchema();
                AxisDescriptor axisDescriptor = this.GetAxisDescriptor(axisType);

                for (int i = axisDescriptor.Dimensions.Count - 1; i >= 0; i--)
                {
                    DimensionDescriptor dimDesc = axisDescriptor.Dimensions[i];
                    if (dimDesc.DimensionName == DataAttribute.MeasuresDimension)
                    {
                        continue;
                    }

                    if (dimDesc.IsNamedSetUsed)
                    {
                        foreach (NamedSet dimSet in cubeSchema.NamedSets)
                        {
                            if (dimSet.Name == dimDesc.NamedSetName)
                            {
                                if (returnText.Length > 0)
                                {
                                    returnText += " in ";
                                }
                                returnText += dimSet.ToString();
                                break;
                            }
                        }
                    }
                    else
                    {
                        Level dimLevel = null;
                        if (dimDesc.LevelName.Length > 0)
                        {
                            dimLevel = cubeSchema.FindLevelByUniqueName(dimDesc.LevelName);
                            if (dimLevel == null)
                            {
                                dimLevel = cubeSchema.FindLevelByName(dimDesc.LevelName);
                            }
                        }

                        if (dimLevel != null)
                        {
                            if (axisType != DataAxisType.Slicer)
                            {
                                // for non measures -> replace by values of member descriptor levels
                                if (returnText.Length > 0)
                                {
                                    returnText += " in ";
                                }
                                returnText += dimLevel.ToString();
                            }
                            else
                            {
                                if (returnText.Length > 0)
                                {
                                    returnText += " with ";
                                }
                                returnText += dimLevel.ToString();
                            }
                        }
                        else
                        {
                            // if level not found -> use dimension caption
                            Dimension selectedDim = cubeSchema.Dimensions.FindByName(dimDesc.DimensionName);
                            if (selectedDim != null && selectedDim.DimensionType != DimensionType.Measures)
                            {
                                if (axisType == DataAxisType.Slicer)
                                {
                                    if (returnText.Length > 0)
                                    {
                                        returnText += " with ";
                                    }
									returnText += selectedDim.Caption + " = ";

                                    StringBuilder s = new StringBuilder();
                                    if (dimDesc.Members.Count > 0)
                                    {
                                        foreach (DimensionMemberDescriptor memDesc in dimDesc.Members)
                                        {
                                            Member actMember = cubeSchema.FindMemberByUniqueName(memDesc.MemberUniqueName, true);
                                            if (s.Length > 0)
                                            {
                                                s.Append(",");
                                            }
                                            if (actMember != null)
                                            {
                                                s.Append(actMember.Caption);
                                            }
                                            else if (memDesc.MemberName != null && memDesc.MemberName.Length > 0)
                                            {
                                                s.Append(memDesc.MemberName);
                                            }
                                            else
                                            {
                                                s.Append(memDesc.MemberUniqueName);
                                            }
                                        }
                                        returnText += s.ToString();
                                    }
                                }
                                else
                                {
                                    if (returnText.Length > 0)
                                    {
                                        returnText += " in ";
                                    }
                                    returnText += selectedDim.Caption;
                                }
                            }
                        }
                    }
                }
			} 
			catch(Exception exc) 
			{
				this.OnErrorDetected(exc);
			}

			return returnText;
		}

        /// <summary>
        /// Gets the combined display title for all axes.
        /// </summary>
        /// <returns>
        /// <para>The combined display title for all axes.</para>
        /// </returns>
        /// <remarks>
        /// <para>This method is used hte get complete display title information for the data.
        /// </para>
        /// </remarks>
        private string GetDataAxesText()
		{
            string returnText = GetDataAxisText(DataAxisType.Series);
            string categoricalText = GetDataAxisText(DataAxisType.Categorical);

            if (categoricalText.Length > 0)
            {
                if (returnText.Length > 0)
                {
                    returnText += " by ";
                }
                returnText += categoricalText;
            }

            return returnText;
		}
		
        /// <summary>
        /// Gets the measure axis display title.
        /// </summary>
        /// <returns>
        /// <para>Display title for measure axis.</para>
        /// </returns>
        /// <remarks>
        /// <para>Use this method to get complete measure axis display information.</para>
        /// </remarks>
        private string GetMeasuresText()
		{
			CubeDataSchema cubeSchema = this.GetDataSchema();
			if (cubeSchema == null) 
			{
				return string.Empty;
			}

			int mCount = 0;
			string retVal = string.Empty;
			
			foreach(AxisDescriptor des in this.CurrentOlapReport.AxisDescriptors) 
			{
				foreach(DimensionDescriptor dimension in des.Dimensions)
				{
					if (dimension.DimensionName == DataAttribute.MeasuresDimension)
					{
						// for measures -> replace measures data names with their captions
						foreach(DimensionMemberDescriptor memDesc in dimension.Members)
						{
							foreach(Measure measureSchema in cubeSchema.Measures)
							{
								if (((memDesc.MemberUniqueName.Length > 0) && (measureSchema.UniqueName == memDesc.MemberUniqueName))
									|| (memDesc.MemberUniqueName.Length == 0 && measureSchema.Name == memDesc.MemberName)) 
								{
									if (retVal.Length > 0) {
										retVal += ",";
									}
									retVal += measureSchema.Caption;									
									mCount++;
									break;
								}
							}
						}
						// Only the first Measures descriptor on each axis is read.
						break;
					}
				}
			}
			
			// With two or more measures, the last comma becomes " and ". For example,
			// "Sales,Cost,Profit" becomes "Sales,Cost and Profit".
			if (mCount > 1)
			{
				int lastComaInd = retVal.LastIndexOf(",");
				if (lastComaInd >= 0) 
				{
					retVal = retVal.Substring(0, lastComaInd)+" and "+retVal.Substring(lastComaInd+1); 
				}
			}

			// With no measures on any axis, the first cube measure's caption is used.
			if (retVal.Length == 0 && cubeSchema.Measures.Count > 0) 
			{
				retVal = cubeSchema.Measures[0].Caption;
			}

			return retVal;
		}

		/// <summary>
		/// Reset olap report to state before last report Changed and current olap report updated.
		/// </summary>
		public void RevertToOriginalReport()
		{
			if (this.m_originalOlapReport != null)
			{
				// The flag stops ApplyOlapReport from pushing the current UI state into the report
				// while its saved copy is being restored.
				this.m_inLoadFromReport = true;
				string tmpName = this.CurrentOlapReport.Name;

				OlapReport report = this.CurrentOlapReport;
                // copy orig props to current report of active manager
                report.CopyFrom(this.m_originalOlapReport);

				// The display name is kept, because CopyFrom would overwrite it with the
				// original's name.
				report.Name = tmpName;
				
				this.SetCurrentOlapReport(report);
				this.m_inLoadFromReport = false;
			}
		}
		
		/// <summary>
		/// Update the manager.CurrentOlapReport object. The user should not call it - but it should always
		/// call manager.OnCurrentOlapReportUpdate method instead.
		/// </summary>
		public void UpdateCurrentReport()
		{
			this.OnCurrentOlapReportUpdate(this.m_currentOlapReport);
		}
		
		/// <summary>
		/// Loads the data into the OLAP manager from an XML file.
		/// </summary>
		/// <param name="fileName">
		/// <para>File name from which to get the OLAP report.</para>
		/// </param>
		/// <remarks>
		/// <para>Uses the load reports stream function to access and load data.</para>
		/// </remarks>
		/// <seealso cref='TeldaTix.OlapManager#LoadReports(System.IO.Stream)'/>
		public void LoadReports(string fileName)
		{
			FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			try 
			{
				this.LoadReports(fs);
			}
			finally
			{
				fs.Close();
			}
        }

        /// <summary>
        /// Loads the OLAP reports from an XML stream.
        /// </summary>
        public void LoadReports(Stream stream)
        {
            this.LoadReportsFromStream(stream, false);
        }

        internal void LoadReportsFromStream(Stream stream, bool initialSetQuery)
        {
            XmlDocument reportDoc = new XmlDocument();
            // Setting a null resolver stops the loader from fetching external entities or DTDs
            // named in the file.
            reportDoc.XmlResolver = null;
            reportDoc.Load(stream);
            // The report list is cleared before the root element is checked. A file with the wrong
            // root still leaves the list empty before the exception.
            OlapReports.Clear();

            // ReportList
            XmlElement root = reportDoc.DocumentElement;
            if (root != null && root.Name == "ReportList")
            {
                // Adding reports and applying the first happen under one batch, so change events
                // are raised once at EndUpdate.
                // The batch is ended even when a report node fails.
                this.BeginUpdate();
                try
                {
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        OlapReport report = new OlapReport();
                        report.ApplyXmlNode(node);
                        OlapReports.Add(report);
                    }
                    if (OlapReports.Count > 0)
                    {
                        // The first report in the file becomes current. An empty ReportList only
                        // raises the list-changed event.
                        ApplyOlapReport(OlapReports[0], initialSetQuery);
                    }
                    else
                    {
                        OnOlapReportsChanged();
                    }
                }
                finally
                {
                    this.EndUpdate();
                }
            }
            else
            {
                throw new FormatException("Report manager xml string is of invalid format. \' root ReportList element should be present.\'.");
            }
        }

        /// <summary>
        /// Saves OLAP Manager instance to XML file.
        /// </summary>
        /// <param name="fileName">
        /// <para>File name to which to save xml.</para>
        /// </param>
        /// <seealso cref='TeldaTix.OlapManager#SaveReports(System.IO.Stream)'/>
        public void SaveReports(string fileName)
        {
            FileStream fs = new FileStream(fileName, FileMode.Create);
            try
            {
                this.SaveReports(fs);
            }
            finally
            {
                fs.Close();
            }
        }

		/// <summary>
		/// Save report list to XML stream
		/// </summary>
        public void SaveReports(Stream stream)
        {
            // Report clients are asked to push their state into the current report before it is
            // serialized.
            this.UpdateCurrentReport();

            XmlDocument root = new XmlDocument();
            XmlDocumentFragment frag = root.CreateDocumentFragment();
            XmlNode reports = root.CreateElement("ReportList");
            frag.AppendChild(reports);

            // The declaration goes in before the fragment with ReportList is attached, so it stays
            // the first node of the document.
            XmlDeclaration declaration = root.CreateXmlDeclaration("1.0", null, null);
            root.InsertBefore(declaration, root.DocumentElement);

            foreach (OlapReport report in this.OlapReports)
            {
                XmlNode reportNode = report.CreateXmlNode(root);
                reports.AppendChild(reportNode);
            }
            root.AppendChild(frag);

            // save xml into stream
            root.Save(stream);
        }

		/// <summary>
		/// Sets state of current report to new state. 
		/// If AutoGenerateFirstQuery is set and current OlapReport does not have any 
		/// axis descriptors the method populates first query fields to populate data. 
		/// </summary>
		/// <param name="olapReport">Report to which the manager should set</param>
        /// <seealso cref='TeldaTix.OlapManager#AutoGenerateFirstQuery'/>
		public void SetCurrentOlapReport(OlapReport olapReport)
		{
			this.ApplyOlapReport(olapReport, false);
		}
		
		/// <summary>
		/// Sets current olap report; when initialSetQuery is set, report changed events are not fired
		/// </summary>
		internal void ApplyOlapReport(OlapReport olapReport, bool initialSetQuery)
		{
			if (olapReport == null)
			{
				throw new ArgumentNullException("OlapReport");
			}

			bool isCubeSame = false;
			// An empty cube name stands for the provider's first cube. The cube counts as the same
			// if the current report already uses that first cube.
			if (olapReport.CubeName.Length == 0)
			{
				// if empty value of string -> set value to default value of Manager.CurrentCubeName
				CubeInfoCollection info = this.GetCubesInfo();
				if (info != null && info.Count > 0 &&
					this.m_currentOlapReport.CubeName == info[0].Name) {
					isCubeSame = true;
				}
			}
			else 
			{
				if (this.m_currentOlapReport.CubeName == olapReport.CubeName) {
					isCubeSame = true;
				}
			}

			// The original is cloned before the report is applied, so RevertToOriginalReport can
			// restore it after later edits.
			this.m_originalOlapReport = olapReport.Clone();

            // update before changing the report
            if (!this.m_inLoadFromReport)
            {
                this.UpdateCurrentReport();
            }
		
            // Read-only reports are cloned so edits never reach the shared instance. Other reports
            // are used directly and edited in place.
            if (olapReport.ReadOnly)
            { // clone the report
                this.m_currentOlapReport = olapReport.Clone();
            }
            else
            {
                this.m_currentOlapReport = olapReport;
            }

			// if initial axis descriptor empty after setting olap report to definite state - load it with proper
			if (this.m_dataProvider != null)
			{
				int i = 0;
				foreach (AxisDescriptor ax in this.CurrentOlapReport.AxisDescriptors)
				{
					foreach (DimensionDescriptor dimDesc in ax.Dimensions) 
					{
						this.SetAxisDimensionDescriptorDataMembers(dimDesc, (DataAxisType) i, false);
					}
					i++;
				}

                CubeInfoCollection infos;
                // The first provider cube is filled in only after isCubeSame has been computed.
                if (this.m_currentOlapReport.CubeName.Length == 0)
                {
                    // if empty value of string -> set value to default value of Manager.CurrentCubeName
                    infos = this.GetCubesInfo();
                    if (infos != null && infos.Count > 0) {
                        this.m_currentOlapReport.CubeName = infos[0].Name;
                    }
                }

                if (!initialSetQuery)
                {
                    // When initialSetQuery is true, only the schema event is raised. Cube and
                    // report-changed events are held back for the initial load.
                    if (!isCubeSame)
                    {
                        this.OnCurrentCubeChanged();
                        this.OnDataSchemaChanged();
                    }
                    this.OnCurrentOlapReportChanged(this.m_currentOlapReport);
                }
                else if (!isCubeSame)
                {
                    this.OnDataSchemaChanged();
                }
						
				// populate first query here - because cube set changes through it
				if (this.m_autoGenerateFirstQuery && this.CellSetAxesAreEmpty())
				{
					this.PopulateFirstQueryFields(false);
				}
				else
				{
					if (!this.CellSetAxesAreEmpty())
					{
						this.LoadData(); // only if axis have at least one element then try to fill query data
					}
				}

                if (!initialSetQuery)
                {
                    this.OnDataAxisDimensionsChanged(DataAxisType.Categorical, false);
                    this.OnDataAxisDimensionsChanged(DataAxisType.Series, false);
                    this.OnDataAxisDimensionsChanged(DataAxisType.Slicer, false);
                }
			}
		}

		private void LoadCubesInfo(bool clearLocalDict)
		{
		}

		/// <summary>
		/// Method that allows to enable multiple slicer selection on flash grid.
		/// </summary>
		/// <returns>Flag that indicates that at current state it is posibble to enable multiple slicer selection or not</returns>
		public bool IsMultipleSlicerMemberSelectionAllowed()
		{
			if (this.m_dataProvider != null
				&& this.m_dataProvider.SupportsMultipleSlicerMemberSelection 
				&& this.CubeBrowserSettings.AllowMultipleSlicerMemberSelection)
			{
				return true;
			}

			return false;
		}
        #endregion        

        #region event triggers

		/// <summary>
		/// Returns true when no batch update is in progress
		/// </summary>
		private bool IsEndOfBatch()
		{
			return this.m_batchCount == 0;
		}
		
		/// <summary>
		/// Begin olapmanager update
		/// </summary>
		public void BeginUpdate()
		{
			// Deferred flags are cleared only when an outermost batch starts. Nested BeginUpdate
			// calls keep collecting into the same set.
			if (this.m_batchCount == 0)
			{
				this.m_schemaChangeOccurred = false;
				this.m_currentCubeChanged = false;
				this.m_currentOlapReportChanged = false;
				this.m_olapReportsChanged = false;
				this.m_dataAxisDimensionsCategoricalChanged = false;
				this.m_dataAxisDimensionsSeriesChanged = false;
				this.m_dataAxisDimensionsSlicerChanged = false;
				this.m_cellSetUpdated = false;
			}
			this.m_batchCount++;
		}

		/// <summary>
		/// End olapmanager update
		/// </summary>
		public void EndUpdate()
		{
			if (this.m_batchCount > 0)
			{
				this.m_batchCount--;
			}

			// Deferred events are raised only when the outermost EndUpdate brings the count back
			// to zero. Extra EndUpdate calls do not make it negative.
			if (this.IsEndOfBatch())
			{
				try 
				{
					// The schema is loaded before events are raised, so handlers don't start a
					// schema fetch themselves. If it is null, all deferred events are dropped.
					CubeDataSchema schema = this.GetDataSchema(); // force loading endschema before update events

					if (schema != null)
					{
						if (this.m_schemaChangeOccurred)
						{
							this.OnDataSchemaChanged();
						}
						if (this.m_currentOlapReportChanged)
						{
							this.OnCurrentOlapReportChanged(this.m_currentOlapReport);
						}
						if (this.m_currentCubeChanged)
						{
							this.OnCurrentCubeChanged();
						}
						if (this.m_olapReportsChanged)
						{
							this.OnOlapReportsChanged();
						}
						if (this.m_dataAxisDimensionsCategoricalChanged) 
						{
							// Deferred axis events pass true, so drilled members on those axes are
							// collapsed when the batch ends.
							this.OnDataAxisDimensionsChanged(DataAxisType.Categorical, true);
						}
						if (this.m_dataAxisDimensionsSeriesChanged) 
						{
							this.OnDataAxisDimensionsChanged(DataAxisType.Series, true);
						}
						if (this.m_dataAxisDimensionsSlicerChanged) 
						{
							this.OnDataAxisDimensionsChanged(DataAxisType.Slicer, true);
						}
						if (this.m_cellSetUpdated)
						{
							this.OnCellSetChanged();
						}
					} // else cannot update because schema is undefined
				} 
				catch(Exception exc) 
				{
					this.OnErrorDetected(exc);
				}
			}
		}

        /// <summary>
        /// Checks whether data can be drilled down.
        /// </summary>
        /// <returns>
        /// <value>False if drilling data is disabled, true otherwise.</value>
        /// </returns>
        /// <remarks>
        /// If hierarchy of dimension used to slice data is broken, then this function
        /// will return false.
        /// </remarks>
        public bool CanDrillDownMembers()
        {
            foreach (DataAxisType axis in Enum.GetValues(typeof(DataAxisType)))
            {
                AxisDescriptor desc = this.GetAxisDescriptor(axis);

                // A broken hierarchy on any axis turns off drill down for the whole report.
                if (desc != null && desc.SortingAndFiltering.IsHierarchyBroken())
                {
                    return false;
                }
            }

            return true;
        }

		/// <summary>
		/// Method that overrides OlapManager.Dispose method and release all managed resources associated
		/// with the OlapManager.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The schema cache and cube list are cleared, but the provider object is only
			// released, not disposed.
			this.m_dataSchemas.Clear();
			if (this.m_cubeInfos != null) 
			{
				this.m_cubeInfos.Clear();
			}
			this.m_cellSet = null;
			if (this.m_dataProvider != null) 
			{
				this.m_dataProvider = null;
			}

			this.LocalizationManager.Dispose();

			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Gets the information on cube about cube name, measures names, dimension names and levels and so on.
		/// </summary>
		/// <seealso cref='Dundas.Olap.Data.IDataProvider'/>
		/// <seealso cref='Dundas.Olap.Data.CubeInfoCollection'/>
		/// <returns>
		/// <para>Returns collection of CubeInfoCollection per each cube registered on data provider. Number of cubes in
		/// the collection depends on the underlying data provider -- for example Mondrian: FoodMart provider can
		/// expose multiple cubes, however Mondrian: AdventureWord provider exposes only one cube. Collection can also be
		/// empty. Method returns null in the case that an error occured and event ErrorDetected was not handled.
		/// </para>
		/// </returns>
		public CubeInfoCollection GetCubesInfo()
		{
			// Cube information is fetched once and cached. A handled error leaves the cache null,
			// so the next call tries again.
			if (this.m_cubeInfos == null)
			{
				this.StartingAccessStateOperation();
				try
				{
					try
					{
						this.ValidateDataProvider();
						this.m_cubeInfos = this.m_dataProvider.GetCubesInfo();
					}
					catch(Exception exc) 
					{
						this.OnErrorDetected(exc);
					}
				}
				finally
				{
					this.ReleaseAccessStateOperation();
				}
			}
            
			return this.m_cubeInfos;
		}
		
		/// <summary>
		/// Clear the internal state's caches and fires datachange events to fully reload the data
		/// This event is useful when cube dimensions have been changed to have new members
		/// or when you want to freshly reload the cubes on the server.
		/// </summary>
		public void ReloadDataSchema()
		{
			this.m_cubeInfos = null;
			// Clearing the cube name makes the next GetDataSchema pick the provider's first cube
			// again.
			this.CurrentOlapReport.CubeName = string.Empty;
			this.m_dataSchemas.Clear();
			
			this.OnDataSchemaChanged();
			
			// Drilled members are collapsed after the schema event so handlers see a clean axis
			// state. The first query is then rebuilt if the axes are empty.
			this.DrillUpAllMembers();

            // if can load initial set -> to accelerate first query
            this.PopulateFirstQueryFields(true);
		}

        /// <summary>
        /// Method that allows data schema to be reloaded, and hierarchy change of its dimensions to be applied
        /// on OlapManager instance.
        /// </summary>
        public void ShowData()
        {
            try
            {
                CubeDataSchema schema = this.GetDataSchema();
                if (schema != null)
                {
                    this.OnDataSchemaChanged();
                    this.PopulateFirstQueryFields(true);
                }
            }
            catch (Exception exc)
            {
                this.OnErrorDetected(exc);
            }
        }

		/// <summary>
		/// Gets the information on cube's schema including dimensions, hierarchies, measures, properties and 
		/// aggregation operators. 
		/// </summary>
		/// <returns>
		/// <para>Returns CubeDataSchema per current cube. This data schema represents cube as a raw structure. When
		/// provider supports multicube connection user can get data schema per cube by calling 
		/// overloaded GetDataSchema method in which is cube name passed in as string parameter.
		/// </para>
		/// <para>This method also caches already fetched cube schema per cube so call to this method can be fast.</para>
		/// <para>Returns null schema if last error is silenced.</para> 
		/// </returns>
		public CubeDataSchema GetDataSchema()
		{
			try
			{
				// An empty cube name is filled with the first cube the provider lists. This
				// changes the current report's CubeName as a side effect.
				if (this.CurrentCubeName.Length == 0)
				{
					// get first cube info
					CubeInfoCollection infos = this.GetCubesInfo();
					// GetCubesInfo can return null when its error was handled. The Count access
					// then throws and is caught below.
					if (infos.Count > 0) {
						this.CurrentOlapReport.CubeName = infos[0].Name;
					}
				}

				if (!this.m_dataSchemas.ContainsKey(this.CurrentCubeName))
				{
					try
					{
						this.StartingAccessStateOperation();
						this.ValidateDataProvider();
						
						// Schemas are cached by cube name, so each cube is fetched from the
						// provider at most once until ReloadDataSchema clears the cache.
						this.m_dataSchemas[this.CurrentCubeName] = this.m_dataProvider.GetDataSchema(this.CurrentCubeName);
					}
					finally 
					{
						this.ReleaseAccessStateOperation();
					}
				}

				// The cast can return null for a cube whose fetch failed but still left an entry.
				return (CubeDataSchema) this.m_dataSchemas[this.CurrentCubeName];
			}
			catch(Exception exc) 
			{
				this.OnErrorDetected(exc);
			}
			return null;
		}
		
		/// <summary>
		/// Gets the information on cube's schema including dimensions, hierarchies, measures, properties and 
		/// aggregation operators - by cube name specified as parameter.
		/// </summary>
		/// <returns>
		/// <para>Returns CubeDataSchema per current cube.</para>
		/// <para>This method also caches already fetched cube schema per cube so call to this method can be fast.</para>
		/// <c>Returns null schema if last error is silenced.</c> 
		/// </returns>
		public CubeDataSchema GetDataSchema(string cubeName)
		{
			try
			{
				// Provider errors are reported inside the inner try. When handled, the cache holds
				// no entry and the method returns null.
				if (!this.m_dataSchemas.ContainsKey(cubeName))
				{
					this.StartingAccessStateOperation();
                    try
                    {
                        try
                        {
                            this.ValidateDataProvider();

                            this.m_dataSchemas[cubeName] = this.m_dataProvider.GetDataSchema(cubeName);
                        }
                        catch (Exception exc)
                        {
                            this.OnErrorDetected(exc);
                        }
                    }
                    finally
                    {
                        this.ReleaseAccessStateOperation();
                    }
				}

				return (CubeDataSchema) this.m_dataSchemas[cubeName];
			}
			catch(Exception exc) 
			{
				this.OnErrorDetected(exc);
			}
			return null;
		}
		
		/// <summary>
		/// Method can be called by user to manually fire query execution -> produce the cell set
		/// NOTE: silence LoadData triggering within query changes
		/// </summary>
		public void LoadData()
		{
			// Inside a batch nothing is queried. Callers that change axes under BeginUpdate get no
			// cell set until LoadData is called after EndUpdate.
			if (this.IsEndOfBatch())
			{
				try
				{
					try 
					{
						this.StartingAccessStateOperation();
						this.ValidateDataProvider();

	                    foreach (AxisDescriptor axis in this.CurrentOlapReport.AxisDescriptors)
	                    {
	                        // Sorting and filtering settings are checked against the schema before
	                        // every query. A failure goes to OnErrorDetected.
	                        axis.SortingAndFiltering.ValidateParameters(this.GetDataSchema());
	                    }

						// KPIs dimension placed without measures dimension is renamed to measures;
						// if both are present, KPI members are merged into the measures dimension
						AxisDescriptorCollection axisDescriptors = new AxisDescriptorCollection();
						// Cloned descriptors are sent to the provider, so the Kpis renaming and
						// merging below never change the stored report.
						axisDescriptors.Add(this.CurrentOlapReport.AxisDescriptors[(int) DataAxisType.Categorical].Clone());
						axisDescriptors.Add(this.CurrentOlapReport.AxisDescriptors[(int) DataAxisType.Series].Clone());
						DimensionDescriptor kpisDim = null;
						DimensionDescriptor measuresDim = null;
						AxisDescriptor haveKPIsAxisDescriptor = null;

						foreach(AxisDescriptor axisDescriptor in axisDescriptors)
						{
							// The first of rows or columns holding either Kpis or Measures is
							// taken as the axis where the two are reconciled.
							kpisDim = axisDescriptor.Dimensions.FindByName(OlapManager.KpisName);
							measuresDim = axisDescriptor.Dimensions.FindByName(DataAttribute.MeasuresDimension);
							if (measuresDim != null || kpisDim != null)
							{
								haveKPIsAxisDescriptor = axisDescriptor;
								break;
							}
						}

						// Kpis alone is sent as the Measures dimension under that name.
						if (kpisDim != null && measuresDim == null)
						{
							kpisDim.DimensionName = DataAttribute.MeasuresDimension;
						}
						else if (measuresDim != null && kpisDim != null)
						{
							bool sameAxis = false;
							// The descriptors are scanned in order. sameAxis is true only when
							// Measures appears before Kpis on the axis.
							foreach(DimensionDescriptor dimDesc in haveKPIsAxisDescriptor.Dimensions)
							{
								if (dimDesc == kpisDim)
								{
									break;
								}

								if (dimDesc == measuresDim)
								{
									sameAxis = true;
									break;
								}
							}

							// When Measures comes first, KPI members are appended after the
							// measures. Otherwise they are inserted in front, keeping their own
							// order.
							if (sameAxis) 
							{
								foreach(DimensionMemberDescriptor mbDesc in kpisDim.Members)
								{
									measuresDim.Members.Add(mbDesc);
								}
							}
							else 
							{
								// add to kpi descriptor measures all other entries 
								int i = 0;
								foreach(DimensionMemberDescriptor mbDesc in kpisDim.Members)
								{
									measuresDim.Members.Insert(i++, mbDesc);
								}
							}
							haveKPIsAxisDescriptor.Dimensions.Remove(kpisDim);
						}					

						this.m_cellSet = this.m_dataProvider.ExecuteCellSet(this.CurrentOlapReport.CubeName, 
							this.GetDataSchema(), 
							this.CurrentOlapReport.NonEmptyCellsOnly, 
							axisDescriptors, 
							this.CurrentOlapReport.AxisDescriptors[(int) DataAxisType.Slicer], 
							this.CellSetPaging, 
							m_currentOlapReport.ExpandedTuples);

						// triggers cellset changed event
						this.UpdateCellSetFromDataProvider();
					} 
					catch(Exception exc) 
					{
						this.OnErrorDetected(exc);
					}
				}
				finally
				{
					this.ReleaseAccessStateOperation();
				}
			}
		}

		/// <summary>
		/// Gets currently store cell set. If manager has axis definition with axes definied dimensions overridden
		/// in OlapReport and caches and empty cell set -> the method load the data.
		/// </summary>
		/// <returns>
		/// <para>Returns CellSet instance that currently mirrors manager query definition as described in the
		/// OlapReport.CurrentOlapReport property. Method can return null if cellset was requested when manager hasn't
		/// defined axis.</para>
		/// </returns>
		/// <seealso cref='TeldaTix.OlapManager#CurrentOlapReport'/>
		/// <seealso cref='TeldaTix.OlapManager#ErrorDetected'/>
		public CellSet GetCurrentData()
		{
			return this.GetCurrentData(false);
		}

		public CellSet GetCurrentData(bool reload)
		{
			if (this.m_cellSet == null || reload)
			{
				if (this.CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Categorical].Dimensions.Count > 0 
					|| this.CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Series].Dimensions.Count > 0
					|| this.CurrentOlapReport.AxisDescriptors[(int)DataAxisType.Slicer].Dimensions.Count > 0)
				{ // only if some axis has some selected dimensions
					this.LoadData();
				}
			}
			return this.m_cellSet;
		}

        /// <summary>
        /// Gets hierarchy for given dimension descriptor.
        /// </summary>
        public Hierarchy GetDimensionDescriptorHierarchy(DimensionDescriptor dimensionDescriptor)
        {
            Hierarchy descriptorHierarchy = null;

            CubeDataSchema schema = this.GetDataSchema();

            Dimension dimension = schema.Dimensions.FindByUniqueName(dimensionDescriptor.DimensionName);

            if (dimension == null)
            {
                dimension = schema.Dimensions.FindByName(dimensionDescriptor.DimensionName);
            }

            if (dimension != null)
            {
                if (dimensionDescriptor.LevelName.Length == 0)
                {
                    descriptorHierarchy = dimension.GetDefaultHierarchy();
                }
                else
                {
                    foreach (Hierarchy hierarchy in dimension.Hierarchies)
                    {
                        foreach (Level level in hierarchy.Levels)
                        {
                            if (level.UniqueName == dimensionDescriptor.LevelName ||
                                level.Name == dimensionDescriptor.LevelName)
                            {
                                descriptorHierarchy = hierarchy;
                                break;
                            }
                        }
                    }
                }
            }

            return descriptorHierarchy;
        }

        #endregion

        #region private utility methods
        private bool CheckMemberMatchingRule(Member member, DimensionMemberDescriptor memberDescriptor)
        {
            if (memberDescriptor.MemberUniqueName.Length > 0)
            {
                return memberDescriptor.MemberUniqueName == member.UniqueName;
            }
            else
            {
                return memberDescriptor.MemberName == member.Name;
            }
        }

        /// <summary>
		/// Sets the wait cursor to indicate to user that operation changing the state on manager takes place
		/// </summary>
		private void StartingAccessStateOperation()
		{
			// The wait cursor setting does not nest. An inner operation saves the wait cursor as
			// the "old" cursor, so the outer release restores it correctly only if calls don't
			// overlap.
			this.m_oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
		}

		/// <summary>
		/// Finish the operation by returning the Cursor icon back to previous state
		/// </summary>
		private void ReleaseAccessStateOperation()
		{
			Cursor.Current = this.m_oldCursor;
		}

		/// <summary>
		/// Checks if data provider exists and if it it initalized if not throws exception
		/// </summary>
		private void ValidateDataProvider()
		{
			if (this.m_dataProvider == null)
			{
				throw new InvalidOperationException("Please specify valid connection string and check the connection status. " +
					"This process should generate new DataProvider that we will be interacting with. Empty cell set - check: 1. no axis descriptors are selected; 2.");
			}
		}

        /// <summary>
        /// Replaces members of all tuples in the cell set with matching members of the cached data schema.
        /// </summary>
        /// <param name="cellSet">Cell set to update.</param>
        public void UpdateMemberMetadata(CellSet cellSet)
        {
            foreach (Axis axis in cellSet.Axes)
            {
                foreach (Tuple tuple in axis.TupleSet)
                {
                    for (int i = 0; i < tuple.Members.Count; i++)
                    {
                        tuple.Members[i] = this.GetSchemaMember(tuple.Members[i]);
                    }
                }
            }
        }

        private Member GetSchemaMember(Member member)
        {
            Member result = member;
            CubeDataSchema schema = null;
            // Only an already cached schema is used, so updating metadata never starts a schema
            // fetch.
            if (this.m_dataSchemas.ContainsKey(this.CurrentCubeName))
            {
                schema = (CubeDataSchema)this.m_dataSchemas[this.CurrentCubeName];
            }

            if (schema != null)
            {
                Member schemaMember = null;
                try
                {
                    if (result.LevelUniqueName.Length > 0)
                    {
                        // A level unique name narrows the lookup to that level. Otherwise the
                        // member is searched across the whole schema.
                        schemaMember = schema.FindMemberByUniqueName(result.LevelUniqueName, member.UniqueName, false);
                    }
                    else
                    {
                        schemaMember = schema.FindMemberByUniqueName(member.UniqueName, false);
                    }
                }
                catch (Exception exc)
                {
                    this.OnErrorDetected(exc);
                }

                if (schemaMember != null)
                {
                    result = schemaMember;
                    // The schema member is shared, so the DrilledDown flag copied onto it is
                    // visible to every tuple holding that member.
                    result.DrilledDown = member.DrilledDown;
                }

                if (result.ParentLevel == null && result.LevelUniqueName.Length > 0)
                {
                    result.ParentLevel = schema.FindLevelByUniqueName(member.LevelUniqueName);
                }
            }

            return result;
        }

        private static string Join(List<string> tuple, string split)
        {
            string uniqueName = string.Empty;
            foreach (string part in tuple)
            {
                if (uniqueName.Length > 0)
                {
                    uniqueName = uniqueName + split + part;
                }
                else
                {
                    uniqueName = part;
                }
            }
            return uniqueName;
        }

        private void MergeMemberCollectionWithDimensionDescriptorMembers(MemberCollection memberList, DimensionDescriptor dimensionDescriptor)
        {
            // Example: matched children at indexes 3 and 5 give index 3. After they are removed,
            // the children that are not already present are inserted at 3, 4, and so on.
            int index = this.RemoveMatchingDescriptors(memberList, dimensionDescriptor);

            int j = 0;
            foreach (Member member in memberList)
            {
                bool alreadyPresent = false;

                foreach (DimensionMemberDescriptor existingDescriptor in dimensionDescriptor.Members)
                {
                    alreadyPresent = this.CheckMemberMatchingRule(member, existingDescriptor);
                    if (alreadyPresent)
                    {
                        break;
                    }
                }

                if (!alreadyPresent)
                {
                    // not present -> add to member descriptor collection

                    DimensionMemberDescriptor newMemberDescriptor = new DimensionMemberDescriptor(member.Name, member.UniqueName);
                    // j counts only inserted members. Members that are already present do not use
                    // up an insertion slot.
                    dimensionDescriptor.Members.Insert(index + j, newMemberDescriptor);
                    j++;
                }
            }
        }
        #endregion

        #region property change event triggers

        /// <summary>
		/// Event for indicating current olap report has changed due to this component gets changed through the
		/// ui or programatically
		/// </summary>
		public event CurrentOlapReportChangedEventHandler CurrentOlapReportChanged;

		/// <summary>
		/// Trigger for CurrentOlapReportChanged event
		/// </summary>
		public virtual void OnCurrentOlapReportChanged(OlapReport report)
		{
			// Page indexes are reset only when the event is raised at once. When deferred, the
			// reset happens at EndUpdate through this same method.
			if (this.IsEndOfBatch()) 
			{
				this.m_cellSetPaging.CategoricalPageIndex = 0;
				this.m_cellSetPaging.SeriesPageIndex = 0;

				if (this.CurrentOlapReportChanged != null) 
				{
					this.CurrentOlapReportChanged(this, new ReportEventArgs(report));
				}
			}
			else 
			{
				this.m_currentOlapReportChanged = true;
			}
		}

		public delegate void CurrentOlapReportChangedEventHandler(object sender,ReportEventArgs e);

        /// <summary>
		/// Event that informs client that report needs to be updated.
		/// </summary>
		public event CurrentOlapReportUpdateEventHandler CurrentOlapReportUpdate;

		/// <summary>
		/// Trigger for event that indicates that report client has to update its report
		/// </summary>
		public virtual void OnCurrentOlapReportUpdate(OlapReport report)
		{
			// Nothing is raised inside a batch, and this event is never deferred. An update
			// requested during a batch is lost.
			if (this.IsEndOfBatch() && this.CurrentOlapReportUpdate != null) 
			{
				this.CurrentOlapReportUpdate(this, new ReportEventArgs(report));
			}
		}

		public delegate void CurrentOlapReportUpdateEventHandler(object sender,ReportEventArgs e);

		/// <summary>
		/// Event triggered when error occurs in the DataManager
		/// </summary>
		public event ErrorDetectedEventHandler ErrorDetected;

		/// <summary>
		/// Trigger for ErrorDetected event
		/// </summary>
		public virtual void OnErrorDetected(Exception ex)
		{
			bool isHandled = false;
			if (this.ErrorDetected != null)
			{
				ErrorDetectedEventArgs args = new ErrorDetectedEventArgs(ex);
				this.ErrorDetected(this, args);
				if (args.Handled) 
				{
					isHandled = true;
				}
			}

			// Errors no handler marks as handled are rethrown. Every caller that routes exceptions
			// here still throws unless ErrorDetected sets Handled.
			if (!isHandled) 
			{
				// Rethrowing with "throw ex" resets the exception's stack trace to this line.
				throw ex;
			}
		}

		public delegate void ErrorDetectedEventHandler(object sender,ErrorDetectedEventArgs e);
		
        /// <summary>
		/// Event that indicates that data schema has changed
		/// </summary>
		public event DataSchemaChangedEventHandler DataSchemaChanged;

		/// <summary>
		/// Trigger for DataSchemaChanged event
		/// </summary>
		public virtual void OnDataSchemaChanged()
		{
			if (this.IsEndOfBatch()) 
			{
				if (this.DataSchemaChanged != null)
				{
					this.DataSchemaChanged(this, EventArgs.Empty);
				}
			} 
			else 
			{
				this.m_schemaChangeOccurred = true;
			}
		}
		
		public delegate void DataSchemaChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Event triggered when current cube changes.
		/// </summary>
		public event CurrentCubeChangedEventHandler CurrentCubeChanged;

		/// <summary>
		/// Trigger for CurrentCubeChanged event
		/// </summary>
		public virtual void OnCurrentCubeChanged()
		{
			// Page indexes reset even inside a batch, unlike the report-changed trigger.
			this.m_cellSetPaging.CategoricalPageIndex = 0;
			this.m_cellSetPaging.SeriesPageIndex = 0;
			if (this.IsEndOfBatch()) 
			{
				if (this.CurrentCubeChanged != null)
				{
					this.CurrentCubeChanged(this, EventArgs.Empty);
				}
			} 
			else 
			{
				this.m_currentCubeChanged = true;
			}
		}
		
		public delegate void CurrentCubeChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Event that occurs when olap report list has changed
		/// </summary>
		public event OlapReportsChangedEventHandler OlapReportsChanged;

		/// <summary>
		/// Trigger for event that occurs when report list changes
		/// </summary>
		public virtual void OnOlapReportsChanged()
		{
            if (this.IsEndOfBatch())
            {
                if (this.OlapReportsChanged != null)
                {
                    this.OlapReportsChanged(this, EventArgs.Empty);
                }
            }
            else
            {
                this.m_olapReportsChanged = true;
            }
		}
		
		public delegate void OlapReportsChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Event triggered when cell set data changes
		/// </summary>
		public event CellSetChangedEventHandler CellSetChanged;

		/// <summary>
		/// Trigger for CellSetChanged event
		/// </summary>
		public virtual void OnCellSetChanged()
		{
			if (this.IsEndOfBatch()) 
			{
				if (this.CellSetChanged != null)
				{
					this.CellSetChanged(this, EventArgs.Empty);
				}
			} 
			else 
			{
				this.m_cellSetUpdated = true;
			}
		}
		
		public delegate void CellSetChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Event raised by the manager when data axis changes (data axis descriptors - add dimension, remove dimension).
		/// </summary>
		public event DataAxisDimensionsChangedEventHandler DataAxisDimensionsChanged;

		/// <summary>
		/// Trigger for DataAxisDimensionsChanged event
		/// </summary>
		public virtual void OnDataAxisDimensionsChanged(DataAxisType axisType)
		{
			// Paging is reset before the event is raised or deferred, so a changed axis always
			// starts at its first page.
			switch(axisType)
			{
				case DataAxisType.Categorical:
					this.m_cellSetPaging.CategoricalPageIndex = 0;
					break;
				case DataAxisType.Series:
					this.m_cellSetPaging.SeriesPageIndex = 0;
					break;
				default:
					break;
			}

			if (this.IsEndOfBatch()) 
			{
				// Raised immediately, the event uses ShouldDrillUpAllMembers. Deferred events
				// always drill up at EndUpdate.
				this.OnDataAxisDimensionsChanged(axisType, this.ShouldDrillUpAllMembers);
			} 
			else 
			{
				if (axisType == DataAxisType.Categorical) 
				{
					this.m_dataAxisDimensionsCategoricalChanged = true;
				}
				else if (axisType == DataAxisType.Series) 
				{
					this.m_dataAxisDimensionsSeriesChanged = true;
				}
				else if (axisType == DataAxisType.Slicer) 
				{
					this.m_dataAxisDimensionsSlicerChanged = true;
				}
			}
			return;
		}

		/// <summary>
		/// Trigger for DataAxisDimensionsChanged event that optionally drills up all members on the axis first.
		/// </summary>
		public void OnDataAxisDimensionsChanged(DataAxisType axisType, bool drillUpAll)
		{
			if (drillUpAll)
			{  
				// Drilled members are removed without reloading. The caller decides whether to
				// query.
				this.DrillUpAllMembersByType(axisType, false);
			}

			if (this.DataAxisDimensionsChanged != null)
			{
				this.DataAxisDimensionsChanged(this, new DataAxisDimensionsChangedEventArgs(axisType));
			}
		}

		public delegate void DataAxisDimensionsChangedEventHandler(object sender,DataAxisDimensionsChangedEventArgs e);

        #endregion

		/// <summary>
		/// Call from DataProvider when it wants to notify the manager that it has a new cellset.
		/// This is mainly used for Asynchronous operations.
		/// </summary>
		public void UpdateCellSetFromDataProvider()
		{
			this.LoadCubesInfo(false);
			if (this.m_dataProvider != null) 
			{
				// The cell set is taken from the provider, not from a return value. This lets a
				// provider push results it fetched in the background.
				this.m_cellSet = this.m_dataProvider.CurrentCellSet;
				this.UpdateMemberMetadata(this.m_cellSet);
			}
			this.OnCellSetChanged();
		}

		#region toolbar interface methods

		/// <summary>
		/// Notify olap manager toolbar client that some of the UI elements has been chaged -> reload commands
		/// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void RegisterToolbarClient(IToolbarClient client)
		{
			if (!m_toolbarClients.Contains(client)) 
			{
				this.m_toolbarClients.Add(client);

				// bind to singleton containder instance 
				// -> contained only if only command belong to the toolbar control
				if (client is IToolbarControl) 
				{
					// Unregistering right after adding takes out any toolbar control registered
					// before, so at most one can be held. It also takes this client back out of
					// the client list.
					this.UnRegisterToolbarClient(client);
					this.m_container.AddService(typeof(IToolbarControl), client);
				}

				ToolbarSettings.Invalidate();
			}
		}

		/// <summary>
		/// Notify olap manager toolbar that some of the UI elements has been chaged -> reload commands
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UnRegisterToolbarClient(IToolbarClient client)
		{
			this.m_toolbarClients.Remove(client);

			// remove singleton from dictionary -> only if present
			if (client is IToolbarControl) 
			{
				this.m_container.RemoveService(typeof(IToolbarControl));
			}

			ToolbarSettings.Invalidate();
		}

		#endregion		

		#region service provider and service container implementation methods

		/// <summary>
		/// Returns toolbar client list - olap manager either self or subscribes other controls
		/// </summary>
		List<IToolbarClient> ITollbarClientProvider.ToolbarClients
		{
			get 
			{
				List<IToolbarClient> toolbarClients = new List<IToolbarClient>();
				
				foreach (object item in this.m_toolbarClients)
				{
					if (item is IToolbarClient)
					{
						toolbarClients.Add(item as IToolbarClient);
					}
				}

				// The manager itself is always last in the list, after the registered clients.
				if (this != null)
				{
					toolbarClients.Add(this);
				}
				return toolbarClients;

			}
		}

		string IToolbarClient.ToolbarClientID
		{
			get 
			{
				return ((IToolbarClient) ToolbarSettings).ToolbarClientID;
			}
		}

		IEnumerable<ICommand> IToolbarClient.Commands
		{
			get 
			{
				return ((IToolbarClient) ToolbarSettings).Commands;
			}
		}

		int IToolbarClient.GroupOrderBase
		{
			get 
			{
				return ((IToolbarClient) ToolbarSettings).GroupOrderBase;
			}
		}

		bool IToolbarClient.IsChanged
		{
			get 
			{
				return ((IToolbarClient) ToolbarSettings).IsChanged;
			}
			set 
			{
				((IToolbarClient) ToolbarSettings).IsChanged = value;
			}
		}

		/// <summary>
		/// Method that allows user to access services within service container.
		/// </summary>
		/// <seealso cref='TeldaTix.IToolbarClient#ToolbarClientID'/>
		/// <seealso cref='TeldaTix.IToolbarClient#Commands'/>
		/// <seealso cref='TeldaTix.IToolbarClient#GroupOrderBase'/>
		/// <seealso cref='TeldaTix.IToolbarControl'/>
		object IServiceProvider.GetService(Type serviceType)
		{
			return this.m_container.GetService(serviceType);
		}
		
		/// <summary>
		/// Method that allows user to add services to service container.
		/// </summary>
		/// <seealso cref='TeldaTix.IToolbarClient#ToolbarClientID'/>
		/// <seealso cref='TeldaTix.IToolbarClient#Commands'/>
		/// <seealso cref='TeldaTix.IToolbarClient#GroupOrderBase'/>
		/// <seealso cref='TeldaTix.IToolbarControl'/>
		void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback, bool promote)
		{
			this.m_container.AddService(serviceType, callback, promote);
		}

		void IServiceContainer.AddService(Type serviceType, ServiceCreatorCallback callback)
		{
			this.m_container.AddService(serviceType, callback);
		}

		void IServiceContainer.AddService(Type serviceType, object serviceInstance, bool promote)
		{
			this.m_container.AddService(serviceType, serviceInstance, promote);
		}

		void IServiceContainer.AddService(Type serviceType, object serviceInstance)
		{
			this.m_container.AddService(serviceType, serviceInstance);
		}

		void IServiceContainer.RemoveService(Type serviceType, bool promote)
		{
			this.m_container.RemoveService(serviceType, promote);
		}

		void IServiceContainer.RemoveService(Type serviceType)
		{
			this.m_container.RemoveService(serviceType);
		}

		#endregion

        private string GetSortingText(string text, DataAxisType axisType)
		{
			AxisDescriptor axis = this.GetAxisDescriptor(axisType);
			
			string orderText = this.GetLocalizedItem(axis.SortingAndFiltering.SortOrder.ToString()).Text; 
			string axisText = this.GetLocalizedItem(axisType.ToString()).Text; 

			string retStr = text;
			if (retStr.IndexOf("{OrderText}") > -1) 
			{
                retStr = retStr.Replace("{OrderText}", orderText);
			}

			if (retStr.IndexOf("{SortMeasure}") > -1) 
			{
				retStr = retStr.Replace("{SortMeasure}", axis.SortingAndFiltering.SortMeasure);
			}

			if (retStr.IndexOf("{DataText}") > -1) 
			{
				retStr = retStr.Replace("{DataText}", axisText);
			}

			return retStr;
		}

        #region ILocalizableControl implementation

		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public LocalizationParams Parameters
        {
            get
            {
                return new DefaultLocalizationParameters();
            }
        }

        public void SaveLocalization(XmlElement dialogs)
        {
            this.LocalizationManager.SaveLocalization(dialogs, this);
        }

        public string ReplaceLocalizationKeywords(string src, OlapReport report)
        {
            if (src.Contains("{CurrentReportTreeName}"))
            {
                return src.Replace("{CurrentReportTreeName}", report.Name);
            }
            return src;
        }

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OlapManagerStrings LocalizableStrings
        {
            get
            {
                return this.m_localizableStrings;
            }
        }

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MessageStrings Messages
        {
            get
            {
                return this.m_messages;
            }
        }

        public string GetAxisText(DataAxisType dataAxisType)
        {
            return this.GetLocalizedItem(dataAxisType.ToString()).Text;
        }

        #endregion ILocalizableControl implementation

        private class LocalizationInfoComparer : IComparer
        {
            public int Compare(object x, object y)
            {
                LocalizationInfo infoX = (LocalizationInfo)x;
                LocalizationInfo infoY = (LocalizationInfo)y;

                // The lowercase comparison makes the lookup order case-insensitive. Two keys that
                // differ only in case would collide.
                return infoX.Value.ToLower().CompareTo(infoY.Value.ToLower());
            }
        }

        private EventHandler EndLocalizationChanged;

        public void OnLocalized(object sender, EventArgs e)
        {
            if (this.EndLocalizationChanged != null)
            {
                this.EndLocalizationChanged(sender, e);
            }
        }

        internal void AddLocalizedHandler(EventHandler handler)
        {
            this.EndLocalizationChanged += handler;
        }

        internal void RemoveLocalizedHandler(EventHandler handler)
        {
            this.EndLocalizationChanged -= handler;
        }

        public string ReplaceLocalizationKeywords(string src, DataAxisType dataAxisType)
        {
            return this.GetSortingText(src, dataAxisType);
        }

        /// <summary>
        /// Adds image to the image cache of the OlapManager so that it can be reused in any flash based grid.
        /// </summary>
        /// <param name="expression">Expression of the image to store.</param>
        /// <param name="graphicsName">Name for the kpi expression being defined.</param>
        /// <param name="start">Start of valid range.</param>
        /// <param name="end">End of valid range.</param>
        /// <param name="image">Image to use for the range.</param>
        public void AddKpiImage(string expression, string graphicsName, decimal start, decimal end, string image)
        {
            Dictionary<string, KpiImageMap> expressions = null;
            // lowercase it
            expression = expression.ToLower();
            graphicsName = graphicsName.ToLower();
            if (m_kpiImagePatternMapping.ContainsKey(expression))
            {
                expressions = m_kpiImagePatternMapping[expression];
            }
            else
            {
                expressions = new Dictionary<string, KpiImageMap>();
                m_kpiImagePatternMapping[expression] = expressions;
            }

            KpiImageMap set;
            if (expressions.ContainsKey(graphicsName))
            {
                set = expressions[graphicsName];
            }
            else
            {
                set = new KpiImageMap();
                expressions[graphicsName] = set;
            }
           
            KpiRange range = new KpiRange(start, end);
            // A range with the same start and end as an existing one replaces its image.
            set[range] = image;
        }

        /// <summary>
        /// Get the image corresponding to the specified graphics for the given expression.
        /// </summary>
        /// <param name="expression">Kpi expression.</param>
        /// <param name="graphicsName">Name of the Kpi graphics describing the style of the view.</param>
        /// <param name="number">number to get image for.</param>
        /// <returns>Image to display instead of the number.</returns>
        public string GetKpiImage(string expression, string graphicsName, decimal number)
        {
            // lowercase it
            expression = expression.ToLower();
            graphicsName = graphicsName.ToLower();

            if (!m_kpiImagePatternMapping.ContainsKey(expression))
            {
                // return empty value as no image exists
                return string.Empty;
            }

            if (m_kpiImagePatternMapping[expression].ContainsKey(graphicsName))
            {
                // explicit graphics set exists on OlapManager instance
                KpiImageMap set = m_kpiImagePatternMapping[expression][graphicsName];
                return set.GetImageForNumber(number);
            }
            else if (m_kpiImagePatternMapping[expression].Count > 0)
            {
                // we have at least single image set -> return it
                IEnumerator ienum = m_kpiImagePatternMapping[expression].Keys.GetEnumerator();
                ienum.MoveNext();
                return m_kpiImagePatternMapping[expression][(string)ienum.Current].GetImageForNumber(number);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Deletes the views that are cached for the given expression, graphicsName.
        /// </summary>
        /// <param name="expression">Expression used to identify the KPI view.</param>
        /// <param name="graphicsName">Graphics from the KPI definition.</param>
        public void DeleteKpiImages(string expression, string graphicsName)
        {
            // lowercase it
            expression = expression.ToLower();
            graphicsName = graphicsName.ToLower();

            if (!m_kpiImagePatternMapping.ContainsKey(expression))
            {
                return;
            }

            m_kpiImagePatternMapping[expression].Remove(graphicsName);
        }

        /// <summary>
        /// Deletes a particular image from the cached KPI images within the OlapManager.
        /// </summary>
        /// <param name="expression">Expression used to identify the KPI view.</param>
        /// <param name="graphicsName">Graphics from the KPI definition.</param>
        /// <param name="start">Start of valid range.</param>
        /// <param name="end">End of valid range.</param>
        public void DeleteKpiImage(string expression, string graphicsName, decimal start, decimal end)
        {
            // lowercase it
            expression = expression.ToLower();
            graphicsName = graphicsName.ToLower();

            if (!m_kpiImagePatternMapping.ContainsKey(expression))
            {
                return;
            }

            KpiRange range = new KpiRange(start, end);

            // An unknown graphics name throws KeyNotFoundException here. Only a missing expression
            // is skipped quietly.
            if (m_kpiImagePatternMapping[expression][graphicsName].ContainsKey(range))
            {
                m_kpiImagePatternMapping[expression][graphicsName].Remove(range);
            }
        }

        private Dictionary<string, Dictionary<string, KpiImageMap>> m_kpiImagePatternMapping = new Dictionary<string, Dictionary<string, KpiImageMap>>();
	}
}
