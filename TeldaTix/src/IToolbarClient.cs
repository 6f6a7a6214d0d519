/*
 * Describes a toolbar client by its ID, commands, group order base and settable change flag.
 */
using System.Collections.Generic;

namespace TeldaTix;

public interface IToolbarClient
{
	string ToolbarClientID { get; }

	IEnumerable<ICommand> Commands { get; }

	int GroupOrderBase { get; }

	bool IsChanged { get; set; }
}
