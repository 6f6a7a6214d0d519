namespace Dundas.Olap.Data
{
    /// <summary>
    /// Expandable converter that shows an object without a name (an empty string) in a property
    /// grid. It is OlapToolbarCommand.EmptyStringConverter under the name the attributes use.
    /// </summary>
    internal class NoNameExpandableObjectConverter : TeldaTix.OlapToolbarCommand.EmptyStringConverter
    {
    }
}
