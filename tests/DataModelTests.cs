/*
 * Checks the data model objects that the ADOMD provider builds for the Sales cube. It covers
 * on-demand member loading and reset, member lookup by unique name, the choice of default
 * hierarchy and level, tuple unique strings, and the AxisDescriptor's clone, XML round trip and
 * sort and filter rules. One provider is built once in a static field and serves every test, so
 * any state it keeps is shared between them. Descriptor builds one richly filled axis, and Save
 * writes an axis into a fresh document so two saves can be compared by their OuterXml text.
 */
using System;
using System.Linq;
using System.Xml;
using Dundas.Olap.Data;
using Dundas.Olap.Data.Adomd;
using Xunit;
using static Tests.ProviderTests;
using Tuple = Dundas.Olap.Data.Tuple;

namespace Tests
{
	/// <summary>
	/// The rules of the data model, on schemas the provider builds.
	/// </summary>
	public class DataModelTests
	{
		/// <summary>
		/// Built once for the class, so every test asks the same provider for its schemas and cell
		/// sets.
		/// </summary>
		static readonly AdomdDataProvider Provider = Sample.Provider();

		/// <summary>
		/// Joins the names with '|', so a single string assertion checks both the members and their
		/// order.
		/// </summary>
		static string Names( MemberCollection members )
		{
			return string.Join( "|", members.Cast<Member>().Select( m => m.Name ) );
		}

		static AxisDescriptor Descriptor()
		{
			// Fills the descriptor with non-default values: a level-only dimension, a dimension
			// whose second member gets a property, a named-set dimension and every sort and filter
			// field. A field dropped by Clone or by the XML round trip therefore shows up as a
			// difference in the saved text.
			AxisDescriptor axis = AxisOf( Dim( "[Time]", "[Time].[Year]" ), Dim( "[Product]", "", Cars, Coupe ) );
			axis.Dimensions[ 1 ].Members[ 1 ].Properties.Add( "DrilledFrom", Cars );
			axis.Dimensions.Add( new DimensionDescriptor( "[Region]" ) { NamedSetName = "Top Regions" } );
			MemberSortingAndFiltering s = axis.SortingAndFiltering;
			// BreakHierarchyDesc together with FilterTopBottomBreaksHierarchy below makes
			// IsHierarchyBroken true after a reload, which the round-trip test asserts.
			s.SortOrder = MemberSortOrder.BreakHierarchyDesc;
			s.SortMeasure = Units;
			s.FilterCondition = FilterCondition.Between;
			s.FilterMeasure = "Revenue";
			s.FilterValue = "10";
			// A fractional value checks that the second filter bound survives as text, unchanged.
			s.FilterValue2 = "20.5";
			s.FilterTopBottomType = FilterTopBottomType.BottomN;
			s.FilterTopBottomValueType = FilterTopBottomValueType.Percentage;
			s.FilterTopBottomValue = "50";
			s.FilterTopBottomMeasure = Units;
			s.FilterTopBottomBreaksHierarchy = true;
			return axis;
		}

		static XmlElement Save( AxisDescriptor axis )
		{
			XmlDocument doc = new XmlDocument();
			// The element is appended as the document root before SaveAsXmlNode writes into it, so
			// the returned node's OuterXml holds everything the axis saved.
			XmlElement node = doc.CreateElement( "AxisDescriptor" );
			doc.AppendChild( node );
			axis.SaveAsXmlNode( doc, node );
			return node;
		}

		[Fact]
		public void MembersLoadOnDemandAndReset()
		{
			// Finding a level does not fetch its members; the flag stays false until Members is
			// first read.
			Level categories = Provider.GetDataSchema( "Sales" ).FindLevelByUniqueName( "[Product].[Category]" );
			Assert.False( categories.MembersOnDemandLoaded );
			MemberCollection members = categories.Members;
			Assert.True( categories.MembersOnDemandLoaded );
			// A second read returns the same collection instance, so the members are fetched once
			// and then cached on the level.
			Assert.Same( members, categories.Members );
			Assert.Equal( "Cars|Trucks|SUVs", Names( members ) );

			Member cars = members[ 0 ];
			MemberCollection models = cars.ChildMembers;
			Assert.Equal( "Coupe|Sedan|Wagon", Names( models ) );
			Assert.Same( models, cars.ChildMembers );
			Assert.Same( cars, models[ 0 ].ParentMember );
			// A child reaches the provider through its parent member.
			Assert.Empty( models[ 0 ].ChildMembers );
			Assert.True( models[ 0 ].MembersOnDemandLoaded );

			// ResetChildInfo clears the flag and drops the cached collection; the next read
			// fetches a new collection with the same three models.
			cars.ResetChildInfo();
			Assert.False( cars.MembersOnDemandLoaded );
			Assert.NotSame( models, cars.ChildMembers );
			Assert.Equal( "Coupe|Sedan|Wagon", Names( cars.ChildMembers ) );
		}

		[Fact]
		public void FindsMembersAtDepthAndLoadsOnDemand()
		{
			CubeDataSchema schema = Provider.GetDataSchema( "Sales" );
			string q3 = Y2004 + ".[Q3]";
			// With false, the lookup searches only members already loaded. Walking from the All
			// member to its first child and then to that child's third child loads those levels,
			// after which the same name returns that exact object.
			Assert.Null( schema.FindMemberByUniqueName( q3, false ) );
			Member loaded = schema.FindLevelByUniqueName( "[Time].[(All)]" ).Members[ 0 ].ChildMembers[ 0 ].ChildMembers[ 2 ];
			Assert.Same( loaded, schema.FindMemberByUniqueName( q3, false ) );

			Assert.Null( schema.FindMemberByUniqueName( Coupe, false ) );
			// Passing true lets the lookup go to the provider for a member not yet loaded, while a
			// name the cube lacks still yields null.
			Assert.Equal( Coupe, schema.FindMemberByUniqueName( Coupe, true ).UniqueName );
			Assert.Null( schema.FindMemberByUniqueName( P + "[Boats]", true ) );
		}

		// OlapManager drills a member of a cell set and later finds its children with their parent.
		[Fact]
		public void VisibleMemberListsLoadThroughTheGivenSchema()
		{
			CubeDataSchema schema = Provider.GetDataSchema( "Sales" );
			// This member comes from a cell set, not from the schema's own levels.
			Member cars = Provider.ExecuteCellSet( "Sales", false, "SELECT {" + Cars + "} ON COLUMNS FROM [Sales]" ).Axes.Cast<Axis>().Single().TupleSet.Cast<Tuple>().Single().Members[ 0 ];
			// Passing the schema makes the children load into it, so Coupe can then be found
			// without loading and its ParentMember is Cars.
			Assert.Equal( "Coupe|Sedan|Wagon", Names( cars.GetFilteredAndSortedChildMemberList( schema, null ) ) );
			Assert.Equal( Cars, schema.FindMemberByUniqueName( Coupe, false ).ParentMember.UniqueName );
			Assert.Equal( "North|South|East|West", Names( schema.FindLevelByUniqueName( "[Region].[Region]" ).GetFilteredAndSortedMemberList( schema, null ) ) );
		}

		[Theory]
		[InlineData( null, "[Product]", "[Product].[Category]" )]
		[InlineData( "Brand", "[Product].[Brand]", "[Product].[Brand].[Brand]" )]
		[InlineData( "Colour", "[Product]", "[Product].[Category]" )]
		public void PicksTheDefaultHierarchyAndLevel( string defaultHierarchyName, string hierarchy, string level )
		{
			// Single requires exactly one dimension named Product. The theory rows show three
			// cases: an unset DefaultHierarchyName, a name that matches the Brand hierarchy, and a
			// name that matches no hierarchy, which gives the same result as the unset case.
			Dimension product = Provider.GetDataSchema( "Sales" ).Dimensions.Cast<Dimension>().Single( d => d.Name == "Product" );
			if( defaultHierarchyName != null )
				product.DefaultHierarchyName = defaultHierarchyName;
			Assert.Equal( hierarchy, product.GetDefaultHierarchy().UniqueName );
			Assert.Equal( level, product.GetDefaultLevel().UniqueName );
		}

		[Fact]
		public void TupleUniqueStringSplitsIntoItsMembers()
		{
			Tuple tuple = Provider.ExecuteCellSet( "Sales", false, "SELECT CrossJoin({" + Y2004 + "}, {" + Cars + "}) ON COLUMNS FROM [Sales]" ).Axes.Cast<Axis>().Single().TupleSet.Cast<Tuple>().Single();
			// ToUniqueString joins the members' unique names with no separator, giving
			// "[Time].[All Time].[2004][Product].[All Products].[Cars]".
			string path = tuple.ToUniqueString();
			Assert.Equal( Y2004 + Cars, path );
			// Splitting on "][" cuts at the boundary between members and also removes the bracket
			// pair there. The first piece therefore lacks its closing ']' and the second lacks its
			// opening '['.
			Assert.Equal( new[] { "[Time].[All Time].[2004", "Product].[All Products].[Cars]" }, path.Split( new[] { "][" }, StringSplitOptions.None ) );
		}

		[Fact]
		public void AxisDescriptorCloneIsIndependent()
		{
			AxisDescriptor axis = Descriptor();
			string before = Save( axis ).OuterXml;
			AxisDescriptor clone = axis.Clone();
			// The clone saves to the same XML as the original before either one changes.
			Assert.Equal( before, Save( clone ).OuterXml );

			// Each edit reaches a different depth (level name, member list, member property,
			// dimension list, sort order, filter value). Because the original's XML is unchanged
			// afterwards, the clone shares none of these objects.
			clone.Dimensions[ 0 ].LevelName = "[Time].[Quarter]";
			clone.Dimensions[ 1 ].Members.Add( "Sedan", Sedan );
			clone.Dimensions[ 1 ].Members[ 1 ].Properties.Add( "Expanded", "true" );
			clone.Dimensions.Add( new DimensionDescriptor( "[Measures]" ) );
			clone.SortingAndFiltering.SortOrder = MemberSortOrder.None;
			clone.SortingAndFiltering.FilterValue = "0";
			Assert.Equal( before, Save( axis ).OuterXml );
		}

		[Fact]
		public void AxisDescriptorReadsBackWhatItWrote()
		{
			XmlElement saved = Save( Descriptor() );
			AxisDescriptor loaded = new AxisDescriptor();
			loaded.LoadFromXmlNode( saved );
			// Saving the loaded descriptor reproduces the saved XML exactly; the asserts below
			// spot-check the fields that are hardest to carry.
			Assert.Equal( saved.OuterXml, Save( loaded ).OuterXml );
			Assert.Equal( "Top Regions", loaded.Dimensions[ 2 ].NamedSetName );
			Assert.Equal( Cars, loaded.Dimensions[ 1 ].Members[ 1 ].Properties.FindByName( "DrilledFrom" ).Value );
			Assert.Equal( "20.5", loaded.SortingAndFiltering.FilterValue2 );
			Assert.True( loaded.SortingAndFiltering.IsHierarchyBroken() );
		}

		[Theory]
		[InlineData( "sort", "Boats", true )]
		[InlineData( "filter", "Boats", true )]
		[InlineData( "top", "Boats", true )]
		[InlineData( "sort", "Units", false )]
		[InlineData( "top", "[Measures].[Revenue]", false )]
		public void ValidateParametersRefusesMeasuresTheCubeLacks( string setting, string measure, bool refused )
		{
			MemberSortingAndFiltering s = new AxisDescriptor().SortingAndFiltering;
			// Each row turns on one setting and names its measure. Only that setting's measure is
			// checked against the cube, and both a bare measure name and a full unique name are
			// accepted.
			if( setting == "sort" ) { s.SortOrder = MemberSortOrder.Ascending; s.SortMeasure = measure; }
			if( setting == "filter" ) { s.FilterCondition = FilterCondition.GreaterThan; s.FilterMeasure = measure; }
			if( setting == "top" ) { s.FilterTopBottomType = FilterTopBottomType.TopN; s.FilterTopBottomMeasure = measure; }
			CubeDataSchema schema = Provider.GetDataSchema( "Sales" );
			Exception e = Record.Exception( () => s.ValidateParameters( schema ) );
			if( refused )
				Assert.Contains( measure, Assert.IsType<ArgumentException>( e ).Message );
			else
				Assert.Null( e );
		}

		[Theory]
		[InlineData( MemberSortOrder.None, FilterCondition.None, FilterTopBottomType.None, true, false, false )]
		[InlineData( MemberSortOrder.Ascending, FilterCondition.None, FilterTopBottomType.None, false, true, false )]
		[InlineData( MemberSortOrder.BreakHierarchyAsc, FilterCondition.None, FilterTopBottomType.None, false, true, true )]
		[InlineData( MemberSortOrder.BreakHierarchyDesc, FilterCondition.None, FilterTopBottomType.None, false, true, true )]
		[InlineData( MemberSortOrder.None, FilterCondition.NotBetween, FilterTopBottomType.None, true, true, false )]
		[InlineData( MemberSortOrder.None, FilterCondition.None, FilterTopBottomType.BottomN, false, true, false )]
		[InlineData( MemberSortOrder.None, FilterCondition.None, FilterTopBottomType.TopN, true, true, true )]
		public void TellsWhenSortedOrFilteredAndWhenTheHierarchyBreaks( MemberSortOrder sort, FilterCondition filter, FilterTopBottomType top, bool topBreaks, bool sortedOrFiltered, bool broken )
		{
			// The rows show the rules. Any non-None sort, filter or top/bottom type counts as
			// sorted or filtered. The hierarchy breaks only for BreakHierarchy sort orders, or for
			// a top/bottom filter whose FilterTopBottomBreaksHierarchy is true. The flag is
			// ignored when the top/bottom type is None.
			MemberSortingAndFiltering s = new AxisDescriptor().SortingAndFiltering;
			s.SortOrder = sort;
			s.FilterCondition = filter;
			s.FilterTopBottomType = top;
			s.FilterTopBottomBreaksHierarchy = topBreaks;
			Assert.Equal( sortedOrFiltered, s.IsSortedOrFiltered() );
			Assert.Equal( broken, s.IsHierarchyBroken() );
		}
	}
}
