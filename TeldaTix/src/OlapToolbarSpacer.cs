namespace TeldaTix
{
    /// <summary>
    /// A spacer control on the toolbar.
    /// </summary>
    public class OlapToolbarSpacer : OlapToolbarCommand
    {
        /// <summary>
        /// Empty constructor for serialization.
        /// </summary>
        public OlapToolbarSpacer()
        {
            //use spacer text
            this.Text = OlapToolbarCommand.Spacer;
        }
    }
}
