/*
 * Typed list of members. A collection made for a level or a parent member gives the members
 * added to it that level or parent when they have none; a tuple's collection has no owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dundas.Olap.Data
{
	/// <summary>
	/// Strongly typed collection of Member objects.
	/// </summary>
	public class MemberCollection : System.Collections.CollectionBase
	{
		#region Fields

		/// <summary>
		/// Level whose members the collection holds, or null.
		/// </summary>
		private Level _parentLevel;

		/// <summary>
		/// Member whose children the collection holds, or null.
		/// </summary>
		private Member _parentMember;

		#endregion // Fields


		#region Constructors

		/// <summary>
		/// Collection without an owner, as used by a tuple.
		/// </summary>
		internal MemberCollection()
		{
		}

		/// <summary>
		/// Collection of the members of a level.
		/// </summary>
		/// <param name="parentLevel">Level the members belong to.</param>
		public MemberCollection( Level parentLevel )
		{
			this._parentLevel = parentLevel;
		}

		/// <summary>
		/// Collection of the child members of a member.
		/// </summary>
		/// <param name="parentMember">Parent of the members.</param>
		public MemberCollection( Member parentMember )
		{
			this._parentMember = parentMember;
		}

		#endregion // Constructors


		#region Indexers

		/// <summary>
		/// Gets or sets the member at the given position.
		/// </summary>
		public Member this[ int index ]
		{
			get { return (Member)this.List[ index ]; }
			set { this.List[ index ] = value; }
		}

		#endregion // Indexers


		#region Methods

		/// <summary>
		/// Adds a member to the collection.
		/// </summary>
		/// <param name="member">Member object.</param>
		/// <returns>Member index.</returns>
		public int Add( Member member )
		{
			return this.List.Add( member );
		}

		protected override void OnInsert( int index, object value )
		{
			this.Adopt( (Member)value );
			base.OnInsert( index, value );
		}

		protected override void OnSet( int index, object oldValue, object newValue )
		{
			this.Adopt( (Member)newValue );
			base.OnSet( index, oldValue, newValue );
		}

		/// <summary>
		/// Gives a member without a level or parent the collection's owner. A member that has
		/// one keeps it, so a member can sit in a tuple and in its level at the same time.
		/// </summary>
		/// <param name="member">Member being added.</param>
		private void Adopt( Member member )
		{
			if( member == null )
			{
				throw new ArgumentNullException( "value" );
			}
			if( this._parentLevel != null && member.ParentLevel == null )
			{
				member.ParentLevel = this._parentLevel;
			}
			if( this._parentMember != null && member.KnownParentMember == null )
			{
				member.ParentMember = this._parentMember;
			}
		}

		/// <summary>
		/// Fills result with the visible members of source. They are ordered by caption when the
		/// axis holds a descriptor of the dimension whose MemberSortOrder is set; otherwise they
		/// keep the provider's order.
		/// </summary>
		/// <param name="source">Members to pick from; may be null.</param>
		/// <param name="result">Collection to fill.</param>
		/// <param name="dimension">Dimension of the members; may be null.</param>
		/// <param name="axis">Axis the members are shown on; may be null.</param>
		/// <returns>The result collection.</returns>
		internal static MemberCollection GetVisibleMembers( MemberCollection source, MemberCollection result, Dimension dimension, AxisDescriptor axis )
		{
			List<Member> visible = new List<Member>();
			if( source != null )
			{
				foreach( Member member in source )
				{
					if( member.Visible )
					{
						visible.Add( member );
					}
				}
			}

			MemberSortOrder sortOrder = MemberSortOrder.None;
			if( dimension != null && axis != null )
			{
				DimensionDescriptor descriptor = axis.Dimensions.FindByName( dimension.Name );
				if( descriptor == null )
				{
					descriptor = axis.Dimensions.FindByName( dimension.UniqueName );
				}
				if( descriptor != null )
				{
					sortOrder = descriptor.MemberSortOrder;
				}
			}

			IEnumerable<Member> ordered = visible;
			if( sortOrder == MemberSortOrder.Ascending || sortOrder == MemberSortOrder.BreakHierarchyAsc )
			{
				// OrderBy is stable, so members with equal captions keep the provider's order.
				ordered = visible.OrderBy( member => member.Caption, StringComparer.CurrentCulture );
			}
			else if( sortOrder != MemberSortOrder.None )
			{
				ordered = visible.OrderByDescending( member => member.Caption, StringComparer.CurrentCulture );
			}

			foreach( Member member in ordered )
			{
				result.Add( member );
			}
			return result;
		}

		#endregion // Methods
	}
}
