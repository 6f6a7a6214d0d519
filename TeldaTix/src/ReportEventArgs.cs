using System;

namespace TeldaTix
{
    /// <summary>
    /// Event data for the events that concern an OLAP report, such as
    /// OlapManager.CurrentOlapReportChanged.
    /// </summary>
    public class ReportEventArgs : EventArgs
    {
        private OlapReport _olapReport;

        /// <summary>
        /// Creates the event data for a report.
        /// </summary>
        /// <param name="report">The report the event concerns; it may be null.</param>
        public ReportEventArgs(OlapReport report)
        {
            this._olapReport = report;
        }

        /// <summary>
        /// Gets the report the event concerns.
        /// </summary>
        public OlapReport OlapReport
        {
            get { return this._olapReport; }
        }
    }
}
