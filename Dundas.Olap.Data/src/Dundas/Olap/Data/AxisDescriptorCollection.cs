/*
 * Typed list of the axis descriptors sent to a query, in axis order.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of AxisDescriptor objects.
	/// </summary>
	public class AxisDescriptorCollection : System.Collections.CollectionBase
	{
		#region Methods

		/// <summary>
		/// Adds an axis descriptor to the collection.
		/// </summary>
		/// <param name="axisDescriptor">AxisDescriptor object.</param>
		/// <returns>AxisDescriptor index.</returns>
		public int Add( AxisDescriptor axisDescriptor )
		{
			return this.List.Add( axisDescriptor );
		}

		#endregion // Methods
	}
}
