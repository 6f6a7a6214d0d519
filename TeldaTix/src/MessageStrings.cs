namespace TeldaTix
{
    /// <summary>
    /// Localizable message texts of the OlapManager. It holds no texts of its own yet beyond the
    /// identifier it inherits.
    /// </summary>
    public class MessageStrings : LocalizableStrings
    {
        /// <summary>
        /// Empty constructor.
        /// </summary>
        public MessageStrings()
        {
        }
    }
}
