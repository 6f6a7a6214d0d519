/*
 * Chooses when a folder is used: always, never, or only for more than one element.
 */
namespace TeldaTix;

public enum FolderUsageCondition
{
	Always,
	Never,
	WhenMoreThanOneElement
}
