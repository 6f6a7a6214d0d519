/*
 * The library's start: an OlapManager on an AdomdDataProvider browses the sample catalog of the
 * stand-in in stubs/ (or the catalog folder given as the first argument, and the catalog named by
 * the second), drills, sorts, pivots and saves its reports.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dundas.Olap.Data;
using Dundas.Olap.Data.Adomd;
using TeldaTix;
using Tuple = Dundas.Olap.Data.Tuple;

internal static class Program
{
	private static int Main(string[] args)
	{
		// The first argument, when given, is the catalog folder and the second the catalog name;
		// the stub connection reads the file Automotive.xml in the Catalogs folder next to the
		// program when neither is given.
		string folder = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Catalogs");
		string catalog = args.Length > 1 ? args[1] : "Automotive";
		AdomdDataProvider provider = new AdomdDataProvider();
		provider.ConnectionString = "Data Source=" + Path.GetFullPath(folder) + ";Initial Catalog=" + catalog + ";";
		OlapManager manager = new OlapManager();
		bool reported = false;
		int cellSets = 0;
		// Sets reported so that the catch block does not print the same failure a second time when
		// the manager has already reported it through this event.
		manager.ErrorDetected += (sender, e) => { reported = true; Console.Error.WriteLine("Error: " + e.ErrorException.Message); };
		// Counts every CellSetChanged raised from here on; the total is printed after the reports
		// are saved.
		manager.CellSetChanged += (sender, e) => cellSets++;
		try
		{
			manager.DataProvider = provider;
			Console.WriteLine("Catalogs: " + string.Join(", ", provider.GetAvailableCatalogNames()));
			CubeInfoCollection cubes = manager.GetCubesInfo();
			for (int i = 0; i < cubes.Count; i++)
			{
				Console.WriteLine("Cube: " + cubes[i].Name);
			}

			// The first cube listed is used.
			manager.CurrentCubeName = cubes[0].Name;
			Print(manager, "First query");

			// A second dimension on rows (the categorical axis), then the first row drilled down.
			foreach (Dimension dimension in manager.GetDataSchema().Dimensions)
			{
				// Takes the first dimension that is neither the measures dimension nor already on
				// the rows or the columns, then stops with break, so exactly one dimension is
				// added.
				if (dimension.DimensionType != DimensionType.Measures && !OnAnyAxis(manager, dimension.Name))
				{
					manager.AddAxisDimensionDescriptor(DataAxisType.Categorical, new DimensionDescriptor(dimension.Name, dimension.GetDefaultLevel().UniqueName));
					break;
				}
			}
			Print(manager, "Two dimensions on rows");
			manager.DrillDownMember(First(manager.GetCurrentData().Axes));
			Print(manager, "First row drilled down");

			// Rows sorted by the first measure.
			MemberSortingAndFiltering sorting = manager.GetAxisDescriptor(DataAxisType.Categorical).SortingAndFiltering;
			sorting.SortOrder = MemberSortOrder.BreakHierarchyDesc;
			sorting.SortMeasure = manager.GetDataSchema().Measures[0].UniqueName;
			// Runs the query again after the sort order and the sort measure have been set above.
			manager.LoadData();
			Print(manager, "Sorted");
			// OlapManager replaces the tokens in braces with text for the current measures, the
			// other dimensions and the sorting.
			Console.WriteLine("Title: " + manager.GetDataTitle("{GetMeasures} by {GetNonMeasures} {GetSortingText}"));

			manager.PivotData();
			Print(manager, "Pivoted");
			string reports = Path.Combine(Path.GetTempPath(), "olap-reports.xml");
			manager.SaveReports(reports);
			Console.WriteLine("Reports saved to " + reports + " (" + cellSets + " cell sets loaded)");
			return 0;
		}
		catch (Exception ex)
		{
			// When ErrorDetected already printed the error, only the exit code 1 is returned.
			if (!reported)
			{
				Console.Error.WriteLine("Error: " + ex.Message);
			}
			return 1;
		}
		finally
		{
			manager.Dispose();
			provider.Dispose();
		}
	}

	/// <summary>
	/// Looks only at the categorical and series axes, by dimension name.
	/// </summary>
	private static bool OnAnyAxis(OlapManager manager, string dimensionName)
	{
		return manager.GetAxisDescriptor(DataAxisType.Categorical).Dimensions.FindByName(dimensionName) != null
			|| manager.GetAxisDescriptor(DataAxisType.Series).Dimensions.FindByName(dimensionName) != null;
	}

	/// <summary>
	/// Returns the first tuple of the first axis that has any tuples, or null when no axis has one.
	/// </summary>
	private static Tuple First(AxisCollection axes)
	{
		foreach (Axis axis in axes)
		{
			foreach (Tuple tuple in axis.TupleSet)
			{
				return tuple;
			}
		}
		return null;
	}

	private static void Print(OlapManager manager, string heading)
	{
		Console.WriteLine(heading + ":");
		int axisIndex = 0;
		foreach (Axis axis in manager.GetCurrentData().Axes)
		{
			List<string> tuples = new List<string>();
			foreach (Tuple tuple in axis.TupleSet)
			{
				List<string> captions = new List<string>();
				foreach (Member member in tuple.Members)
				{
					captions.Add(member.Caption);
				}
				tuples.Add(string.Join(" / ", captions));
			}
			// axisIndex counts the axes in the order Axes gives them, and each place is cast to
			// DataAxisType: the first axis is named by the enum member with value 0, the second by
			// the member with value 1.
			Console.WriteLine("  " + manager.GetAxisText((DataAxisType)axisIndex++) + ": " + string.Join(" | ", tuples));
		}
	}
}
