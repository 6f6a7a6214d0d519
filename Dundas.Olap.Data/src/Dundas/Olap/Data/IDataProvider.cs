/*
 * The contract between OlapManager and a data source. A provider lists the cubes, builds the
 * schema of one cube, runs queries and fetches members on demand: the schema it builds keeps a
 * reference back to it, so levels and members can ask it for their members when first read.
 */
using System.Collections;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Data provider that connects the OLAP components to a data source.
	/// </summary>
	public interface IDataProvider
	{
		/// <summary>
		/// Gets the flag that indicates if the provider is connected to the data source.
		/// </summary>
		bool IsConnected { get; }

		/// <summary>
		/// Gets the flag that indicates if the provider supports multiple cubes.
		/// </summary>
		bool SupportsCubes { get; }

		/// <summary>
		/// Gets the flag that indicates if more than one member of a dimension may be put on the slicer axis.
		/// </summary>
		bool SupportsMultipleSlicerMemberSelection { get; }

		/// <summary>
		/// Gets the flag that indicates if members are fetched on demand through GetLevelMembers,
		/// GetChildMembers and GetParentMember. When false, levels and members keep whatever
		/// members the provider put in them.
		/// </summary>
		bool SupportsMembersOnDemand { get; }

		/// <summary>
		/// Gets the cell set of the most recent query, or null before the first one.
		/// </summary>
		CellSet CurrentCellSet { get; }

		/// <summary>
		/// Gets the cubes available in the data source.
		/// </summary>
		/// <returns>Collection of cube descriptions.</returns>
		CubeInfoCollection GetCubesInfo();

		/// <summary>
		/// Builds the schema of a cube: dimensions, hierarchies, levels, measures and named sets.
		/// Level members are not loaded; they are fetched on demand.
		/// </summary>
		/// <param name="cubeName">Cube name.</param>
		/// <returns>Schema of the cube.</returns>
		CubeDataSchema GetDataSchema( string cubeName );

		/// <summary>
		/// Fetches the members of a level of a schema built by this provider.
		/// </summary>
		/// <param name="level">Level whose members are fetched.</param>
		/// <returns>Members of the level; empty, not null, when there are none.</returns>
		MemberCollection GetLevelMembers( Level level );

		/// <summary>
		/// Fetches the child members of a member this provider created.
		/// </summary>
		/// <param name="member">Parent member.</param>
		/// <returns>Child members, each with ParentMember set to the given member; empty, not null, when there are none.</returns>
		MemberCollection GetChildMembers( Member member );

		/// <summary>
		/// Fetches the parent of a member this provider created.
		/// </summary>
		/// <param name="member">Child member.</param>
		/// <returns>Parent member, or null for a member at the top of its hierarchy.</returns>
		Member GetParentMember( Member member );

		/// <summary>
		/// Runs the query described by the axis descriptors, keeps the tuples that are not hidden
		/// under a collapsed tuple, and returns the requested page of each axis.
		/// </summary>
		/// <param name="cubeName">Cube name.</param>
		/// <param name="schema">Schema of the cube.</param>
		/// <param name="nonEmptyCellsOnly">Indicates if empty tuples are left out.</param>
		/// <param name="requestedAxes">Descriptors of the axes, in axis order.</param>
		/// <param name="slicerAxis">Descriptor of the slicer.</param>
		/// <param name="paging">Page size and index of the categorical and series axes.</param>
		/// <param name="expandedTuples">Unique strings (Tuple.ToUniqueString) of the expanded tuples.</param>
		/// <returns>The resulting cell set, which also becomes CurrentCellSet.</returns>
		CellSet ExecuteCellSet( string cubeName, CubeDataSchema schema, bool nonEmptyCellsOnly, AxisDescriptorCollection requestedAxes, AxisDescriptor slicerAxis, CellSetPaging paging, ArrayList expandedTuples );
	}
}
