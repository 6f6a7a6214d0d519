/*
 * One dimension on an axis: the dimension name, optionally a level or a named set in its place,
 * and the members chosen on it. Without members the query takes the whole level, or the All
 * member of the dimension when there is no level either.
 */
using System.Collections.Specialized;
using System.Xml;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Describes a dimension placed on an axis.
	/// </summary>
	public class DimensionDescriptor
	{
		#region Fields

		private string _dimensionName = string.Empty;

		private string _levelName = string.Empty;

		private string _namedSetName = string.Empty;

		/// <summary>
		/// Read from a saved report; there is no setter.
		/// </summary>
		private MemberSortOrder _memberSortOrder = MemberSortOrder.None;

		private DimensionMemberDescriptorCollection _members = new DimensionMemberDescriptorCollection();

		/// <summary>
		/// Unique strings of tuples, kept with the descriptor while the report is in use; it is not saved.
		/// </summary>
		private StringCollection _parentList = new StringCollection();

		#endregion // Fields


		#region Constructors

		/// <summary>
		/// Describes a whole dimension.
		/// </summary>
		/// <param name="dimensionName">Dimension name.</param>
		public DimensionDescriptor( string dimensionName ) : this( dimensionName, string.Empty )
		{
		}

		/// <summary>
		/// Describes a level of a dimension.
		/// </summary>
		/// <param name="dimensionName">Dimension name.</param>
		/// <param name="levelUniqueName">Level unique name, or empty for the whole dimension.</param>
		public DimensionDescriptor( string dimensionName, string levelUniqueName )
		{
			this.DimensionName = dimensionName;
			this.LevelName = levelUniqueName;
		}

		#endregion // Constructors


		#region Properties

		/// <summary>
		/// Gets or sets the dimension name; null is stored as an empty string.
		/// </summary>
		public string DimensionName
		{
			get { return this._dimensionName; }
			set { this._dimensionName = ( value != null ) ? value : string.Empty; }
		}

		/// <summary>
		/// Gets or sets the level unique name (or name); empty for the whole dimension.
		/// </summary>
		public string LevelName
		{
			get { return this._levelName; }
			set { this._levelName = ( value != null ) ? value : string.Empty; }
		}

		/// <summary>
		/// Gets or sets the name of the named set used in place of the dimension; empty when none is.
		/// </summary>
		public string NamedSetName
		{
			get { return this._namedSetName; }
			set { this._namedSetName = ( value != null ) ? value : string.Empty; }
		}

		/// <summary>
		/// Gets the flag that indicates if a named set is used in place of the dimension.
		/// </summary>
		public bool IsNamedSetUsed
		{
			get { return this._namedSetName.Length > 0; }
		}

		/// <summary>
		/// Gets the members chosen on the dimension.
		/// </summary>
		public DimensionMemberDescriptorCollection Members
		{
			get { return this._members; }
		}

		/// <summary>
		/// Gets the list of tuple unique strings kept with the descriptor.
		/// </summary>
		public StringCollection ParentList
		{
			get { return this._parentList; }
		}

		/// <summary>
		/// Gets the order, by caption, of the members loaded for the descriptor.
		/// </summary>
		public MemberSortOrder MemberSortOrder
		{
			get { return this._memberSortOrder; }
		}

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Creates a deep copy, member descriptors and parent list included.
		/// </summary>
		/// <returns>Copy of the descriptor.</returns>
		internal DimensionDescriptor Clone()
		{
			DimensionDescriptor clone = new DimensionDescriptor( this._dimensionName, this._levelName );
			clone._namedSetName = this._namedSetName;
			clone._memberSortOrder = this._memberSortOrder;
			foreach( DimensionMemberDescriptor member in this._members )
			{
				clone._members.Add( member.Clone() );
			}
			foreach( string parent in this._parentList )
			{
				clone._parentList.Add( parent );
			}
			return clone;
		}

		/// <summary>
		/// Writes the descriptor into a DimensionDescriptor element.
		/// </summary>
		/// <param name="doc">Document the element belongs to.</param>
		/// <param name="node">Element to fill.</param>
		internal void SaveAsXmlNode( XmlDocument doc, XmlElement node )
		{
			node.SetAttribute( "DimensionName", this._dimensionName );
			node.SetAttribute( "LevelName", this._levelName );
			node.SetAttribute( "NamedSetName", this._namedSetName );
			node.SetAttribute( "MemberSortOrder", this._memberSortOrder.ToString() );
			foreach( DimensionMemberDescriptor member in this._members )
			{
				XmlElement memberNode = doc.CreateElement( "MemberDescriptor" );
				member.SaveAsXmlNode( doc, memberNode );
				node.AppendChild( memberNode );
			}
		}

		/// <summary>
		/// Reads a descriptor from a DimensionDescriptor element.
		/// </summary>
		/// <param name="node">Element written by SaveAsXmlNode.</param>
		/// <returns>The descriptor.</returns>
		internal static DimensionDescriptor FromXmlNode( XmlNode node )
		{
			DimensionDescriptor descriptor = new DimensionDescriptor( AxisDescriptor.GetAttribute( node, "DimensionName" ), AxisDescriptor.GetAttribute( node, "LevelName" ) );
			descriptor._namedSetName = AxisDescriptor.GetAttribute( node, "NamedSetName" );
			descriptor._memberSortOrder = (MemberSortOrder)AxisDescriptor.GetEnumAttribute( node, "MemberSortOrder", typeof( MemberSortOrder ), MemberSortOrder.None );
			foreach( XmlNode memberNode in node.ChildNodes )
			{
				if( memberNode.NodeType == XmlNodeType.Element && memberNode.Name == "MemberDescriptor" )
				{
					descriptor._members.Add( DimensionMemberDescriptor.FromXmlNode( memberNode ) );
				}
			}
			return descriptor;
		}

		#endregion // Methods
	}
}
