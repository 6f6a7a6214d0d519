using System;
using System.IO;
using Dundas.Olap.Data.Adomd;
using TeldaTix;
using Xunit;

// The tests share the provider's static connection cache and WinForms state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// The sample catalog folder of the stand-in in stubs/, copied next to the tests.
	/// </summary>
	internal static class Sample
	{
		public static string Folder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Catalogs");

		public static AdomdDataProvider Provider(string catalog = "Automotive")
		{
			return new AdomdDataProvider { ConnectionString = "Data Source=" + Folder + ";Initial Catalog=" + catalog + ";" };
		}

		public static OlapManager Manager()
		{
			return new OlapManager { DataProvider = Provider() };
		}
	}
}
