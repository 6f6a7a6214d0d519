namespace TeldaTix
{
    /// <summary>
    /// A separator on the toolbar.
    /// </summary>
    public class OlapToolbarSeparator : OlapToolbarCommand
    {
        /// <summary>
        /// Empty constructor for serialization.
        /// </summary>
        public OlapToolbarSeparator()
        {
            //use separator text
            this.Text = OlapToolbarCommand.Separator;
        }
    }
}
