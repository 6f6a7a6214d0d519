/*
 * A member chosen on a dimension descriptor, by name and unique name, with properties such as
 * the mark OlapManager puts on members it added by drilling down.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Describes a member chosen on a dimension.
	/// </summary>
	public class DimensionMemberDescriptor
	{
		#region Fields

		private string _memberName;

		private string _memberUniqueName;

		private PropertyCollection _properties = new PropertyCollection();

		#endregion // Fields


		#region Constructors

		/// <summary>
		/// Creates a member descriptor; null texts are stored as empty strings.
		/// </summary>
		/// <param name="memberName">Member name.</param>
		/// <param name="memberUniqueName">Member unique name; the query uses it when it is not empty.</param>
		public DimensionMemberDescriptor( string memberName, string memberUniqueName )
		{
			this._memberName = ( memberName != null ) ? memberName : string.Empty;
			this._memberUniqueName = ( memberUniqueName != null ) ? memberUniqueName : string.Empty;
		}

		#endregion // Constructors


		#region Properties

		/// <summary>
		/// Gets the member name.
		/// </summary>
		public string MemberName
		{
			get { return this._memberName; }
		}

		/// <summary>
		/// Gets the member unique name.
		/// </summary>
		public string MemberUniqueName
		{
			get { return this._memberUniqueName; }
		}

		/// <summary>
		/// Gets the properties of the descriptor.
		/// </summary>
		public PropertyCollection Properties
		{
			get { return this._properties; }
		}

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Creates a copy with its own property list.
		/// </summary>
		/// <returns>Copy of the descriptor.</returns>
		internal DimensionMemberDescriptor Clone()
		{
			DimensionMemberDescriptor clone = new DimensionMemberDescriptor( this._memberName, this._memberUniqueName );
			foreach( Property property in this._properties )
			{
				clone._properties.Add( property.Name, property.Value );
			}
			return clone;
		}

		/// <summary>
		/// Writes the descriptor into a MemberDescriptor element. Property values are written as
		/// invariant-culture text and read back as strings.
		/// </summary>
		/// <param name="doc">Document the element belongs to.</param>
		/// <param name="node">Element to fill.</param>
		internal void SaveAsXmlNode( XmlDocument doc, XmlElement node )
		{
			node.SetAttribute( "MemberName", this._memberName );
			node.SetAttribute( "MemberUniqueName", this._memberUniqueName );
			foreach( Property property in this._properties )
			{
				XmlElement propertyNode = doc.CreateElement( "Property" );
				propertyNode.SetAttribute( "Name", property.Name );
				propertyNode.SetAttribute( "Value", Convert.ToString( property.Value, CultureInfo.InvariantCulture ) );
				node.AppendChild( propertyNode );
			}
		}

		/// <summary>
		/// Reads a descriptor from a MemberDescriptor element.
		/// </summary>
		/// <param name="node">Element written by SaveAsXmlNode.</param>
		/// <returns>The descriptor.</returns>
		internal static DimensionMemberDescriptor FromXmlNode( XmlNode node )
		{
			DimensionMemberDescriptor descriptor = new DimensionMemberDescriptor( AxisDescriptor.GetAttribute( node, "MemberName" ), AxisDescriptor.GetAttribute( node, "MemberUniqueName" ) );
			foreach( XmlNode propertyNode in node.ChildNodes )
			{
				if( propertyNode.NodeType == XmlNodeType.Element && propertyNode.Name == "Property" )
				{
					descriptor._properties.Add( AxisDescriptor.GetAttribute( propertyNode, "Name" ), AxisDescriptor.GetAttribute( propertyNode, "Value" ) );
				}
			}
			return descriptor;
		}

		#endregion // Methods
	}
}
