/*
 * Typed list of the dimension descriptors of an axis, outermost first.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of DimensionDescriptor objects.
	/// </summary>
	public class DimensionDescriptorCollection : System.Collections.CollectionBase
	{
		#region Indexers

		/// <summary>
		/// Gets or sets the descriptor at the given position.
		/// </summary>
		public DimensionDescriptor this[ int index ]
		{
			get { return (DimensionDescriptor)this.List[ index ]; }
			set { this.List[ index ] = value; }
		}

		#endregion // Indexers


		#region Methods

		/// <summary>
		/// Adds a descriptor to the collection.
		/// </summary>
		/// <param name="dimensionDescriptor">DimensionDescriptor object.</param>
		/// <returns>Descriptor index.</returns>
		public int Add( DimensionDescriptor dimensionDescriptor )
		{
			return this.List.Add( dimensionDescriptor );
		}

		/// <summary>
		/// Inserts a descriptor into the collection.
		/// </summary>
		/// <param name="index">Position.</param>
		/// <param name="dimensionDescriptor">DimensionDescriptor object.</param>
		public void Insert( int index, DimensionDescriptor dimensionDescriptor )
		{
			this.List.Insert( index, dimensionDescriptor );
		}

		/// <summary>
		/// Removes a descriptor from the collection.
		/// </summary>
		/// <param name="dimensionDescriptor">DimensionDescriptor object.</param>
		public void Remove( DimensionDescriptor dimensionDescriptor )
		{
			this.List.Remove( dimensionDescriptor );
		}

		/// <summary>
		/// Finds a descriptor by dimension name.
		/// </summary>
		/// <param name="dimensionName">Dimension name.</param>
		/// <returns>The first descriptor with the name, or null when none has it.</returns>
		public DimensionDescriptor FindByName( string dimensionName )
		{
			foreach( DimensionDescriptor descriptor in this.List )
			{
				if( descriptor.DimensionName == dimensionName )
					return descriptor;
			}
			return null;
		}

		#endregion // Methods
	}
}
