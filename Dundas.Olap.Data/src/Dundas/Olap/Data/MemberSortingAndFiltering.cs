/*
 * Sorting and filtering settings of an axis, which the query builder turns into ORDER, FILTER
 * and TOPCOUNT/BOTTOMCOUNT/TOPPERCENT/BOTTOMPERCENT calls. The filter and top/bottom values go
 * into the query as text, so they are kept as strings (a number in the invariant culture, for
 * example "1500.25").
 */
using System;
using System.Globalization;
using System.Xml;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Sorting and filtering settings of an axis.
	/// </summary>
	public class MemberSortingAndFiltering
	{
		#region Fields

		private string _filterMeasure = string.Empty;

		private string _filterTopBottomMeasure = string.Empty;

		private string _sortMeasure = string.Empty;

		#endregion // Fields


		#region Constructors

		/// <summary>
		/// Creates settings with no sorting and no filtering; AxisDescriptor creates them.
		/// </summary>
		internal MemberSortingAndFiltering()
		{
		}

		#endregion // Constructors


		#region Properties

		/// <summary>
		/// Gets or sets the filter condition.
		/// </summary>
		public FilterCondition FilterCondition { get; set; } = FilterCondition.None;

		/// <summary>
		/// Gets or sets the name or unique name of the measure the filter tests.
		/// </summary>
		public string FilterMeasure
		{
			get { return this._filterMeasure; }
			set { this._filterMeasure = ( value != null ) ? value : string.Empty; }
		}

		/// <summary>
		/// Gets or sets the filter value, the lower bound for Between and NotBetween.
		/// </summary>
		public string FilterValue { get; set; } = "0";

		/// <summary>
		/// Gets or sets the upper bound for Between and NotBetween.
		/// </summary>
		public string FilterValue2 { get; set; } = "0";

		/// <summary>
		/// Gets or sets the flag that indicates if the top/bottom limit is applied to the whole
		/// axis rather than within each member of the second-to-last dimension.
		/// </summary>
		public bool FilterTopBottomBreaksHierarchy { get; set; }

		/// <summary>
		/// Gets or sets the top/bottom limit type.
		/// </summary>
		public FilterTopBottomType FilterTopBottomType { get; set; } = FilterTopBottomType.None;

		/// <summary>
		/// Gets or sets whether the top/bottom value is a count or a percentage.
		/// </summary>
		public FilterTopBottomValueType FilterTopBottomValueType { get; set; } = FilterTopBottomValueType.Count;

		/// <summary>
		/// Gets or sets the name or unique name of the measure the top/bottom limit ranks by.
		/// </summary>
		public string FilterTopBottomMeasure
		{
			get { return this._filterTopBottomMeasure; }
			set { this._filterTopBottomMeasure = ( value != null ) ? value : string.Empty; }
		}

		/// <summary>
		/// Gets or sets the top/bottom count or percentage.
		/// </summary>
		public string FilterTopBottomValue { get; set; } = "0";

		/// <summary>
		/// Gets or sets the sort order.
		/// </summary>
		public MemberSortOrder SortOrder { get; set; } = MemberSortOrder.None;

		/// <summary>
		/// Gets or sets the name or unique name of the measure to sort by.
		/// </summary>
		public string SortMeasure
		{
			get { return this._sortMeasure; }
			set { this._sortMeasure = ( value != null ) ? value : string.Empty; }
		}

		/// <summary>
		/// Gets the flag that indicates if the sort order is one of the BreakHierarchy orders.
		/// </summary>
		public bool SortBreaksHierarchy
		{
			get { return this.SortOrder == MemberSortOrder.BreakHierarchyAsc || this.SortOrder == MemberSortOrder.BreakHierarchyDesc; }
		}

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Checks if a sort order, a filter condition or a top/bottom limit is set.
		/// </summary>
		/// <returns>True when any of them is set.</returns>
		public bool IsSortedOrFiltered()
		{
			return this.SortOrder != MemberSortOrder.None || this.FilterCondition != FilterCondition.None || this.FilterTopBottomType != FilterTopBottomType.None;
		}

		/// <summary>
		/// Checks if the sort order or the top/bottom limit breaks the member hierarchy, in which
		/// case members can't be drilled.
		/// </summary>
		/// <returns>True when the hierarchy is broken.</returns>
		public bool IsHierarchyBroken()
		{
			return this.SortBreaksHierarchy || ( this.FilterTopBottomType != FilterTopBottomType.None && this.FilterTopBottomBreaksHierarchy );
		}

		/// <summary>
		/// Checks that the measures of the settings in use exist in the schema, by name or unique name.
		/// </summary>
		/// <param name="schema">Schema of the cube; nothing is checked when null.</param>
		/// <exception cref="ArgumentException">A measure in use is not in the schema.</exception>
		public void ValidateParameters( CubeDataSchema schema )
		{
			if( schema == null )
			{
				return;
			}
			if( this.SortOrder != MemberSortOrder.None )
			{
				CheckMeasure( schema, this._sortMeasure, "Sort" );
			}
			if( this.FilterCondition != FilterCondition.None )
			{
				CheckMeasure( schema, this._filterMeasure, "Filter" );
			}
			if( this.FilterTopBottomType != FilterTopBottomType.None )
			{
				CheckMeasure( schema, this._filterTopBottomMeasure, "Top/bottom filter" );
			}
		}

		/// <summary>
		/// Throws when a measure name is set and the schema holds no measure with that name or unique name.
		/// </summary>
		private static void CheckMeasure( CubeDataSchema schema, string measureName, string use )
		{
			if( measureName.Length == 0 )
			{
				return;
			}
			foreach( Measure measure in schema.Measures )
			{
				if( measure.Name == measureName || measure.UniqueName == measureName )
					return;
			}
			throw new ArgumentException( use + " measure '" + measureName + "' is not a measure of the cube." );
		}

		/// <summary>
		/// Creates a copy of the settings.
		/// </summary>
		/// <returns>Copy of the settings.</returns>
		internal MemberSortingAndFiltering Clone()
		{
			return (MemberSortingAndFiltering)this.MemberwiseClone();
		}

		/// <summary>
		/// Writes the settings as attributes of a SortingAndFiltering element.
		/// </summary>
		/// <param name="node">Element to fill.</param>
		internal void SaveAsXmlNode( XmlElement node )
		{
			node.SetAttribute( "SortOrder", this.SortOrder.ToString() );
			node.SetAttribute( "SortMeasure", this._sortMeasure );
			node.SetAttribute( "FilterCondition", this.FilterCondition.ToString() );
			node.SetAttribute( "FilterMeasure", this._filterMeasure );
			node.SetAttribute( "FilterValue", this.FilterValue );
			node.SetAttribute( "FilterValue2", this.FilterValue2 );
			node.SetAttribute( "FilterTopBottomType", this.FilterTopBottomType.ToString() );
			node.SetAttribute( "FilterTopBottomValueType", this.FilterTopBottomValueType.ToString() );
			node.SetAttribute( "FilterTopBottomMeasure", this._filterTopBottomMeasure );
			node.SetAttribute( "FilterTopBottomValue", this.FilterTopBottomValue );
			node.SetAttribute( "FilterTopBottomBreaksHierarchy", this.FilterTopBottomBreaksHierarchy.ToString( CultureInfo.InvariantCulture ) );
		}

		/// <summary>
		/// Reads the settings from a SortingAndFiltering element; absent attributes keep their defaults.
		/// </summary>
		/// <param name="node">Element written by SaveAsXmlNode.</param>
		internal void LoadFromXmlNode( XmlNode node )
		{
			this.SortOrder = (MemberSortOrder)AxisDescriptor.GetEnumAttribute( node, "SortOrder", typeof( MemberSortOrder ), this.SortOrder );
			this.SortMeasure = AxisDescriptor.GetAttribute( node, "SortMeasure" );
			this.FilterCondition = (FilterCondition)AxisDescriptor.GetEnumAttribute( node, "FilterCondition", typeof( FilterCondition ), this.FilterCondition );
			this.FilterMeasure = AxisDescriptor.GetAttribute( node, "FilterMeasure" );
			this.FilterTopBottomType = (FilterTopBottomType)AxisDescriptor.GetEnumAttribute( node, "FilterTopBottomType", typeof( FilterTopBottomType ), this.FilterTopBottomType );
			this.FilterTopBottomValueType = (FilterTopBottomValueType)AxisDescriptor.GetEnumAttribute( node, "FilterTopBottomValueType", typeof( FilterTopBottomValueType ), this.FilterTopBottomValueType );
			this.FilterTopBottomMeasure = AxisDescriptor.GetAttribute( node, "FilterTopBottomMeasure" );
			this.FilterValue = AxisDescriptor.GetAttribute( node, "FilterValue" );
			this.FilterValue2 = AxisDescriptor.GetAttribute( node, "FilterValue2" );
			this.FilterTopBottomValue = AxisDescriptor.GetAttribute( node, "FilterTopBottomValue" );
			this.FilterTopBottomBreaksHierarchy = AxisDescriptor.GetAttribute( node, "FilterTopBottomBreaksHierarchy" ) == bool.TrueString;
		}

		#endregion // Methods
	}
}
