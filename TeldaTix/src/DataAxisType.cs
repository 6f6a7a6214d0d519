/*
 * Names three data axis kinds: categorical, series and slicer.
 */
namespace TeldaTix;

public enum DataAxisType
{
	Categorical,
	Series,
	Slicer
}
