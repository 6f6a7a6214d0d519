/*
 * Exposes a list of toolbar clients through a getter, with both the interface and the property
 * hidden from editor browsing.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace TeldaTix;

[EditorBrowsable(EditorBrowsableState.Never)]
public interface ITollbarClientProvider
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	List<IToolbarClient> ToolbarClients
	{
		get;
	}
}
