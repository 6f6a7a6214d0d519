/*
 * Gives a control's toolbar client provider and an Invalidate method, with the interface and both
 * members hidden from editor browsing.
 */
using System.ComponentModel;

namespace TeldaTix;

[EditorBrowsable(EditorBrowsableState.Never)]
public interface IToolbarControl
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	ITollbarClientProvider ToolbarClientProvider
	{
		get;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	void Invalidate();
}
