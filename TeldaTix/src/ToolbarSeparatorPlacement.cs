/*
 * Places a toolbar separator before or after a group, or leaves it out.
 */
namespace TeldaTix;

public enum ToolbarSeparatorPlacement
{
	BeforeGroup,
	AfterGroup,
	None
}
