namespace TeldaTix
{
    /// <summary>
    /// Holds the identifier of a set of localizable strings.
    /// </summary>
    public class LocalizableStrings
    {
        /// <summary>
        /// The default identifier comes from StringDecoder at run time. Assigning ID replaces it
        /// with any value, null included.
        /// </summary>
        private string _id = StringDecoder.Decode("ᒵᓘᓌᓊᓕᓒᓣᓊᓋᓕᓎᒼᓝᓛᓒᓗᓐᓜ");

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public LocalizableStrings()
        {
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        public virtual string ID
        {
            get { return this._id; }
            set { this._id = value; }
        }
    }
}
