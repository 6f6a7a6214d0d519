/*
 * Exercises AdomdDataProvider and MdxQueryBuilder against the sample catalog, covering connection
 * lifecycle, catalog and cube listing, schema reading, member navigation, and queries built from
 * descriptors or MDX text. Dim, AxisOf and Axes assemble descriptors in the order given. Run turns
 * one axis into command text with the shared Schema, executes it on the shared Provider, and
 * flattens the first result axis with Captions. Each expectation is therefore a plain string
 * compared against the unit figures in the class summary. Tests that open, close, serialize or
 * change a connection string build their own provider instead of touching the shared one.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Dundas.Olap.Data;
using Dundas.Olap.Data.Adomd;
using Dundas.Olap.Data.Mdx;
using Xunit;
using Tuple = Dundas.Olap.Data.Tuple;

namespace Tests
{
	/// <summary>
	/// AdomdDataProvider and MdxQueryBuilder at work on the sample catalog.
	/// Units by model (2004, 2005): Coupe 75 (33, 42), Sedan 46, Wagon 55 (38, 17), Pickup 49,
	/// Van 84 (45, 39), Compact SUV 41, Large SUV 15 (0, 15); by category Cars 176, Trucks 133, SUVs 56.
	/// </summary>
	public class ProviderTests
	{
		/// <summary>
		/// Unique names built by concatenation: P ends in a dot, so P + "[Trucks]" and Cars +
		/// ".[Coupe]" give full names such as "[Product].[All Products].[Cars].[Coupe]".
		/// </summary>
		internal const string P = "[Product].[All Products].", Cars = P + "[Cars]", Coupe = Cars + ".[Coupe]", Sedan = Cars + ".[Sedan]", Wagon = Cars + ".[Wagon]";
		internal const string Y2004 = "[Time].[All Time].[2004]", Y2005 = "[Time].[All Time].[2005]", Units = "[Measures].[Units]";
		/// <summary>
		/// Shared by every test; Schema is read from it once when the class is initialized, so
		/// query tests all reuse one cube schema.
		/// </summary>
		static readonly AdomdDataProvider Provider = Sample.Provider();
		static readonly CubeDataSchema Schema = Provider.GetDataSchema( "Sales" );

		/// <summary>
		/// Builds a descriptor whose Members map a short key to each full unique name; with no
		/// members the level or a named set decides what the axis holds.
		/// </summary>
		internal static DimensionDescriptor Dim( string dimension, string level, params string[] members )
		{
			DimensionDescriptor d = new DimensionDescriptor( dimension, level );
			foreach( string m in members )
				d.Members.Add( m.Substring( m.LastIndexOf( ".[" ) + 2 ).TrimEnd( ']' ), m );
			return d;
		}

		internal static AxisDescriptor AxisOf( params DimensionDescriptor[] dimensions )
		{
			AxisDescriptor axis = new AxisDescriptor();
			foreach( DimensionDescriptor d in dimensions )
				axis.Dimensions.Add( d );
			return axis;
		}

		/// <summary>
		/// One entry per tuple joined by "|", member captions within a tuple joined by ",", so a
		/// two-dimension axis reads like "2004,Coupe|2005,Coupe"; an empty axis yields "".
		/// </summary>
		internal static string Captions( Axis axis )
		{
			return string.Join( "|", axis.TupleSet.Cast<Tuple>().Select( t => string.Join( ",", t.Members.Cast<Member>().Select( m => m.Caption ) ) ) );
		}

		/// <summary>
		/// Axis order is kept; ExecutesFromDescriptors relies on it, since the first descriptor
		/// comes back as the first result axis.
		/// </summary>
		static AxisDescriptorCollection Axes( params AxisDescriptor[] axes )
		{
			AxisDescriptorCollection list = new AxisDescriptorCollection();
			foreach( AxisDescriptor a in axes )
				list.Add( a );
			return list;
		}

		// Writes the query with the builder and runs its text on the stand-in; gives the first axis.
		static string Run( AxisDescriptor axis, AxisDescriptor slicer = null, bool nonEmpty = true )
		{
			// The same nonEmpty flag goes to both the builder and the execution, so the two agree
			// on dropping empty tuples.
			string text = new MdxQueryBuilder().GetCommandText( Schema, Axes( axis ), slicer, "Sales", nonEmpty );
			return Captions( Provider.ExecuteCellSet( "Sales", nonEmpty, text ).Axes.Cast<Axis>().First() );
		}

		static AdomdDataProvider RoundTrip( AdomdDataProvider provider )
		{
			BinaryFormatter formatter = new BinaryFormatter();
			using( MemoryStream stream = new MemoryStream() )
			{
				formatter.Serialize( stream, provider );
				// Rewinding is required because Serialize leaves the stream at its end, where
				// Deserialize would find nothing to read.
				stream.Position = 0;
				return (AdomdDataProvider)formatter.Deserialize( stream );
			}
		}

		[Fact]
		public void OpensClosesAndReopens()
		{
			AdomdDataProvider p = Sample.Provider();
			p.Open();
			Assert.True( p.IsConnected );
			Assert.Equal( "Automotive", p.CatalogName );
			p.Close();
			Assert.False( p.IsConnected );
			Assert.Equal( "", p.CatalogName );
			// Members are still returned after Close, and Close can be called twice before
			// reopening without error.
			Assert.Equal( 2, p.GetLevelMembers( Schema.FindLevelByUniqueName( "[Time].[Year]" ) ).Count );
			p.Close();
			p.Open();
			Assert.True( p.IsConnected );
			p.Dispose();
			Assert.False( p.IsConnected );
		}

		[Fact]
		public void ListsCatalogsAndCubes()
		{
			Assert.Equal( new[] { "Automotive", "Fleet" }, Provider.GetAvailableCatalogNames() );
			Assert.Equal( "Sales: Vehicle sales by quarter, model and region|Service: Workshop orders by year and region",
				string.Join( "|", Provider.GetCubesInfo().Cast<CubeInfo>().Select( c => c.Name + ": " + c.Description ) ) );
		}

		/// <summary>
		/// An empty cube name is expected to give the same Sales schema as naming it.
		/// </summary>
		[Theory]
		[InlineData( "Sales" )]
		[InlineData( "" )]
		public void ReadsTheCubeSchema( string cube )
		{
			CubeDataSchema s = Provider.GetDataSchema( cube );
			Assert.Equal( "Sales", s.CubeInfo.Name );
			Assert.Equal( "Measures Measures Measures|Time Time Time|Product Product Other|Region Sales Region Other",
				string.Join( "|", s.Dimensions.Cast<Dimension>().Select( d => d.Name + " " + d.Caption + " " + d.DimensionType ) ) );
			Dimension product = s.Dimensions.Cast<Dimension>().First( d => d.Name == "Product" );
			Assert.Equal( "[Product]", product.GetDefaultHierarchy().UniqueName );
			// Fields are joined with spaces, so an empty DisplayFolder shows as the trailing space
			// in "True |".
			Assert.Equal( "[Product] Product Categories True |[Product].[Brand] Brand True Attributes",
				string.Join( "|", product.Hierarchies.Cast<Hierarchy>().Select( h => h.UniqueName + " " + h.Caption + " " + h.Visible + " " + h.DisplayFolder ) ) );
			Assert.Equal( "[Product].[(All)] All|[Product].[Category] Regular|[Product].[Model] Regular",
				string.Join( "|", product.GetDefaultHierarchy().Levels.Cast<Level>().Select( l => l.UniqueName + " " + l.LevelType ) ) );
			Assert.Equal( "Units 10 0 vehicles Sales|Revenue 15 2 USD Sales|Sales Target 10 0 vehicles Planning",
				string.Join( "|", s.Measures.Cast<Measure>().Select( m => m.Name + " " + m.NumericPrecision + " " + m.NumericScale + " " + m.Units + " " + m.GroupName ) ) );
			Assert.Equal( "Top Models Top 3 Models by Revenue [Product] Product Sets|Cars and Trucks Cars and Trucks [Product] Product Sets",
				string.Join( "|", s.NamedSets.Cast<NamedSet>().Select( n => n.Name + " " + n.Caption + " " + n.Dimensions + " " + n.DisplayFolder ) ) );
			Assert.Empty( Provider.GetDataSchema( "Service" ).NamedSets );
		}

		[Fact]
		public void FetchesMembersOnDemand()
		{
			Level years = Schema.FindLevelByUniqueName( "[Time].[Year]" );
			MemberCollection members = Provider.GetLevelMembers( years );
			Assert.Equal( "2004|2005", string.Join( "|", members.Cast<Member>().Select( m => m.Name ) ) );
			Assert.Same( years, members[ 1 ].ParentLevel );
			Assert.True( members[ 1 ].HasChildMembers );

			MemberCollection quarters = Provider.GetChildMembers( members[ 1 ] );
			Assert.Equal( "Q1 2005|Q2 2005|Q3 2005|Q4 2005", string.Join( "|", quarters.Cast<Member>().Select( m => m.Caption ) ) );
			Assert.Same( members[ 1 ], quarters[ 3 ].ParentMember );
			Assert.Equal( "[Time].[Quarter]", quarters[ 3 ].LevelUniqueName );

			// Walking up goes quarter, then year, then the All member, then null once the top is
			// passed.
			Member parent = Provider.GetParentMember( quarters[ 3 ] );
			Assert.Equal( Y2005, parent.UniqueName );
			Assert.Equal( "[Time].[All Time]", Provider.GetParentMember( parent ).UniqueName );
			Assert.Null( Provider.GetParentMember( Provider.GetParentMember( parent ) ) );
		}

		[Theory]
		[InlineData( "level", "Cars|Trucks|SUVs" )]
		[InlineData( "members", "Coupe|Van" )]
		[InlineData( "Top Models", "Coupe|Van|Wagon" )]
		[InlineData( "Cars and Trucks", "Cars|Trucks" )]
		[InlineData( "two dimensions", "2004,Coupe|2005,Coupe|2005,Large SUV" )]
		[InlineData( "three dimensions", "2005,Large SUV,North|2005,Large SUV,East" )]
		public void BuilderSetFormsRun( string form, string expected )
		{
			// Two dimensions cross years with Coupe and Large SUV; Large SUV sold 0 in 2004, so
			// that tuple is dropped under the default nonEmpty run. Years uses unbracketed names
			// while the others use unique names.
			DimensionDescriptor years = Dim( "Time", "Year" ), models = Dim( "[Product]", "", Coupe, P + "[SUVs].[Large SUV]" );
			AxisDescriptor axis;
			switch( form )
			{
				case "level": axis = AxisOf( Dim( "[Product]", "[Product].[Category]" ) ); break;
				case "members": axis = AxisOf( Dim( "[Product]", "", Coupe, P + "[Trucks].[Van]" ) ); break;
				case "two dimensions": axis = AxisOf( years, models ); break;
				case "three dimensions": axis = AxisOf( years, Dim( "[Product]", "", P + "[SUVs].[Large SUV]" ), Dim( "[Region]", "[Region].[Region]" ) ); break;
				// Any other form is taken as a named set name, with no members and no level set.
				default: axis = AxisOf( Dim( "[Product]", "" ) ); axis.Dimensions[ 0 ].NamedSetName = form; break;
			}
			Assert.Equal( expected, Run( axis ) );
		}

		[Theory]
		[InlineData( "Coupe|Wagon|Pickup|Van|Large SUV", "[Region].[All Regions].[North]" )]
		[InlineData( "Coupe|Sedan|Wagon|Pickup|Van|Compact SUV", Y2004 + ".[Q4]", Y2005 + ".[Q2]" )]
		public void BuilderSlicesByOneOrSeveralMembers( string expected, params string[] slicer )
		{
			// The slicer dimension comes from the first member up to its first ']': "[Region].[All
			// Regions].[North]" gives "[Region]". All slicer strings become members of that one
			// dimension.
			Assert.Equal( expected, Run( AxisOf( Dim( "[Product]", "[Product].[Model]" ) ), AxisOf( Dim( slicer[ 0 ].Substring( 0, slicer[ 0 ].IndexOf( ']' ) + 1 ), "", slicer ) ) ) );
		}

		/// <summary>
		/// Hierarchy-keeping orders sort categories by total, then models within each: ascending is
		/// SUVs 56, Trucks 133, Cars 176. Break orders rank models alone, for example ascending 15,
		/// 41, 46, 49, 55, 75, 84.
		/// </summary>
		[Theory]
		[InlineData( MemberSortOrder.Ascending, "Large SUV|Compact SUV|Pickup|Van|Sedan|Wagon|Coupe" )]
		[InlineData( MemberSortOrder.Descending, "Coupe|Wagon|Sedan|Van|Pickup|Compact SUV|Large SUV" )]
		[InlineData( MemberSortOrder.BreakHierarchyAsc, "Large SUV|Compact SUV|Sedan|Pickup|Wagon|Coupe|Van" )]
		[InlineData( MemberSortOrder.BreakHierarchyDesc, "Van|Coupe|Wagon|Pickup|Sedan|Compact SUV|Large SUV" )]
		public void BuilderSortsByAMeasure( MemberSortOrder order, string expected )
		{
			AxisDescriptor axis = AxisOf( Dim( "[Product]", "[Product].[Model]" ) );
			axis.SortingAndFiltering.SortOrder = order;
			axis.SortingAndFiltering.SortMeasure = Units;
			Assert.Equal( expected, Run( axis ) );
		}

		/// <summary>
		/// FilterValue2 is set in every case but only changes the Between forms. Bounds are
		/// inclusive: 46..55 keeps Sedan 46, Pickup 49 and Wagon 55. Survivors keep hierarchy
		/// order.
		/// </summary>
		[Theory]
		[InlineData( FilterCondition.EqualTo, "49", "Pickup" )]
		[InlineData( FilterCondition.NotEqualTo, "49", "Coupe|Sedan|Wagon|Van|Compact SUV|Large SUV" )]
		[InlineData( FilterCondition.LessThan, "49", "Sedan|Compact SUV|Large SUV" )]
		[InlineData( FilterCondition.LessThanOrEqualTo, "49", "Sedan|Pickup|Compact SUV|Large SUV" )]
		[InlineData( FilterCondition.GreaterThan, "49", "Coupe|Wagon|Van" )]
		[InlineData( FilterCondition.GreaterThanOrEqualTo, "49", "Coupe|Wagon|Pickup|Van" )]
		[InlineData( FilterCondition.Between, "46", "Sedan|Wagon|Pickup" )]
		[InlineData( FilterCondition.NotBetween, "46", "Coupe|Van|Compact SUV|Large SUV" )]
		public void BuilderFiltersByAMeasure( FilterCondition condition, string value, string expected )
		{
			AxisDescriptor axis = AxisOf( Dim( "[Product]", "[Product].[Model]" ) );
			axis.SortingAndFiltering.FilterCondition = condition;
			axis.SortingAndFiltering.FilterMeasure = Units;
			axis.SortingAndFiltering.FilterValue = value;
			axis.SortingAndFiltering.FilterValue2 = "55";
			Assert.Equal( expected, Run( axis ) );
		}

		/// <summary>
		/// Results come in measure order, not hierarchy order. For percentages, the total is 365:
		/// the top 50% needs 182.5, and Van 84 + Coupe 75 = 159 falls short, so Wagon is added. The
		/// bottom 20% needs 73, and 15 + 41 = 56 falls short, so Sedan is added.
		/// </summary>
		[Theory]
		[InlineData( FilterTopBottomType.TopN, FilterTopBottomValueType.Count, "2", "Van|Coupe" )]
		[InlineData( FilterTopBottomType.BottomN, FilterTopBottomValueType.Count, "2", "Large SUV|Compact SUV" )]
		[InlineData( FilterTopBottomType.TopN, FilterTopBottomValueType.Percentage, "50", "Van|Coupe|Wagon" )]
		[InlineData( FilterTopBottomType.BottomN, FilterTopBottomValueType.Percentage, "20", "Large SUV|Compact SUV|Sedan" )]
		public void BuilderLimitsToTopOrBottom( FilterTopBottomType type, FilterTopBottomValueType valueType, string value, string expected )
		{
			AxisDescriptor axis = AxisOf( Dim( "[Product]", "[Product].[Model]" ) );
			axis.SortingAndFiltering.FilterTopBottomType = type;
			axis.SortingAndFiltering.FilterTopBottomValueType = valueType;
			axis.SortingAndFiltering.FilterTopBottomValue = value;
			axis.SortingAndFiltering.FilterTopBottomMeasure = Units;
			Assert.Equal( expected, Run( axis ) );
		}

		// Top 2 models by Units within each year, the hierarchy kept (Generate); with a third
		// dimension in front the Generate form is wrapped in CrossJoin.
		[Theory]
		[InlineData( false, "2004,Van|2004,Wagon|2005,Coupe|2005,Van" )]
		[InlineData( true, "North,2004,Van|North,2004,Wagon|North,2005,Coupe|North,2005,Van" )]
		public void BuilderKeepsTheHierarchyForTopWithinEachMember( bool leadingDimension, string expected )
		{
			// The value type is left unset, and these expectations read "2" as a count. In 2004,
			// Van 45 and Wagon 38 beat Coupe 33; in 2005, Coupe 42 and Van 39 beat Wagon 17.
			AxisDescriptor axis = AxisOf( Dim( "[Time]", "[Time].[Year]" ), Dim( "[Product]", "[Product].[Model]" ) );
			if( leadingDimension )
				axis.Dimensions.Insert( 0, Dim( "[Region]", "", "[Region].[All Regions].[North]" ) );
			axis.SortingAndFiltering.FilterTopBottomType = FilterTopBottomType.TopN;
			axis.SortingAndFiltering.FilterTopBottomValue = "2";
			axis.SortingAndFiltering.FilterTopBottomMeasure = Units;
			Assert.Equal( expected, Run( axis ) );
		}

		[Theory]
		[InlineData( true, "Q1 2004|Q2 2004|Q3 2004|Q4 2004|Q1 2005|Q2 2005|Q3 2005" )]
		[InlineData( false, "Q1 2004|Q2 2004|Q3 2004|Q4 2004|Q1 2005|Q2 2005|Q3 2005|Q4 2005" )]
		public void BuilderDropsEmptyTuplesOnlyWhenAsked( bool nonEmpty, string expected )
		{
			// Q4 2005 has no sales, so it appears only when nonEmpty is false.
			Assert.Equal( expected, Run( AxisOf( Dim( "[Time]", "[Time].[Quarter]" ) ), null, nonEmpty ) );
		}

		// West sold Sedan 288000, Wagon 459000, Pickup 780000, Compact SUV 260000 in revenue.
		[Fact]
		public void ExecutesFromDescriptors()
		{
			AxisDescriptor rows = AxisOf( Dim( "[Product]", "[Product].[Model]" ) );
			rows.SortingAndFiltering.SortOrder = MemberSortOrder.BreakHierarchyDesc;
			rows.SortingAndFiltering.SortMeasure = "[Measures].[Revenue]";
			// The measures axis shows captions, hence "Units Sold" for Units. Rows break the
			// hierarchy and sort by West revenue, 780000 down to 260000, and models without West
			// sales are dropped by nonEmpty.
			CellSet cs = Provider.ExecuteCellSet( "Sales", Schema, true, Axes( AxisOf( Dim( "[Measures]", "", Units, "[Measures].[Revenue]" ) ), rows ), AxisOf( Dim( "[Region]", "", "[Region].[All Regions].[West]" ) ) );
			Assert.Same( cs, Provider.CurrentCellSet );
			Assert.Equal( new[] { "Units Sold|Revenue", "Pickup|Wagon|Sedan|Compact SUV" }, cs.Axes.Cast<Axis>().Select( Captions ) );
		}

		// Q4 2004 sold no Coupe; Cars is drilled down since Sedan follows it.
		[Fact]
		public void ExecutesMdxText()
		{
			CellSet cs = Provider.ExecuteCellSet( "Sales", true, "SELECT NON EMPTY {" + Cars + ", " + Coupe + ", " + Sedan + ", " + P + "[Trucks]} ON COLUMNS FROM [Sales] WHERE (" + Y2004 + ".[Q4])" );
			// Tuples keep the order written in the set, less the empty Coupe; DrilledDown is read
			// from the first member of each tuple.
			Tuple[] tuples = cs.Axes.Cast<Axis>().Single().TupleSet.Cast<Tuple>().ToArray();
			Assert.Equal( "Cars True|Sedan False|Trucks False", string.Join( "|", tuples.Select( t => t.Members[ 0 ].Name + " " + t.Members[ 0 ].DrilledDown ) ) );
		}

		// Cars is expanded under 2004 only, so 2005 shows Cars without its models; the visible
		// rows 2004 Cars, Coupe, Sedan, Wagon, 2005 Cars make pages of three, the second page shown.
		[Fact]
		public void ExecutesWithExpandedTuplesAndPaging()
		{
			// Page indexes count from zero: rows 0–2 are the first page, so index 1 holds rows
			// 3–4, and series index 1 picks the second measure, Revenue.
			CellSetPaging paging = new CellSetPaging { CategoricalPageSize = 3, CategoricalPageIndex = 1, SeriesPageSize = 1, SeriesPageIndex = 1 };
			AxisDescriptor rows = AxisOf( Dim( "[Time]", "", Y2004, Y2005 ), Dim( "[Product]", "", Cars, Coupe, Sedan, Wagon ) );
			// The expansion key is the unique names of the tuple's members run together with no
			// separator, here the 2004 name followed by the Cars name.
			CellSet cs = Provider.ExecuteCellSet( "Sales", Schema, true, Axes( rows, AxisOf( Dim( "[Measures]", "", Units, "[Measures].[Revenue]" ) ) ), null, paging, new ArrayList { Y2004 + Cars } );
			Assert.Equal( new[] { "2004,Wagon|2005,Cars", "Revenue" }, cs.Axes.Cast<Axis>().Select( Captions ) );
		}

		[Fact]
		public void SerializationKeepsTheConnectionString()
		{
			AdomdDataProvider copy = RoundTrip( Sample.Provider( "Fleet" ) );
			// Compared with a freshly built provider, because RoundTrip consumes its own instance.
			Assert.Equal( Sample.Provider( "Fleet" ).ConnectionString, copy.ConnectionString );
			copy.Open();
			Assert.Equal( "Fleet", copy.CatalogName );
			copy.Close();
		}

		// The designer's Reset and its check for what to write use the declared default.
		[Fact]
		public void DeclaredDefaultConnectionStringIsTheBuiltInOne()
		{
			AdomdDataProvider p = Sample.Provider();
			PropertyDescriptor property = TypeDescriptor.GetProperties( p )[ "ConnectionString" ];
			property.ResetValue( p );
			// A parameterless provider supplies the built-in value; after the reset the property
			// reports nothing to serialize.
			Assert.Equal( new AdomdDataProvider().ConnectionString, p.ConnectionString );
			Assert.False( property.ShouldSerializeValue( p ) );
		}

		[Fact]
		public void MissingCatalogFileIsRefused()
		{
			// Opening a catalog that has no file throws, and the message names the catalog.
			Exception e = Assert.Throws<InvalidOperationException>( () => Sample.Provider( "Boats" ).Open() );
			Assert.Contains( "Boats", e.Message );
		}

		[Fact]
		public void UnknownCubeIsRefused()
		{
			// The message quotes the unknown cube name.
			Exception e = Assert.Throws<InvalidOperationException>( () => Provider.GetDataSchema( "Boats" ) );
			Assert.Contains( "'Boats'", e.Message );
		}

		[Fact]
		public void UnknownMemberInAQueryIsRefused()
		{
			// Coupe resolves but the second member does not, and the message carries the
			// unresolved unique name.
			Exception e = Assert.Throws<InvalidOperationException>( () => Run( AxisOf( Dim( "[Product]", "", Coupe, P + "[Boats]" ) ) ) );
			Assert.Contains( P + "[Boats]", e.Message );
		}

		// The marker is read when the connection string is set, and again when a copy is
		// deserialized.
		[Fact]
		public void SeveralSlicerMembersAreRefusedWhenTheConnectionStringSaysSo()
		{
			// The appended Provider key is the library's first namespace segment followed by
			// AnalysisProvider.
			AdomdDataProvider set = new AdomdDataProvider { ConnectionString = Sample.Provider().ConnectionString + "Provider=" + typeof( AdomdDataProvider ).Namespace.Split( '.' )[ 0 ] + "AnalysisProvider;" };
			foreach( AdomdDataProvider marked in new[] { set, RoundTrip( set ) } )
			{
				Assert.False( marked.SupportsMultipleSlicerMemberSelection );
				CubeDataSchema schema = marked.GetDataSchema( "Sales" );
				AxisDescriptorCollection rows = Axes( AxisOf( Dim( "[Product]", "[Product].[Category]" ) ) );
				// One slicer member is accepted and adds no result axis, so only the rows axis
				// returns; two members in the slicer must throw instead.
				Assert.Single( marked.ExecuteCellSet( "Sales", schema, true, rows, AxisOf( Dim( "[Time]", "", Y2004 ) ) ).Axes );
				Assert.Throws<InvalidOperationException>( () => marked.ExecuteCellSet( "Sales", schema, true, rows, AxisOf( Dim( "[Time]", "", Y2004, Y2005 ) ) ) );
				marked.Close();
			}
		}
	}
}
