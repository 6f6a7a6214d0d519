using System;

namespace TeldaTix
{
    /// <summary>
    /// Event data for OlapManager.DataAxisDimensionsChanged: names the axis whose dimensions changed.
    /// </summary>
    public class DataAxisDimensionsChangedEventArgs : EventArgs
    {
        private DataAxisType _axisType;

        /// <summary>
        /// Creates the event data for an axis.
        /// </summary>
        /// <param name="axisType">The axis whose dimensions changed.</param>
        public DataAxisDimensionsChangedEventArgs(DataAxisType axisType)
        {
            this._axisType = axisType;
        }

        /// <summary>
        /// Gets the axis whose dimensions changed.
        /// </summary>
        public DataAxisType AxisType
        {
            get { return this._axisType; }
        }
    }
}
