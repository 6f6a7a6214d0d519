/*
 * Holds the ICommand objects of a toolbar client and keeps each command's Owner in step with
 * membership. OnValidate rejects anything that is not an ICommand. The insert and set hooks give a
 * command the collection's parent as Owner, and the remove and set hooks reset it to null. Both
 * clearing paths remove items one at a time through RemoveAt, so the remove hook runs for each.
 * Changing Parent leaves commands already in the list untouched; only later inserts get the new
 * value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;

namespace TeldaTix
{
    /// <summary>
    /// Represents a collection of ICommand objects.
    /// </summary>
    public class OlapToolbarCommandCollection : System.Collections.CollectionBase, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable
    {
        #region Fields

        /// <summary>
        /// Given as Owner to each command inserted or set while it holds this value.
        /// </summary>
        private IToolbarClient _parent = null;

        #endregion

        #region Constructors

        /// <summary>
        /// The default constructor for this class.
        /// </summary>
        public OlapToolbarCommandCollection(IToolbarClient parent)
        {
            _parent = parent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The parent IToolbarClient instance.
        /// </summary>
        [
        Description("The parent IToolbarClient instance."),
        Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public IToolbarClient Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }

        /// <summary>
        /// Used to index individual items in the collection.
        /// </summary>
        public ICommand this[int index]
        {
            get
            {
                return (ICommand)List[index];
            }
            set
            {
                List[index] = value;
            }
        }

        #endregion

        #region Methods

        public int Add(ICommand command)
        {
            return List.Add(command);
        }

        public int IndexOf(ICommand command)
        {
            return List.IndexOf(command);
        }

        public void Insert(int index, ICommand command)
        {
            List.Insert(index, command);
        }

        public void Remove(ICommand command)
        {
            List.Remove(command);
        }

        public bool Contains(ICommand command)
        {
            return List.Contains(command);
        }

        public void AddRange(IEnumerable<ICommand> commands)
        {
            foreach (ICommand c in commands)
            {
                this.Add(c);
            }
        }

        public IList<ICommand> ToGenericList()
        {
            List<ICommand> ret = new List<ICommand>();
            // Copies the current items into a new list and wraps it read-only, so later changes to
            // this collection do not appear in the result.
            foreach (ICommand c in this)
            {
                ret.Add(c);
            }

            return ret.AsReadOnly();
        }

        #endregion

        #region Event Handlers
        
        protected override void OnClear()
        {
            // Removing index 0 repeatedly lets OnRemoveComplete clear each Owner. With three items
            // the loop runs three times, and base.OnClear then sees an empty list.
            while (this.Count > 0)
                RemoveAt(0);
            base.OnClear();
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            ((ICommand)value).Owner = this._parent;
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);
            ((ICommand)oldValue).Owner = null;
            ((ICommand)newValue).Owner = this._parent;
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);
            ((ICommand)value).Owner = null;
        }

        protected override void OnValidate(object value)
        {
            base.OnValidate(value);
            if (!(value is ICommand))
                throw(new ArgumentException());
        }

        #endregion

		/// <summary>
		/// Reached only through an IList reference, this path skips OnClear and OnClearComplete but
		/// still releases each Owner via RemoveAt.
		/// </summary>
		void System.Collections.IList.Clear()
		{
			while ( this.Count > 0 )
				RemoveAt( 0 );
		}

		int System.Collections.IList.Add(object value)
		{
			this.OnValidate(value);
			this.OnInsert(this.InnerList.Count, value);
			int index = this.InnerList.Add(value);
			try
			{
				this.OnInsertComplete(index, value);
			}
			catch (Exception)
			{
				// Undoes the insert if setting Owner throws, so no command stays listed with an
				// unset Owner. On an empty list, index 0 is removed again before rethrowing.
				this.InnerList.RemoveAt(index);
				throw;
			}
			return index;
		}

    }
}
