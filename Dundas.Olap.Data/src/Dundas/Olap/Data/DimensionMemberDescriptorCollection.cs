/*
 * Typed list of the members chosen on a dimension descriptor, in the order they are shown.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of DimensionMemberDescriptor objects.
	/// </summary>
	public class DimensionMemberDescriptorCollection : System.Collections.CollectionBase
	{
		#region Indexers

		/// <summary>
		/// Gets the member descriptor at the given position.
		/// </summary>
		public DimensionMemberDescriptor this[ int index ]
		{
			get { return (DimensionMemberDescriptor)this.List[ index ]; }
		}

		#endregion // Indexers


		#region Methods

		/// <summary>
		/// Adds a member descriptor to the collection.
		/// </summary>
		/// <param name="memberDescriptor">DimensionMemberDescriptor object.</param>
		/// <returns>Member descriptor index.</returns>
		public int Add( DimensionMemberDescriptor memberDescriptor )
		{
			return this.List.Add( memberDescriptor );
		}

		/// <summary>
		/// Adds a descriptor of the member with the given name and unique name.
		/// </summary>
		/// <param name="memberName">Member name.</param>
		/// <param name="memberUniqueName">Member unique name.</param>
		/// <returns>Member descriptor index.</returns>
		public int Add( string memberName, string memberUniqueName )
		{
			return this.List.Add( new DimensionMemberDescriptor( memberName, memberUniqueName ) );
		}

		/// <summary>
		/// Inserts a member descriptor into the collection.
		/// </summary>
		/// <param name="index">Position.</param>
		/// <param name="memberDescriptor">DimensionMemberDescriptor object.</param>
		public void Insert( int index, DimensionMemberDescriptor memberDescriptor )
		{
			this.List.Insert( index, memberDescriptor );
		}

		#endregion // Methods
	}
}
