namespace TeldaTix
{
    /// <summary>
    /// Localizable texts of the OlapManager. The LocalizationManager saves every public property
    /// as an attribute and writes translated values back through the setters, so each property
    /// is a settable string. The words in braces are replaced by OlapManager when the text is used.
    /// </summary>
    public class OlapManagerStrings : LocalizableStrings
    {
        /// <summary>
        /// The default equals the name OlapManager gives its current report, so applying an
        /// untranslated file leaves that name as it is.
        /// </summary>
        private string _currentReportName = "_CurrentOlapReportTree";
        private string _sortingText = "Sorted by {SortMeasure} ({OrderText}) on {DataText}";
        private string _filteringText = "Filtered by {FilterMeasure}";
        /// <summary>
        /// OlapManager appends this text to FilteringText without a separator, so it starts with
        /// a space.
        /// </summary>
        private string _between = " between {Value1} and {Value2}";
        private string _notBetween = " not between {Value1} and {Value2}";
        private string _topText = "Top {TopBottomValue}{PercentCountText} {DataText} by {FilterTopBottomMeasure}";
        private string _bottomText = "Bottom {TopBottomValue}{PercentCountText} {DataText} by {FilterTopBottomMeasure}";

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public OlapManagerStrings()
        {
        }

        /// <summary>
        /// Gets or sets the name given to the current report when the manager is localized.
        /// </summary>
        public string CurrentReportName
        {
            get { return this._currentReportName; }
            set { this._currentReportName = value; }
        }

        /// <summary>
        /// Gets or sets the sorting title. Tokens: {OrderText} (the sort order), {SortMeasure}
        /// (the measure sorted by) and {DataText} (the axis).
        /// </summary>
        public string SortingText
        {
            get { return this._sortingText; }
            set { this._sortingText = value; }
        }

        /// <summary>
        /// Gets or sets the start of the filtering title. Token: {FilterMeasure} (the measure
        /// filtered by). The condition and value follow it.
        /// </summary>
        public string FilteringText
        {
            get { return this._filteringText; }
            set { this._filteringText = value; }
        }

        /// <summary>
        /// Gets or sets the text of the between condition. Tokens: {Value1} and {Value2} (the
        /// bounds).
        /// </summary>
        public string Between
        {
            get { return this._between; }
            set { this._between = value; }
        }

        /// <summary>
        /// Gets or sets the text of the not-between condition. Tokens: {Value1} and {Value2} (the
        /// bounds).
        /// </summary>
        public string NotBetween
        {
            get { return this._notBetween; }
            set { this._notBetween = value; }
        }

        /// <summary>
        /// Gets or sets the top filter title. Tokens: {TopBottomValue} (the number),
        /// {PercentCountText} (a percent sign or nothing), {DataText} (the axis) and
        /// {FilterTopBottomMeasure} (the measure).
        /// </summary>
        public string TopText
        {
            get { return this._topText; }
            set { this._topText = value; }
        }

        /// <summary>
        /// Gets or sets the bottom filter title. It takes the same tokens as TopText.
        /// </summary>
        public string BottomText
        {
            get { return this._bottomText; }
            set { this._bottomText = value; }
        }
    }
}
