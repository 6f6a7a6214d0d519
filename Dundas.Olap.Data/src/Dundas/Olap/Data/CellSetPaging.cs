/*
 * Paging of a cell set: how many tuples of the categorical (first) and series (second) axes
 * make a page, and which page of each is shown.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Page sizes and page indexes of the categorical and series axes.
	/// </summary>
	public class CellSetPaging
	{
		#region Properties

		/// <summary>
		/// Gets or sets the number of tuples in a page of the categorical axis; 0 means no paging.
		/// </summary>
		public int CategoricalPageSize { get; set; }

		/// <summary>
		/// Gets or sets the number of tuples in a page of the series axis; 0 means no paging.
		/// </summary>
		public int SeriesPageSize { get; set; }

		/// <summary>
		/// Gets or sets the zero-based page shown on the categorical axis.
		/// </summary>
		public int CategoricalPageIndex { get; set; }

		/// <summary>
		/// Gets or sets the zero-based page shown on the series axis.
		/// </summary>
		public int SeriesPageIndex { get; set; }

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Goes back to the first page of both axes; the page sizes stay.
		/// </summary>
		public void Reset()
		{
			this.CategoricalPageIndex = 0;
			this.SeriesPageIndex = 0;
		}

		#endregion // Methods
	}
}
