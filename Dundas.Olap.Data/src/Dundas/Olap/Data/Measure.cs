/*
 * A measure of a cube with its display and number format settings.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Measure of a cube.
	/// </summary>
	public class Measure
	{
		#region Properties

		/// <summary>
		/// Gets or sets the measure name.
		/// </summary>
		public string Name { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the measure unique name.
		/// </summary>
		public string UniqueName { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the measure caption.
		/// </summary>
		public string Caption { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the measure description.
		/// </summary>
		public string Description { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the number of significant digits.
		/// </summary>
		public int NumericPrecision { get; set; }

		/// <summary>
		/// Gets or sets the number of digits after the decimal point.
		/// </summary>
		public int NumericScale { get; set; }

		/// <summary>
		/// Gets or sets the units of the measure.
		/// </summary>
		public string Units { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the name of the measure group.
		/// </summary>
		public string GroupName { get; set; } = string.Empty;

		/// <summary>
		/// Gets the flag that indicates if the measure is shown; every measure the provider lists is.
		/// </summary>
		public bool Visible
		{
			get { return true; }
		}

		#endregion // Properties
	}
}
