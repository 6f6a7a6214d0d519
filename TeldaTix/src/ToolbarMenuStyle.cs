/*
 * Selects how a toolbar menu is presented: default, menu or table.
 */
namespace TeldaTix;

public enum ToolbarMenuStyle
{
	Default,
	Menu,
	Table
}
