/*
 * Drives OlapManager against the sample catalog through the calls a caller makes. It covers
 * connecting and choosing a cube, schema caching, the generated first query, editing axis
 * descriptors, drilling members and levels, sorting and filtering, title text, saving and loading
 * reports, update batching, error events, paging and browser settings. Most tests start from
 * Sales(), which selects the Sales cube so the manager builds its first query and holds a loaded
 * cell set. The helpers then read the descriptors and the current cell set back per axis and
 * compare tuples by their member captions joined with '/'.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dundas.Olap.Data;
using TeldaTix;
using Xunit;
using Tuple = Dundas.Olap.Data.Tuple;

namespace Tests
{
	/// <summary>
	/// OlapManager driven as a caller drives it, on the Sales cube of the sample catalog.
	/// </summary>
	public class OlapManagerTests
	{
		/// <summary>
		/// Categorical is the row axis and Series the column axis; GetAxisText names them "rows"
		/// and "columns".
		/// </summary>
		private const DataAxisType Rows = DataAxisType.Categorical, Cols = DataAxisType.Series, Slicer = DataAxisType.Slicer;
		/// <summary>
		/// The categories in the order the first query returns them.
		/// </summary>
		private static readonly string[] Categories = { "Cars", "Trucks", "SUVs" };

		// The first query of the Sales cube: Product categories on rows, Units Sold on columns.
		private static OlapManager Sales()
		{
			OlapManager m = Sample.Manager();
			// Choosing a cube makes the manager build and run its first query, unless
			// AutoGenerateFirstQuery is turned off.
			m.CurrentCubeName = "Sales";
			return m;
		}

		private static DimensionDescriptor Dim(string name, string level, params string[] members)
		{
			DimensionDescriptor d = new DimensionDescriptor(name, level);
			foreach (string member in members)
			{
				// Keys each member by the last bracketed part of its unique name. For
				// "[Region].[All Regions].[North]", LastIndexOf('[') finds the start of "[North]",
				// Substring gives "North]" and TrimEnd gives "North".
				d.Members.Add(member.Substring(member.LastIndexOf('[') + 1).TrimEnd(']'), member);
			}
			return d;
		}

		/// <summary>
		/// No members are given, so the axis shows every member of the Year level, which the tests
		/// see as 2004 and 2005.
		/// </summary>
		private static DimensionDescriptor Time() => Dim("Time", "[Time].[Year]");

		private static IEnumerable<Tuple> Tuples(OlapManager m, DataAxisType axis)
		{
			// Uses the enum's integer value as the position of the axis in the cell set's Axes.
			return m.GetCurrentData().Axes.Cast<Axis>().ElementAt((int)axis).TupleSet.Cast<Tuple>();
		}

		/// <summary>
		/// Captions run from the outermost dimension inwards, for example "2004/Cars" when Time is
		/// placed before Product.
		/// </summary>
		private static string Text(Tuple t) => string.Join("/", t.Members.Cast<Member>().Select(x => x.Caption));

		private static string[] Captions(OlapManager m, DataAxisType axis) => Tuples(m, axis).Select(Text).ToArray();

		/// <summary>
		/// First throws when no tuple matches, so a tuple missing after a change fails at the
		/// lookup.
		/// </summary>
		private static Tuple Find(OlapManager m, DataAxisType axis, string captions) => Tuples(m, axis).First(t => Text(t) == captions);

		private static string[] Dims(OlapManager m, DataAxisType axis)
		{
			// A named-set descriptor is built with an empty dimension name, so it is reported by
			// its set name instead.
			return m.GetAxisDescriptor(axis).Dimensions.Cast<DimensionDescriptor>().Select(d => d.IsNamedSetUsed ? d.NamedSetName : d.DimensionName).ToArray();
		}

		private static string[] Levels(OlapManager m, DataAxisType axis)
		{
			return m.GetAxisDescriptor(axis).Dimensions.Cast<DimensionDescriptor>().Select(d => d.LevelName).ToArray();
		}

		[Fact]
		public void Connect_ListsCubes_AndAnotherCubeResetsTheAxesWithEvents()
		{
			OlapManager m = Sample.Manager();
			// GetCubesInfo connects on demand, so the manager is not connected until it is called.
			Assert.False(m.IsConnected);
			Assert.Equal(new[] { "Sales", "Service" }, m.GetCubesInfo().Cast<CubeInfo>().Select(c => c.Name));
			Assert.True(m.IsConnected);
			Assert.True(m.SupportsCubes);
			m.CurrentCubeName = "Sales";
			m.AddAxisDimensionDescriptor(Cols, Time());
			List<string> events = new List<string>();
			m.CurrentCubeChanged += (s, e) => events.Add("cube");
			m.DataSchemaChanged += (s, e) => events.Add("schema");
			m.DataAxisDimensionsChanged += (s, e) => events.Add(e.AxisType.ToString());

			// Setting the same cube twice raises events only once. The switch clears the three
			// axes, each raising DataAxisDimensionsChanged, before the cube and schema change
			// events.
			m.CurrentCubeName = "Service";
			m.CurrentCubeName = "Service";

			Assert.Equal(new[] { "Categorical", "Series", "Slicer", "cube", "schema" }, events);
			Assert.Equal(new[] { "Region" }, Dims(m, Rows));
			// The new cube gets its own first query, here Region on rows and its measure on
			// columns.
			Assert.Equal(new[] { "North", "South" }, Captions(m, Rows));
			Assert.Equal(new[] { "Repair Orders" }, Captions(m, Cols));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void DataProvider_AlreadyConnected_LoadsTheFirstCubeAtOnce(bool open)
		{
			var provider = Sample.Provider();
			if (open)
			{
				provider.Open();
			}
			OlapManager m = new OlapManager { DataProvider = provider };
			// An opened provider makes the manager load the first cube as soon as it is assigned;
			// an unopened one leaves the cube name empty and the axes bare.
			Assert.Equal(open ? "Sales" : "", m.CurrentCubeName);
			Assert.Equal(open ? new[] { "Product" } : new string[0], Dims(m, Rows));
		}

		[Fact]
		public void Schema_IsCachedPerCube_ReloadedAndShown()
		{
			OlapManager m = Sample.Manager();
			int changes = 0;
			m.DataSchemaChanged += (s, e) => changes++;
			// With no cube chosen, asking for the schema connects and selects the first cube,
			// Sales.
			CubeDataSchema sales = m.GetDataSchema();
			Assert.Equal("Sales", m.CurrentCubeName);
			Assert.Equal(new[] { "Units Sold", "Revenue", "Sales Target" }, sales.Measures.Cast<Measure>().Select(x => x.Caption));
			// Naming a cube loads its schema without changing the current cube; both schemas are
			// then served from the cache as the same instances.
			CubeDataSchema service = m.GetDataSchema("Service");
			Assert.Equal(new[] { "Repair Orders", "Labor Hours" }, service.Measures.Cast<Measure>().Select(x => x.Name));
			Assert.Same(sales, m.GetDataSchema());
			Assert.Same(service, m.GetDataSchema("Service"));

			m.ShowData();
			// Loading Sales, fetching Service and showing data together raise a single
			// DataSchemaChanged.
			Assert.Equal(1, changes);
			Assert.Equal(Categories, Captions(m, Rows));

			m.DrillDownMember(Find(m, Rows, "Cars"));
			// ReloadDataSchema builds a new schema for the current cube, drops other cubes' cached
			// schemas, raises the change event again and undoes drill-downs, so the rows return to
			// the bare categories.
			m.ReloadDataSchema();
			Assert.Equal(2, changes);
			Assert.NotSame(sales, m.GetDataSchema());
			Assert.False(m.DataSchemaCacheObject.ContainsKey("Service"));
			Assert.False(m.HasDrilledDownMembers());
			Assert.Equal(Categories, Captions(m, Rows));

			// A cache handed to another manager spares it the provider.
			OlapManager other = new OlapManager { AutoGenerateFirstQuery = false, DataSchemaCacheObject = m.DataSchemaCacheObject };
			other.CurrentCubeName = "Sales";
			Assert.Same(m.GetDataSchema(), other.GetDataSchema());
		}

		[Fact]
		public void FirstQuery_MeasureOnSeries_DefaultDimensionOnCategorical_SchemaMembers()
		{
			OlapManager m = Sales();
			Assert.Equal(new[] { "Product" }, Dims(m, Rows));
			Assert.Equal(new[] { "[Product].[Category]" }, Levels(m, Rows));
			Assert.Equal(new[] { "Measures" }, Dims(m, Cols));
			// The first query puts the default dimension at its default level on rows and a single
			// measure on columns.
			Assert.Equal(new[] { "[Measures].[Units]" }, m.GetAxisDescriptor(Cols).Dimensions[0].Members.Cast<DimensionMemberDescriptor>().Select(x => x.MemberUniqueName));
			Assert.Equal(Categories, Captions(m, Rows));
			Assert.Equal(new[] { "Units Sold" }, Captions(m, Cols));
			// Once the schema has the level's members (as a dimension browser loads them), the tuples carry those.
			Level category = m.GetDataSchema().FindLevelByUniqueName("[Product].[Category]");
			Assert.Equal(Categories, category.Members.Cast<Member>().Select(x => x.Name));
			CellSet data = m.GetCurrentData();
			// After UpdateMemberMetadata, the row tuples' members equal the level's members in
			// order.
			m.UpdateMemberMetadata(data);
			Assert.Equal(category.Members.Cast<Member>(), Tuples(m, Rows).Select(t => t.Members[0]));
		}

		[Fact]
		public void FirstQuery_NotGenerated_LeavesAxesEmpty()
		{
			OlapManager m = new OlapManager { AutoGenerateFirstQuery = false, DataProvider = Sample.Provider() };
			m.CurrentCubeName = "Sales";
			Assert.Empty(Dims(m, Rows));
			Assert.Empty(Dims(m, Cols));
			// With no first query there is no cell set at all, not an empty one.
			Assert.Null(m.GetCurrentData());
		}

		[Fact]
		public void Axes_AddSetRemovePivotAndNamedSet()
		{
			OlapManager m = Sales();
			m.AddAxisDimensionDescriptor(Cols, Time());
			// A dimension added to an axis goes after the ones already there, so Time sits inside
			// Measures.
			Assert.Equal(new[] { "Units Sold/2004", "Units Sold/2005" }, Captions(m, Cols));
			// Index 0 puts Region outermost; SetAxisDimensionDescriptor then replaces the Region
			// descriptor on that axis instead of adding a second one.
			m.AddAxisDimensionDescriptor(Rows, Dim("Region", "[Region].[Region]", "[Region].[All Regions].[North]"), 0);
			Assert.Equal(new[] { "North/Cars", "North/Trucks", "North/SUVs" }, Captions(m, Rows));
			m.SetAxisDimensionDescriptor(Rows, Dim("Region", "[Region].[Region]", "[Region].[All Regions].[West]"));
			Assert.Equal(new[] { "West/Cars", "West/Trucks", "West/SUVs" }, Captions(m, Rows));

			// Moving Time to rows takes it off columns, because a dimension sits on only one axis.
			m.AddAxisDimensionDescriptor(Rows, Time());
			Assert.Equal(new[] { "Measures" }, Dims(m, Cols));
			Assert.Equal(new[] { "Region", "Product", "Time" }, Dims(m, Rows));
			// Removal matches on the dimension name, so a fresh descriptor naming Product is
			// enough.
			m.RemoveAxisDimensionDescriptor(new DimensionDescriptor("Product"));
			Assert.Equal(new[] { "West/2004", "West/2005" }, Captions(m, Rows));

			// PivotData swaps the row and column descriptors.
			m.PivotData();
			Assert.Equal(new[] { "West/2004", "West/2005" }, Captions(m, Cols));
			Assert.Equal(new[] { "Units Sold" }, Captions(m, Rows));

			m.AddAxisDimensionDescriptor(Rows, new DimensionDescriptor(string.Empty) { NamedSetName = "Cars and Trucks" });
			// A named set added to rows is crossed after the measures already there.
			Assert.Equal(new[] { "Units Sold/Cars", "Units Sold/Trucks" }, Captions(m, Rows));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void Axes_NamedSetTakesThePlaceOfItsDimensionOrOfASetOnIt(bool setFirst)
		{
			OlapManager m = Sales();
			if (setFirst)
			{
				m.AddAxisDimensionDescriptor(Rows, new DimensionDescriptor(string.Empty) { NamedSetName = "Cars and Trucks" });
			}
			// The named set on columns removes Product from rows and also the other named set
			// placed there, so the rows end up empty in both cases.
			m.AddAxisDimensionDescriptor(Cols, new DimensionDescriptor(string.Empty) { NamedSetName = "Top Models" });
			Assert.Empty(Dims(m, Rows));
			Assert.Equal(new[] { "Measures", "Top Models" }, Dims(m, Cols));
		}

		[Fact]
		public void Axes_MeasuresAndKpisReplaceEachOther()
		{
			OlapManager m = Sales();
			// The Kpis pseudo-dimension takes the place of Measures on columns.
			m.AddAxisDimensionDescriptor(Cols, Dim(OlapManager.KpisName, "", "[Measures].[Revenue]"));
			Assert.Equal(new[] { "Kpis" }, Dims(m, Cols));
			Assert.Equal(new[] { "Revenue" }, Captions(m, Cols));

			// Measures added to rows removes Kpis from columns, so the column axis is left empty.
			m.AddAxisDimensionDescriptor(Rows, Dim("Measures", "", "[Measures].[Units]"));
			Assert.Equal(new[] { "Product", "Measures" }, Dims(m, Rows));
			Assert.Empty(Dims(m, Cols));
		}

		[Fact]
		public void Axes_MeasuresAddedBesideMeasures_KeepTheOldOnesAfterTheNew()
		{
			OlapManager m = Sales();
			m.AddAxisDimensionDescriptor(Cols, Dim("Measures", "", "[Measures].[Revenue]"));
			// Measures added where Measures already is merges the members: the new one comes
			// first, followed by the members already there.
			Assert.Equal(new[] { "Revenue", "Units Sold" }, Captions(m, Cols));
		}

		[Theory]
		[InlineData(0, "Product,Region,Time", 0)]
		[InlineData(2, "Region,Product,Time", 1)]
		public void Axes_DescriptorMovedOnItsOwnAxis(int index, string expected, int events)
		{
			OlapManager m = Sales();
			m.AddAxisDimensionDescriptor(Rows, Dim("Region", "[Region].[Region]"));
			m.AddAxisDimensionDescriptor(Rows, Time());
			int raised = 0;
			m.DataAxisDimensionsChanged += (s, e) => raised++;
			// Product is re-added to its own axis. At index 0 it is already in place and no event
			// is raised. Index 2 is counted against the list before the move, so Product lands
			// between Region and Time and one event is raised.
			m.AddAxisDimensionDescriptor(Rows, m.GetAxisDescriptor(Rows).Dimensions[0], index);
			Assert.Equal(expected, string.Join(",", Dims(m, Rows)));
			Assert.Equal(events, raised);
		}

		[Fact]
		public void Drill_MemberDownAndUp()
		{
			OlapManager m = Sales();
			Tuple cars = Find(m, Rows, "Cars");
			Assert.False(m.IsMemberDrilledDown(cars));
			Assert.True(m.CanDrillDownMembers());
			// Drilling down inserts the children right after the drilled member and leaves the
			// other categories in place.
			m.DrillDownMember(cars);
			Assert.Equal(new[] { "Cars", "Coupe", "Sedan", "Wagon", "Trucks", "SUVs" }, Captions(m, Rows));
			Assert.True(m.IsMemberDrilledDown(Find(m, Rows, "Cars")));
			Assert.True(m.HasDrilledDownMembers());

			// Tuples are found again after each load, since every load builds a new cell set.
			m.DrillUpMember(Find(m, Rows, "Cars"));
			Assert.Equal(Categories, Captions(m, Rows));
			Assert.False(m.HasDrilledDownMembers());
			m.DrillDownMember(Find(m, Rows, "Cars"));
			Assert.Equal(6, Captions(m, Rows).Length);
		}

		[Fact]
		public void Drill_UnderOneOuterMember_ShowsTheChildrenThereOnly()
		{
			OlapManager m = Sales();
			m.AddAxisDimensionDescriptor(Rows, Time(), 0);
			// Only the tuple under 2004 is expanded; the Cars tuple under 2005 stays collapsed.
			m.DrillDownMember(Find(m, Rows, "2004/Cars"));
			Assert.Equal(new[] { "2004/Cars", "2004/Coupe", "2004/Sedan", "2004/Wagon", "2004/Trucks", "2004/SUVs", "2005/Cars", "2005/Trucks", "2005/SUVs" }, Captions(m, Rows));
		}

		// Cars stays expanded under 2004 while All Products is collapsed and expanded again; the
		// paths rebuilt for its children leave 2004 on its own undrilled.
		[Fact]
		public void Drill_DownAgainOverADeeperExpandedTuple_MarksNoOuterMember()
		{
			OlapManager m = Sales();
			m.SetAxisDimensionDescriptor(Rows, Dim("Product", "", "[Product].[All Products]"));
			m.AddAxisDimensionDescriptor(Rows, Time(), 0);
			m.DrillDownMember(Find(m, Rows, "2004/All Products"));
			m.DrillDownMember(Find(m, Rows, "2004/Cars"));
			m.DrillUpMember(Find(m, Rows, "2004/All Products"));
			m.DrillDownMember(Find(m, Rows, "2004/All Products"));
			Assert.Equal(new[] { "2004/All Products", "2004/Cars", "2004/Trucks", "2004/SUVs", "2005/All Products" }, Captions(m, Rows));
			// Removing Product leaves Time alone on rows, and no outer member has been marked
			// drilled by the earlier drills.
			m.RemoveAxisDimensionDescriptor(m.GetAxisDescriptor(Rows).Dimensions[1]);
			Assert.False(m.IsMemberDrilledDown(Find(m, Rows, "2004")));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void Drill_UpAllMembers_OnAllAxesOrOne(bool rowsOnly)
		{
			OlapManager m = Sales();
			m.AddAxisDimensionDescriptor(Cols, Time());
			m.DrillDownMember(Find(m, Rows, "Cars"));
			// Columns grow from two tuples to six once the 2004 tuple is drilled.
			m.DrillDownMember(Find(m, Cols, "Units Sold/2004"));
			Assert.Equal(6, Captions(m, Cols).Length);
			if (rowsOnly)
			{
				m.DrillUpAllMembers(Rows);
			}
			else
			{
				m.DrillUpAllMembers();
			}
			Assert.Equal(Categories, Captions(m, Rows));
			// Passing an axis limits the drill-up to it, so the column drill and
			// HasDrilledDownMembers survive only in that case.
			Assert.Equal(rowsOnly ? 6 : 2, Captions(m, Cols).Length);
			Assert.Equal(rowsOnly, m.HasDrilledDownMembers());
		}

		[Fact]
		public void Drill_Level_MovesOneLevel_StopsAboveAll_RefusesUnknownDimension()
		{
			OlapManager m = Sales();
			// Drilling up stops at the top named level and returns false instead of moving to the
			// All level.
			Assert.False(m.DrillUpLevel("Product"));
			Assert.True(m.DrillDownLevel("Product"));
			// Drilling a level moves the whole axis one level down, showing every model; at the
			// lowest level a further drill returns false.
			Assert.Equal(new[] { "Coupe", "Sedan", "Wagon", "Pickup", "Van", "Compact SUV", "Large SUV" }, Captions(m, Rows));
			Assert.False(m.DrillDownLevel("Product"));
			Assert.True(m.DrillUpLevel("Product"));
			Assert.Equal(Categories, Captions(m, Rows));
			// Region has no descriptor on any axis here, and asking to drill it throws.
			Assert.Throws<ArgumentException>(() => m.DrillDownLevel("Region"));
		}

		[Theory]
		[InlineData(MemberSortOrder.Descending, false, true)]
		[InlineData(MemberSortOrder.BreakHierarchyDesc, false, false)]
		[InlineData(MemberSortOrder.None, true, false)]
		public void Drill_NotOfferedWhenAnAxisBreaksTheHierarchy(MemberSortOrder order, bool topBreaks, bool expected)
		{
			OlapManager m = Sales();
			MemberSortingAndFiltering sf = m.GetAxisDescriptor(Cols).SortingAndFiltering;
			// Each row sets TopN on columns. Drilling is offered only when neither the sort order
			// nor the top/bottom filter breaks the hierarchy.
			sf.SortOrder = order;
			sf.FilterTopBottomType = FilterTopBottomType.TopN;
			sf.FilterTopBottomBreaksHierarchy = topBreaks;
			Assert.Equal(expected, m.CanDrillDownMembers());
		}

		[Fact]
		public void SortFilterTopBottom_ShapeTheRowsOfTheNextLoad()
		{
			OlapManager m = Sales();
			MemberSortingAndFiltering sf = m.GetAxisDescriptor(Rows).SortingAndFiltering;
			sf.SortOrder = MemberSortOrder.Ascending;
			sf.SortMeasure = "[Measures].[Units]";
			// The settings are read when the data next loads, not when they are changed.
			m.LoadData();
			Assert.Equal(new[] { "SUVs", "Trucks", "Cars" }, Captions(m, Rows));
			sf.FilterCondition = FilterCondition.GreaterThan;
			sf.FilterMeasure = "[Measures].[Units]";
			sf.FilterValue = "100";
			m.LoadData();
			// The filter applies on top of the sort, removing SUVs while keeping the ascending
			// order of the rest.
			Assert.Equal(new[] { "Trucks", "Cars" }, Captions(m, Rows));
			sf.FilterTopBottomType = FilterTopBottomType.TopN;
			sf.FilterTopBottomMeasure = "[Measures].[Revenue]";
			sf.FilterTopBottomValue = "1";
			m.LoadData();
			// TopN 1 by Revenue keeps a single row after the other two settings are applied.
			Assert.Equal(new[] { "Cars" }, Captions(m, Rows));
		}

		[Fact]
		public void SortByUnknownMeasure_ReachesErrorDetected()
		{
			OlapManager m = Sales();
			CellSet before = m.GetCurrentData();
			Exception seen = null;
			// Setting Handled stops the error being thrown from LoadData.
			m.ErrorDetected += (s, e) => { seen = e.ErrorException; e.Handled = true; };
			m.GetAxisDescriptor(Rows).SortingAndFiltering.SortOrder = MemberSortOrder.Descending;
			m.GetAxisDescriptor(Rows).SortingAndFiltering.SortMeasure = "[Measures].[Profit]";
			m.LoadData();
			Assert.IsType<ArgumentException>(seen);
			Assert.Contains("[Measures].[Profit]", seen.Message);
			// The failed load leaves the previous cell set as current.
			Assert.Same(before, m.GetCurrentData());
		}

		[Theory]
		[InlineData("{GetMeasures}", "Revenue and Units Sold")]
		[InlineData("{GetDataAxisText}", "Sales Region by Time in Product")]
		[InlineData("{GetDataAxisTextOnSeries}", "Sales Region")]
		[InlineData("{GetDataAxisTextOnCategorical}", "Time in Product")]
		[InlineData("{GetDataAxisTextOnSlicer}", "Product = Altamira")]
		[InlineData("{GetNonMeasures}", "Region in Year in Category")]
		[InlineData("{GetNonMeasuresOnCategorical}", "Year in Category")]
		[InlineData("{GetNonMeasuresOnSeries}", "Region")]
		[InlineData("{GetNonMeasuresOnSlicer}", "Brand")]
		[InlineData("{GetSortingAndFilteringText}{GetSortingText}{GetFilteringText}{GetFilteringTopBottomText}", "")]
		public void Title_EachToken(string format, string expected)
		{
			OlapManager m = Sales();
			// With the setting on, Product's Brand hierarchy can go to the slicer while its
			// Category level stays on rows.
			m.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis = true;
			m.AddAxisDimensionDescriptor(Rows, Time());
			m.AddAxisDimensionDescriptor(Cols, Dim("Measures", "", "[Measures].[Revenue]"));
			m.AddAxisDimensionDescriptor(Cols, Dim("Region", "[Region].[Region]"));
			m.AddAxisDimensionDescriptor(Slicer, Dim("Product", "[Product].[Brand].[Brand]", "[Product].[Brand].[All Brands].[Altamira]"));
			// The angle brackets check that each token is replaced in place and the text around it
			// is kept. In the last row nothing is sorted or filtered, so all four tokens expand to
			// nothing.
			Assert.Equal("<" + expected + ">", m.GetDataTitle("<" + format + ">"));
		}

		[Fact]
		public void Title_SortingFilteringAndTopBottomTexts_CarryTheirMeasuresValuesAndAxes()
		{
			OlapManager m = Sales();
			MemberSortingAndFiltering rows = m.GetAxisDescriptor(Rows).SortingAndFiltering, cols = m.GetAxisDescriptor(Cols).SortingAndFiltering;
			rows.SortOrder = MemberSortOrder.Ascending;
			rows.SortMeasure = "[Measures].[Units]";
			rows.FilterTopBottomType = FilterTopBottomType.BottomN;
			rows.FilterTopBottomMeasure = "[Measures].[Revenue]";
			rows.FilterTopBottomValue = "2";
			cols.FilterCondition = FilterCondition.Between;
			cols.FilterMeasure = "[Measures].[Sales Target]";
			cols.FilterValue = "1500";
			cols.FilterValue2 = "2500";
			Assert.Equal("rows", m.GetAxisText(Rows));
			Assert.Equal("columns", m.GetAxisText(Cols));
			// When given an axis, ReplaceLocalizationKeywords fills the sort keywords from that
			// axis's settings.
			Assert.Equal("Ascending|[Measures].[Units]|rows", m.ReplaceLocalizationKeywords("{OrderText}|{SortMeasure}|{DataText}", Rows));
			// When given a report, it fills {CurrentReportTreeName} from the report's name.
			Assert.Equal("Report Sales", m.ReplaceLocalizationKeywords("Report {CurrentReportTreeName}", new OlapReport { Name = "Sales" }));

			string sort = m.GetSortingText(Rows), filter = m.GetFilteringText(Cols), topBottom = m.GetFilteringTopBottomText(Rows);
			Assert.Contains("[Measures].[Units]", sort);
			Assert.Contains("Ascending", sort);
			Assert.Contains("rows", sort);
			Assert.Contains("[Measures].[Sales Target]", filter);
			Assert.Contains("1500", filter);
			Assert.Contains("2500", filter);
			Assert.Contains("2", topBottom);
			Assert.Contains("[Measures].[Revenue]", topBottom);
			Assert.Contains("rows", topBottom);
			// Each text is empty for an axis with nothing of its kind set.
			Assert.Equal("", m.GetSortingText(Cols) + m.GetFilteringText(Rows) + m.GetFilteringTopBottomText(Cols));
			Assert.Equal(sort + "|" + filter + "|" + topBottom, m.GetDataTitle("{GetSortingText}|{GetFilteringText}|{GetFilteringTopBottomText}"));
			// The combined text joins the top/bottom, filter and sort texts with single spaces, in
			// that order.
			Assert.Equal(topBottom + " " + filter + " " + sort, m.GetSortingAndFilteringText());

			cols.FilterCondition = FilterCondition.GreaterThanOrEqualTo;
			// Called with no axis, GetFilteringText still picks up the column filter, now shown
			// with its ">=" operator.
			Assert.Contains(">= 1500", m.GetFilteringText());
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void Reports_SavedAndLoaded_KeepAxesMembersAndExpandedTuples(bool viaFile)
		{
			OlapManager m = Sales();
			m.AddAxisDimensionDescriptor(Cols, Time());
			m.DrillDownMember(Find(m, Rows, "Cars"));
			m.OlapReports.Add(new OlapReport { CubeName = "Service" });
			int updates = 0;
			// Saving raises CurrentOlapReportUpdate once for the current report, before the
			// reports are written.
			m.CurrentOlapReportUpdate += (s, e) => { Assert.Same(m.CurrentOlapReport, e.OlapReport); updates++; };
			OlapManager copy = Sample.Manager();
			if (viaFile)
			{
				string path = Path.GetTempFileName();
				m.SaveReports(path);
				copy.LoadReports(path);
				File.Delete(path);
			}
			else
			{
				MemoryStream stream = new MemoryStream();
				m.SaveReports(stream);
				// The bytes are copied into a new stream that starts at position 0, because the
				// saved stream is left positioned at its end.
				copy.LoadReports(new MemoryStream(stream.ToArray()));
			}
			Assert.Equal(1, updates);
			// The added report was named "Report1" when it was added; the copy applies the first
			// report, with its cube, axes and expanded tuples.
			Assert.Equal(new[] { m.CurrentOlapReport.Name, "Report1" }, copy.OlapReports.Cast<OlapReport>().Select(r => r.Name));
			Assert.Equal("Sales", copy.CurrentCubeName);
			Assert.Equal(m.CurrentOlapReport.ExpandedTuples, copy.CurrentOlapReport.ExpandedTuples);
			Assert.Equal(new[] { "Cars", "Coupe", "Sedan", "Wagon", "Trucks", "SUVs" }, Captions(copy, Rows));
			Assert.Equal(new[] { "Units Sold/2004", "Units Sold/2005" }, Captions(copy, Cols));
		}

		[Fact]
		public void Reports_UnnamedAreNumbered_DuplicatesRefused_FoundByNameAndIndex()
		{
			OlapManager m = new OlapManager();
			OlapReport first = new OlapReport(), second = new OlapReport();
			m.OlapReports.Add(first);
			m.OlapReports.Add(second);
			// Unnamed reports are numbered as they are added.
			Assert.Equal("Report1", first.Name);
			Assert.Equal("Report2", second.Name);
			// A name already in the collection is refused.
			Assert.Throws<InvalidOperationException>(() => m.OlapReports.Add(new OlapReport { Name = "Report1" }));
			Assert.Same(second, m.OlapReports.FindByName("Report2"));
			Assert.Null(m.OlapReports.FindByName("Report3"));
			// The name indexer throws for an unknown name, whereas FindByName returns null.
			Assert.Same(second, m.OlapReports["Report2"]);
			Assert.Same(first, m.OlapReports[1]);
			Assert.Throws<InvalidOperationException>(() => m.OlapReports["Report3"]);
			OlapReport replacement = new OlapReport { Name = "Report2" };
			// Setting a report by name replaces the entry at that name's position.
			m.OlapReports["Report2"] = replacement;
			Assert.Same(replacement, m.OlapReports[2]);
		}

		[Fact]
		public void Reports_WrongRootElement_ThrowsFormatException()
		{
			OlapManager m = new OlapManager();
			// Each loader checks the root element and throws FormatException when it is not the
			// one it expects.
			Assert.Throws<FormatException>(() => m.LoadReports(new MemoryStream(Encoding.UTF8.GetBytes("<OlapReport Name=\"A\"/>"))));
			Assert.Throws<FormatException>(() => new OlapReport().LoadReport(new MemoryStream(Encoding.UTF8.GetBytes("<ReportList/>"))));
		}

		[Fact]
		public void Reports_NodeThatFails_LeavesLaterLoadsRunning()
		{
			OlapManager m = Sales();
			// A report node that fails throws FormatException, but the manager still runs later
			// loads: the next axis change gives two years times three categories.
			Assert.Throws<FormatException>(() => m.LoadReports(new MemoryStream(Encoding.UTF8.GetBytes("<ReportList><OlapReport Bogus=\"1\"/></ReportList>"))));
			m.AddAxisDimensionDescriptor(Rows, Time(), 0);
			Assert.Equal(6, Captions(m, Rows).Length);
		}

		[Fact]
		public void Report_SaveReportAndLoadReport_DriveAnotherManagerToTheSameData()
		{
			OlapManager m = Sales();
			m.DrillDownMember(Find(m, Rows, "Trucks"));
			MemoryStream stream = new MemoryStream();
			m.CurrentOlapReport.SaveReport(stream);
			OlapReport report = new OlapReport();
			// A single saved report carries its cube name and expanded tuples.
			report.LoadReport(new MemoryStream(stream.ToArray()));
			Assert.Equal("Sales", report.CubeName);
			Assert.Equal(m.CurrentOlapReport.ExpandedTuples, report.ExpandedTuples);
			OlapManager copy = Sample.Manager();
			// Applying the report to a fresh manager reproduces the drilled rows.
			copy.SetCurrentOlapReport(report);
			Assert.Equal(new[] { "Cars", "Trucks", "Pickup", "Van", "SUVs" }, Captions(copy, Rows));
		}

		[Fact]
		public void Reports_SetCurrentThenRevert_RestoresTheAppliedReport()
		{
			OlapManager m = Sales();
			OlapReport report = new OlapReport { Name = "Regions", CubeName = "Sales" };
			report.AxisDescriptorCategorical.Dimensions.Add(Dim("Region", "[Region].[Region]"));
			report.AxisDescriptorSeries.Dimensions.Add(Dim("Measures", "", "[Measures].[Revenue]"));
			int changes = 0;
			// SetCurrentOlapReport and RevertToOriginalReport each raise CurrentOlapReportChanged
			// once with the report.
			m.CurrentOlapReportChanged += (s, e) => { Assert.Same(report, e.OlapReport); changes++; };
			m.SetCurrentOlapReport(report);
			Assert.Same(report, m.CurrentOlapReport);
			Assert.Equal(new[] { "North", "South", "East", "West" }, Captions(m, Rows));
			m.AddAxisDimensionDescriptor(Rows, Time());
			// Four regions crossed with two years give eight rows.
			Assert.Equal(8, Captions(m, Rows).Length);
			m.CurrentOlapReport.Name = "My regions";

			// Reverting restores the axes as they were when the report was applied, but keeps the
			// report's new name.
			m.RevertToOriginalReport();
			Assert.Equal(new[] { "Region" }, Dims(m, Rows));
			Assert.Equal(new[] { "North", "South", "East", "West" }, Captions(m, Rows));
			Assert.Equal("My regions", m.CurrentOlapReport.Name);
			Assert.Equal(2, changes);
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void Reports_ReadOnlyReportIsEditedAsACopy(bool readOnly)
		{
			OlapManager m = Sales();
			OlapReport report = new OlapReport { Name = "Fixed", CubeName = "Sales", ReadOnly = readOnly };
			report.AxisDescriptorCategorical.Dimensions.Add(Dim("Region", "[Region].[Region]"));
			m.SetCurrentOlapReport(report);
			m.AddAxisDimensionDescriptor(Rows, Time());
			// Edits to a read-only report go to a copy and leave the report's own descriptors
			// untouched; otherwise the report itself gains the new dimension.
			Assert.Equal(readOnly ? 1 : 2, report.AxisDescriptorCategorical.Dimensions.Count);
			Assert.Equal(new[] { "Region", "Time" }, Dims(m, Rows));
		}

		[Fact]
		public void Batch_HoldsEventsAndQueriesUntilTheOutermostEndUpdate()
		{
			OlapManager m = Sales();
			CellSet before = m.GetCurrentData();
			List<string> events = new List<string>();
			m.DataAxisDimensionsChanged += (s, e) => events.Add(e.AxisType.ToString());
			m.CellSetChanged += (s, e) => events.Add("cells");
			m.BeginUpdate();
			m.BeginUpdate();
			// The second Time descriptor replaces the Quarter one, so the rows end up crossed with
			// years.
			m.AddAxisDimensionDescriptor(Rows, Dim("Time", "[Time].[Quarter]"));
			m.AddAxisDimensionDescriptor(Rows, Time());
			m.LoadData();
			// The inner EndUpdate releases nothing, and the current cell set stays as it was.
			m.EndUpdate();
			Assert.Empty(events);
			Assert.Same(before, m.GetCurrentData());

			m.EndUpdate();
			// The outermost EndUpdate raises a single axis event for both additions and no
			// CellSetChanged; the data loads on the next LoadData.
			Assert.Equal(new[] { "Categorical" }, events);
			m.LoadData();
			Assert.Equal(new[] { "Categorical", "cells" }, events);
			Assert.Equal(new[] { "Cars/2004", "Cars/2005" }, Captions(m, Rows).Take(2));
		}

		[Theory]
		[InlineData(false, false)]
		[InlineData(true, false)]
		[InlineData(true, true)]
		public void ErrorDetected_HandledSwallowsTheError_OtherwiseItIsThrown(bool subscribe, bool handle)
		{
			OlapManager m = new OlapManager();
			Exception seen = null;
			if (subscribe)
			{
				m.ErrorDetected += (s, e) => { seen = e.ErrorException; e.Handled = handle; };
			}
			if (handle)
			{
				// With no provider, GetCubesInfo fails with InvalidOperationException. A handler
				// that sets Handled makes it return null instead, while an unhandled report is
				// still thrown.
				Assert.Null(m.GetCubesInfo());
			}
			else
			{
				Assert.Throws<InvalidOperationException>(() => m.GetCubesInfo());
			}
			Assert.Equal(subscribe, seen is InvalidOperationException);
		}

		[Fact]
		public void Paging_CutsTheAxes_AndAnAxisChangeGoesBackToTheFirstPage()
		{
			OlapManager m = Sales();
			m.AddAxisDimensionDescriptor(Cols, Time());
			// Page indexes start at 0. Categorical size 2, index 1 leaves only the third category,
			// SUVs, and Series size 1, index 1 leaves the second column.
			m.CellSetPaging.CategoricalPageSize = 2;
			m.CellSetPaging.CategoricalPageIndex = 1;
			m.CellSetPaging.SeriesPageSize = 1;
			m.CellSetPaging.SeriesPageIndex = 1;
			m.LoadData();
			Assert.Equal(new[] { "SUVs" }, Captions(m, Rows));
			Assert.Equal(new[] { "Units Sold/2005" }, Captions(m, Cols));

			// A change on rows sends the categorical paging back to page 0, while the series
			// paging keeps its page.
			m.AddAxisDimensionDescriptor(Rows, Dim("Region", "[Region].[Region]"));
			Assert.Equal(0, m.CellSetPaging.CategoricalPageIndex);
			Assert.Equal(new[] { "Cars/North", "Cars/South" }, Captions(m, Rows));
			Assert.Equal(new[] { "Units Sold/2005" }, Captions(m, Cols));
		}

		[Theory]
		[InlineData(true, true, true)]
		[InlineData(true, false, false)]
		[InlineData(false, true, false)]
		public void CubeBrowserSettings_MultipleSlicerMembers_NeedTheSettingAndTheProvider(bool provider, bool allow, bool expected)
		{
			OlapManager m = provider ? Sample.Manager() : new OlapManager();
			m.CubeBrowserSettings.AllowMultipleSlicerMemberSelection = allow;
			// Multiple slicer members are allowed only when the setting is on and the manager has
			// a provider.
			Assert.Equal(expected, m.IsMultipleSlicerMemberSelectionAllowed());
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void CubeBrowserSettings_TwoHierarchiesOfOneDimension_ShareAnAxisOnlyWhenAllowed(bool allow)
		{
			OlapManager m = Sales();
			m.CubeBrowserSettings.AllowMultipleHierarchiesFromSameDimensionOnAxis = allow;
			m.AddAxisDimensionDescriptor(Rows, Dim("Product", "[Product].[Brand].[Brand]"));
			// With the allowance, the Brand hierarchy is added beside the Category level; without
			// it, the new hierarchy replaces the old one.
			Assert.Equal(allow ? new[] { "[Product].[Category]", "[Product].[Brand].[Brand]" } : new[] { "[Product].[Brand].[Brand]" }, Levels(m, Rows));
			Assert.Equal(allow ? new[] { "Cars/Altamira", "Cars/Borealis", "Trucks/Cobalt", "SUVs/Altamira", "SUVs/Cobalt" } : new[] { "Altamira", "Borealis", "Cobalt" }, Captions(m, Rows));

			// Removing by a descriptor that names the Brand level takes off only that hierarchy.
			m.RemoveAxisDimensionDescriptor(Dim("Product", "[Product].[Brand].[Brand]"));
			Assert.Equal(allow ? new[] { "[Product].[Category]" } : new string[0], Levels(m, Rows));
		}
	}
}
