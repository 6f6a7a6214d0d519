/*
 * One position of an axis: a member of each dimension on the axis, outermost first. Its unique
 * string identifies the position in OlapReport.ExpandedTuples.
 */
using System.Text;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Tuple of members that makes one position of an axis.
	/// </summary>
	public class Tuple
	{
		#region Fields

		/// <summary>
		/// The collection has no owner, so adding a member leaves its ParentLevel and ParentMember alone.
		/// </summary>
		private MemberCollection _members = new MemberCollection();

		#endregion // Fields


		#region Properties

		/// <summary>
		/// Gets the members of the tuple, outermost dimension first.
		/// </summary>
		public MemberCollection Members
		{
			get { return this._members; }
		}

		#endregion // Properties


		#region Methods

		/// <summary>
		/// Gets the unique names of the members joined with nothing between them, for example
		/// "[Store].[USA][Time].[1997]". OlapManager.SplitTuplePath splits that form on "][".
		/// </summary>
		/// <returns>Unique string of the tuple.</returns>
		public string ToUniqueString()
		{
			StringBuilder uniqueString = new StringBuilder();
			foreach( Member member in this._members )
			{
				uniqueString.Append( member.UniqueName );
			}
			return uniqueString.ToString();
		}

		#endregion // Methods
	}
}
