using System.Collections.Generic;
using System.Drawing;

namespace TeldaTix;

/// <summary>
/// A command shown on the OLAP toolbar. OlapToolbarCommand implements every member explicitly,
/// so toolbar code reads commands through this interface.
/// </summary>
public interface ICommand
{
	/// <summary>
	/// The toolbar client the command belongs to. Collections set it when the command is added
	/// and clear it (null) when the command is removed.
	/// </summary>
	IToolbarClient Owner { get; set; }

	/// <summary>
	/// Identifier of the command.
	/// </summary>
	string CommandID { get; }

	/// <summary>
	/// Text shown for the command.
	/// </summary>
	string DisplayText { get; }

	/// <summary>
	/// Description of the command, shown as a tooltip.
	/// </summary>
	string Description { get; }

	/// <summary>
	/// Image of the command; null when it has none.
	/// </summary>
	Image Image { get; }

	/// <summary>
	/// Optional parameters passed to the command when it is executed.
	/// </summary>
	string UIParameters { get; }

	bool IsEnabled { get; }

	bool IsVisible { get; }

	bool IsToggled { get; }

	/// <summary>
	/// True when the command stands for a separator rather than an action.
	/// </summary>
	bool IsSeparator { get; }

	/// <summary>
	/// True when the command stands for a spacer rather than an action.
	/// </summary>
	bool IsSpace { get; }

	/// <summary>
	/// Order of the command within its group.
	/// </summary>
	int ItemOrderIndex { get; }

	/// <summary>
	/// Runs the command with the given parameters.
	/// </summary>
	void Execute(string UIParameters);

	/// <summary>
	/// Child commands, shown as a sub-menu.
	/// </summary>
	IEnumerable<ICommand> Commands { get; }

	/// <summary>
	/// How the child commands are laid out.
	/// </summary>
	ToolbarMenuStyle ToolbarMenuStyle { get; }
}
