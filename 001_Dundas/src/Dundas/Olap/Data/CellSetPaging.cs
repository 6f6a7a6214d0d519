/*
 * Paging of a cell set: how many tuples of the categorical (first) and series (second) axes
 * make a page, and which page of each is shown.
 */
using System;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Page sizes and page indexes of the categorical and series axes.
	/// </summary>
	public class CellSetPaging
	{
		#region Fields

		private int _categoricalPageSize;

		private int _seriesPageSize;

		private int _categoricalPageIndex;

		private int _seriesPageIndex;

		#endregion // Fields


		#region Properties

		/// <summary>
		/// Gets or sets the number of tuples in a page of the categorical axis; 0 means no paging.
		/// </summary>
		public int CategoricalPageSize
		{
			get { return this._categoricalPageSize; }
			set { this._categoricalPageSize = CheckNotNegative( value, "CategoricalPageSize" ); }
		}

		/// <summary>
		/// Gets or sets the number of tuples in a page of the series axis; 0 means no paging.
		/// </summary>
		public int SeriesPageSize
		{
			get { return this._seriesPageSize; }
			set { this._seriesPageSize = CheckNotNegative( value, "SeriesPageSize" ); }
		}

		/// <summary>
		/// Gets or sets the zero-based page shown on the categorical axis.
		/// </summary>
		public int CategoricalPageIndex
		{
			get { return this._categoricalPageIndex; }
			set { this._categoricalPageIndex = CheckNotNegative( value, "CategoricalPageIndex" ); }
		}

		/// <summary>
		/// Gets or sets the zero-based page shown on the series axis.
		/// </summary>
		public int SeriesPageIndex
		{
			get { return this._seriesPageIndex; }
			set { this._seriesPageIndex = CheckNotNegative( value, "SeriesPageIndex" ); }
		}

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Goes back to the first page of both axes; the page sizes stay.
		/// </summary>
		public void Reset()
		{
			this._categoricalPageIndex = 0;
			this._seriesPageIndex = 0;
		}

		private static int CheckNotNegative( int value, string propertyName )
		{
			if( value < 0 )
			{
				throw new ArgumentOutOfRangeException( propertyName, value, propertyName + " cannot be negative." );
			}
			return value;
		}

		#endregion // Methods
	}
}
