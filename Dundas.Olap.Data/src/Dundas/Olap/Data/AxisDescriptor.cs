/*
 * What a report puts on one axis: the dimension descriptors, outermost first, and the sorting and
 * filtering settings. An OlapReport keeps three of them (categorical, series, slicer), clones
 * them for each query and saves them in its XML as
 *
 *   <AxisDescriptor Type="...">
 *     <DimensionDescriptor DimensionName="..." LevelName="..." NamedSetName="..." MemberSortOrder="...">
 *       <MemberDescriptor MemberName="..." MemberUniqueName="...">
 *         <Property Name="..." Value="..." />
 *       </MemberDescriptor>
 *     </DimensionDescriptor>
 *     <SortingAndFiltering SortOrder="..." ... />
 *   </AxisDescriptor>
 *
 * The Type attribute belongs to the report; this class writes and reads what is inside.
 */
using System;
using System.Xml;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Describes the dimensions and the sorting and filtering of one axis.
	/// </summary>
	public class AxisDescriptor
	{
		#region Fields

		private DimensionDescriptorCollection _dimensions = new DimensionDescriptorCollection();

		private MemberSortingAndFiltering _sortingAndFiltering = new MemberSortingAndFiltering();

		#endregion // Fields


		#region Properties

		/// <summary>
		/// Gets the dimension descriptors of the axis, outermost first.
		/// </summary>
		public DimensionDescriptorCollection Dimensions
		{
			get { return this._dimensions; }
		}

		/// <summary>
		/// Gets the sorting and filtering settings of the axis.
		/// </summary>
		public MemberSortingAndFiltering SortingAndFiltering
		{
			get { return this._sortingAndFiltering; }
		}

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Creates a deep copy: dimension descriptors, member descriptors with their properties,
		/// and the sorting and filtering settings are all copied, so changing the copy leaves
		/// this descriptor as it is. Property values themselves are shared.
		/// </summary>
		/// <returns>Copy of the descriptor.</returns>
		public AxisDescriptor Clone()
		{
			AxisDescriptor clone = new AxisDescriptor();
			foreach( DimensionDescriptor dimension in this._dimensions )
			{
				clone._dimensions.Add( dimension.Clone() );
			}
			clone._sortingAndFiltering = this._sortingAndFiltering.Clone();
			return clone;
		}

		/// <summary>
		/// Writes the dimension descriptors and the sorting and filtering settings into the given
		/// AxisDescriptor element.
		/// </summary>
		/// <param name="doc">Document the element belongs to.</param>
		/// <param name="axisNode">AxisDescriptor element to fill.</param>
		public void SaveAsXmlNode( XmlDocument doc, XmlNode axisNode )
		{
			foreach( DimensionDescriptor dimension in this._dimensions )
			{
				XmlElement dimensionNode = doc.CreateElement( "DimensionDescriptor" );
				dimension.SaveAsXmlNode( doc, dimensionNode );
				axisNode.AppendChild( dimensionNode );
			}

			XmlElement sortingNode = doc.CreateElement( "SortingAndFiltering" );
			this._sortingAndFiltering.SaveAsXmlNode( sortingNode );
			axisNode.AppendChild( sortingNode );
		}

		/// <summary>
		/// Replaces the content of the descriptor with what SaveAsXmlNode wrote into the given
		/// element. A missing SortingAndFiltering element leaves the settings at their defaults.
		/// </summary>
		/// <param name="node">AxisDescriptor element.</param>
		public void LoadFromXmlNode( XmlNode node )
		{
			this._dimensions.Clear();
			this._sortingAndFiltering = new MemberSortingAndFiltering();

			foreach( XmlNode childNode in node.ChildNodes )
			{
				if( childNode.NodeType != XmlNodeType.Element )
					continue;

				if( childNode.Name == "DimensionDescriptor" )
				{
					this._dimensions.Add( DimensionDescriptor.FromXmlNode( childNode ) );
				}
				else if( childNode.Name == "SortingAndFiltering" )
				{
					this._sortingAndFiltering.LoadFromXmlNode( childNode );
				}
				else
				{
					throw new FormatException( "OLAP Resource file has incorrect format. Unexpected element '" + childNode.Name + "' in AxisDescriptor." );
				}
			}
		}

		/// <summary>
		/// Reads an attribute of an element written by SaveAsXmlNode.
		/// </summary>
		/// <param name="node">Element.</param>
		/// <param name="name">Attribute name.</param>
		/// <returns>Attribute value, or an empty string when the attribute is absent.</returns>
		internal static string GetAttribute( XmlNode node, string name )
		{
			XmlAttribute attribute = node.Attributes[ name ];
			return ( attribute != null ) ? attribute.Value : string.Empty;
		}

		/// <summary>
		/// Reads an enumeration attribute of an element written by SaveAsXmlNode.
		/// </summary>
		/// <param name="node">Element.</param>
		/// <param name="name">Attribute name.</param>
		/// <param name="enumType">Enumeration type.</param>
		/// <param name="defaultValue">Value when the attribute is absent.</param>
		/// <returns>Parsed value.</returns>
		internal static object GetEnumAttribute( XmlNode node, string name, Type enumType, object defaultValue )
		{
			string value = GetAttribute( node, name );
			if( value.Length == 0 )
			{
				return defaultValue;
			}
			try
			{
				return Enum.Parse( enumType, value, false );
			}
			catch( ArgumentException )
			{
				throw new FormatException( "OLAP Resource file has incorrect format. Attribute '" + name + "' has wrong value '" + value + "'." );
			}
		}

		#endregion // Methods
	}
}
