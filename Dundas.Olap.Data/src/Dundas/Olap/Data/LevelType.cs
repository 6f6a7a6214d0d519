/*
 * Level types, with the OLE DB for OLAP LEVEL_TYPE codes the provider reads; only the types the
 * code tells apart are listed, and the provider maps any other code to Regular.
 */
namespace Dundas.Olap.Data
{
	/// <summary>
	/// Type of a level.
	/// </summary>
	public enum LevelType
	{
		/// <summary>
		/// Ordinary level (MDLEVEL_TYPE_REGULAR).
		/// </summary>
		Regular = 0x0000,

		/// <summary>
		/// Top level that holds the single All member (MDLEVEL_TYPE_ALL).
		/// </summary>
		All = 0x0001
	}
}
