namespace TeldaTix
{
    /// <summary>
    /// Pairs a key (for example an enum member name) with its display text.
    /// </summary>
    public class LocalizationInfo
    {
        private string _value;
        private string _text;

        /// <summary>
        /// Creates a pair of key and display text.
        /// </summary>
        /// <param name="value">The key, for example an enum member name.</param>
        /// <param name="text">The display text for the key.</param>
        public LocalizationInfo(string value, string text)
        {
            this._value = value;
            this._text = text;
        }

        /// <summary>
        /// Gets the key.
        /// </summary>
        public string Value
        {
            get { return this._value; }
        }

        /// <summary>
        /// Gets the display text.
        /// </summary>
        public string Text
        {
            get { return this._text; }
        }

        /// <summary>
        /// Returns the display text.
        /// </summary>
        public override string ToString()
        {
            return this._text;
        }
    }
}
