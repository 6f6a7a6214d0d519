/*
 * Groups toolbar commands for one owner and presents them to the toolbar through IToolbarClient.
 * Commands come from the Commands collection plus any embedded commands a subclass returns from
 * GetEmbededCommands; IToolbarClient.Commands keeps the visible ones and wraps them with a
 * generated separator. Property setters call Invalidate, which sets IsChanged, and
 * OlapToolbarCommand raises the same flag through its Parent in design mode. A raised flag reaches
 * the toolbar only when the settings are initialized and the owner is a sited Control offering an
 * IToolbarControl service.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Reflection;

using Dundas.Olap.Data;
using System.ComponentModel;

namespace TeldaTix
{
    /// <summary>
    /// Olap Toolbar settings for rows, columns, filters, and intersection/popup panels
    /// </summary>
    [
    TypeConverter(typeof(NoNameExpandableObjectConverter))
    ]
    public class OlapToolbarSettings : IToolbarClient
    {
        /// <summary>
        /// Leaves _owner null and _initialized false, so the IsChanged setter ignores every write
        /// on an instance built this way.
        /// </summary>
        private OlapToolbarSettings()
        {
        }
        /// <summary>
        /// Constructor requires control instance
        /// </summary>
        /// <param name="owner"></param>
        public OlapToolbarSettings(IToolbarClient owner)
        {
            // Marking the instance initialized here lets changes propagate from the first property
            // set onward.
            this._owner = owner;
            this._initialized = true;
        }
        private void _toolbarItems_Change(object sender, EventArgs e)
        {
            this._initialized = true;
        }

        /// <summary>
        /// Null when the owner is not a Control, for example when it is an OlapManager.
        /// </summary>
        internal Control CtrlParent { get { return this._owner as Control; } }


        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public IToolbarClient Owner
        {
            get
            {
                return this._owner;
            }
        }

        /// <summary>
        /// Looks for a property named OlapManager on the owning control through TypeDescriptor,
        /// ignoring case. If there is no control or no such property, it falls back to treating the
        /// owner itself as an OlapManager, which yields null for other owners.
        /// </summary>
        OlapManager OlapManager
        {
            get
            {
                if (CtrlParent != null)
                {
                    PropertyDescriptor propDesc = TypeDescriptor.GetProperties(CtrlParent).Find("OlapManager", true);
                    if(propDesc!=null)
                        return (OlapManager)propDesc.GetValue(CtrlParent);
                }
                return this.Owner as OlapManager;
            }
        }

        IToolbarClient _owner;
        /// <summary>
        /// -1 means not set. The getter then returns GetDefaultOrderBase(), 200 here, so setting
        /// 150 gives 150 and setting -1 goes back to 200.
        /// </summary>
        int _groupPriority = -1;
        ToolbarSeparatorPlacement _separatorPlacement;

        /// <summary>
        /// Order of the toolbar group.
        /// </summary>
        [Bindable(true),
        NotifyParentProperty(true),
        Description("Gets or sets the group priority of the OLAP Toolbar command."),
        Category("Olap Toolbar"),
        ParenthesizePropertyName(true)]
        public virtual int GroupPriority
        {
            get
            {
                if (_groupPriority != -1)
                    return this._groupPriority;
                return GetDefaultOrderBase();
            }
            set
            {
                if (this._groupPriority != value)
                {
                    this._groupPriority = value;
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// Used by the deisgner to determine changes to the group priority property.
        /// </summary>
        /// <returns></returns>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeGroupPriority()
        {
            // Compares the effective value, so a priority explicitly set to the default 200 is
            // treated like an unset one and not serialized.
            return (this.GroupPriority != GetDefaultOrderBase());
        }

        /// <summary>
        /// Determines when to show separator on toolbar.
        /// </summary>
        [Bindable(true),
        ParenthesizePropertyName(true),
        NotifyParentProperty(true),
        Description("Determines the OLAP Toolbar separator placement."),
        DefaultValue(ToolbarSeparatorPlacement.BeforeGroup),
        Category("Olap Toolbar")]
        public virtual ToolbarSeparatorPlacement SeparatorPlacement
        {
            get
            {
                return this._separatorPlacement;
            }
            set
            {
                if (this._separatorPlacement != value)
                {
                    this._separatorPlacement = value;
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// Created on first read of Commands with the owner as parent, not this settings object, so
        /// child commands report changes to the owner.
        /// </summary>
        OlapToolbarCommandCollection _toolbarItems = null;


        /// <summary>
        /// Toolbar command collection.
        /// </summary>
        [Browsable(false),
        Category("Olap Toolbar"),
        NotifyParentProperty(true),
        Description("Gets the toolbar command collection."),
        Bindable(true)]
        public virtual OlapToolbarCommandCollection Commands
        {
            get
            {
                if (this._toolbarItems == null)
                {
                    this._toolbarItems = new OlapToolbarCommandCollection(this.Owner);
                }
                return this._toolbarItems;
            }
        }

        bool _showInToolbar = true;
        /// <summary>
        /// Set this to false if you don't want this user interface item to appear in the toolbar.
        /// </summary>
        [NotifyParentProperty(true),
        ParenthesizePropertyName(true),
        Category("Olap Toolbar"),
        Bindable(true),
        DefaultValue(true),
        Description("Gets or sets a value indicating whether or not toolbar items are to be shown.")
        ]
        public bool ShowInToolbar
        {
            get { return this._showInToolbar; }
            set
            {
                if (this._showInToolbar != value)
                {
                    this._showInToolbar = value;
                    this.Invalidate();
                }
            }
        }

        IList<OlapToolbarCommand> _separatorCommands;
        /// <summary>
        /// Gets the list of toolbar commands which are separators
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public IList<OlapToolbarCommand> Separators
        {
            get
            {
                // The list is built on the first read and then kept, so commands added afterwards
                // do not appear in it.
                if (_separatorCommands == null)
                {
                    List<OlapToolbarCommand> separators = new List<OlapToolbarCommand>();
                    // Embedded commands are scanned before the collection, which fixes the order
                    // of the result; only OlapToolbarCommand instances qualify.
                    foreach (ICommand basecommand in this.GetEmbededCommands())
                    {
                        if (basecommand is OlapToolbarCommand && basecommand.IsSeparator)
                        {
                            separators.Add((OlapToolbarCommand)basecommand);
                        }
                    }

                    //add commands
                    foreach (ICommand basecommand in this.Commands)
                    {
                        if (basecommand is OlapToolbarCommand && basecommand.IsSeparator)
                        {
                            separators.Add((OlapToolbarCommand)basecommand);
                        }
                    }
                    _separatorCommands = separators.AsReadOnly();
                }

                return _separatorCommands;
            }

        }

        /// <summary>
        /// Inherited method. Returns default order base.
        /// </summary>
        /// <returns></returns>
        protected virtual int GetDefaultOrderBase()
        {
            // Base value for GroupPriority when none is set; subclasses override it to position
            // their group.
            return 200;
        }

        /// <summary>
        /// Determines whether the object has been initialized.
        /// </summary>
        /// <returns></returns>
        protected virtual bool IsInitalized()
        {
            // Virtual so subclasses can decide when IsChanged writes start taking effect.
            return this._initialized;
        }
        
        /// <summary>
        /// Call this method to invalidate the settings and call the callback to changes. After this method call the SettingsChanged callback function will be called
        /// </summary>
        public void Invalidate()
        {
            ((IToolbarClient)this).IsChanged = true;
        }


        bool _initialized;
        bool _changed;

        /// <summary>
        /// Inherited method. Returns new list.
        /// </summary>
        /// <returns></returns>
        protected virtual IList<ICommand> GetEmbededCommands()
        {
            // Returns a fresh empty list on every call, so the base class contributes no built-in
            // commands.
            return new List<ICommand>();
        }

        string IToolbarClient.ToolbarClientID
        {
            get {
                // Falls back to a fixed identifier when the owner is not a Control.
                if (CtrlParent == null)
                    return "Default";
                return this.CtrlParent.Name;
            }
        }

        IEnumerable<ICommand> IToolbarClient.Commands
        {
            get
            {
                // Stays empty when ShowInToolbar is false, so a hidden group contributes neither
                // commands nor a separator.
                List<ICommand> visibleCommands = new List<ICommand>();
                //if we are allowed to show
                if (this.ShowInToolbar)
                {
                    // Collection commands come first and embedded commands follow; that order is
                    // kept in the result.
                    List<ICommand> allCommands = new List<ICommand>();
                    //get the toolbar items associated with the current item
                    allCommands.AddRange(( Commands.ToGenericList()));

                    //add commands
                    allCommands.AddRange(this.GetEmbededCommands());

                    //add commands
                    foreach (ICommand basecommand in allCommands)
                    {
                        if (basecommand.IsVisible)
                            visibleCommands.Add(basecommand);
                    }

                    // The separator is added only when at least one command is visible, so an
                    // empty group leaves no lone separator. A command built with the parent
                    // constructor has the separator text and no image, so IsSeparator is true for
                    // it; placements other than BeforeGroup and AfterGroup add none.
                    if (visibleCommands.Count > 0)
                    {
                        if (this.SeparatorPlacement == ToolbarSeparatorPlacement.BeforeGroup)
                        {
                            visibleCommands.Insert(0, new OlapToolbarCommand(this));
                        }
                        else if (this.SeparatorPlacement == ToolbarSeparatorPlacement.AfterGroup)
                        {
                            visibleCommands.Add(new OlapToolbarCommand(this));
                        }
                    }
                }
                // Built anew on each read, so callers get a snapshot and cannot modify the
                // settings through it.
                return visibleCommands.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the Group Order Base.
        /// </summary>
        int IToolbarClient.GroupOrderBase
        {
            // Exposes the effective priority, including the default of 200 when none was set.
            get { return this.GroupPriority; }
        }

        bool IToolbarClient.IsChanged
        {
            get { return this._changed; }
            set
            {
                // Writes before initialization are dropped, so _changed keeps its previous value.
                if (this.IsInitalized())
                {
                    this._changed = value;
                    // Only raising the flag notifies the toolbar; clearing it just resets the
                    // field.
                    if (value)
                    {
                        if(this.CtrlParent!=null)
                        {
                            // The IToolbarControl service is looked up through the control's site,
                            // so a control with no site is never asked to invalidate.
                            IToolbarControl ctl = this.CtrlParent.Site != null ? this.CtrlParent.Site.GetService(typeof(IToolbarControl)) as IToolbarControl : null;
                            if (ctl != null)
                            {
                                ctl.Invalidate();
                            }
                        }
                    }
                }
            }
        }
    }
}
