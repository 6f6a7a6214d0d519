/*
 * Flag values for where a named set is shown; zero means hidden, and the two folder flags can be
 * combined.
 */
using System;

namespace TeldaTix;

[Flags]
[Serializable]
public enum NamedSetPlacement
{
	Hidden = 0x0,
	InDimensionFolder = 0x1,
	InNamedSetsFolder = 0x2
}
