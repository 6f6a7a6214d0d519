namespace TeldaTix
{
    /// <summary>
    /// Toolbar settings of an OlapManager.
    /// </summary>
    public class OlapManagerToolbarSettings : OlapToolbarSettings
    {
        /// <summary>
        /// Creates the toolbar settings owned by the given manager.
        /// </summary>
        /// <param name="owner">The OlapManager whose toolbar commands these settings hold.</param>
        public OlapManagerToolbarSettings(OlapManager owner)
            : base(owner)
        {
        }
    }
}
