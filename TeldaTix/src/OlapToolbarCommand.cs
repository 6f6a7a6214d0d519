using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using Dundas.Olap.Data;
using System.Collections;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;

namespace TeldaTix
{
    /// <summary>
    /// Olap Toolbar command.
    /// </summary>
    [
    TypeConverter(typeof(NoNameExpandableObjectConverter))
    ]
    public class OlapToolbarCommand : ICommand
    {
        /// <summary>
        /// Insert a separator instead of the command
        /// </summary>
        public const string Separator = "---";
        /// <summary>
        /// Adds few pixels in the toolbar to place controls appropriately
        /// </summary>
        public const string Spacer = "||";

        private ExecuteCommand _commandCallback = null;
        private IToolbarClient _parent;
        private OlapToolbarCommandCollection _commands = null;
        private Image _imageDesigner = null;
        private Image _imageDefault = null; 
        private string _id = string.Empty;
        private string _uiParams = string.Empty;
        private string _defaultText = string.Empty;
        private string _text = string.Empty;
        private string _defaultDescription = string.Empty;
        private string _description = string.Empty;
        private bool _enabled = true;
        private bool _visible = true;
        private bool _toggled = false;
        private int _itemorderPriority = 0;
        private ToolbarMenuStyle _toolbarMenuStyle = ToolbarMenuStyle.Default;
        #region Events

        /// <summary>
        /// Fired when toolbar item is clicked
        /// </summary>
        [
        Description("Fires when toolbar item is selected"),
        Browsable(true),
        Category("Action")
        ]
        public event ExecuteEventHandler Execute;
        #endregion Events

        /// <summary>
        /// Empty constructor required for serialization
        /// </summary>
        public OlapToolbarCommand()
        {
            // Until Text is set, an instance built this way has separator text and no image, so
            // ICommand.IsSeparator is true for it.
            this._defaultText = OlapToolbarCommand.Separator;
        }


        /// <summary>
        /// Parent with no callback to add items under sub-menus.
        /// </summary>
        /// <param name="parent"></param>
        [EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)]
        public OlapToolbarCommand(IToolbarClient parent)
        {
            // OlapToolbarSettings uses this constructor for the group separators it inserts, so
            // changes to such a separator are flagged on that settings object.
            _parent = parent;
            this._defaultText = OlapToolbarCommand.Separator;
        }

        /// <summary>
        /// Constructor for simple non-menu commands
        /// </summary>
        /// <param name="commandID"></param>
        /// <param name="image"></param>
        /// <param name="displayText"></param>
        /// <param name="description"></param>
        public OlapToolbarCommand(string commandID, Image image, string displayText, string description)
        {
            // No argument is checked. The image given here is kept apart from a designer-assigned
            // one and only serves as the run-time fallback.
            _id = commandID;
            _defaultText = displayText;
            _defaultDescription = description;
            _imageDefault = image;
        }

        /// <summary>
        /// Constructor with callback
        /// </summary>
        /// <param name="executeCallback"></param>
        /// <param name="commandID"></param>
        /// <param name="image"></param>
        /// <param name="displayText"></param>
        /// <param name="description"></param>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public OlapToolbarCommand(ExecuteCommand executeCallback, string commandID, Image image, string displayText, string description)
        {
            // This callback runs before the Execute event is raised, and it receives the
            // parameters passed to ICommand.Execute.
            _commandCallback = executeCallback;
            _id = commandID;
            _defaultText = displayText;
            _defaultDescription = description;
            _imageDefault = image;
        }

        /// <summary>
        /// The image for the command.
        /// </summary>
        [NotifyParentProperty(true),
        Category("Appearance"),
        DefaultValue(""),
        Description("The image for the command."),
        Browsable(true)]
        public Image Image
        {
            get
            {
                // In design mode only an image assigned through the setter is shown, so the
                // constructor default never appears as a user value. At run time the default is
                // the fallback.
                if (_imageDesigner == null)
                {
                    if (IsDesignMode())
                        return null;
                    else
                        return this._imageDefault;
                }
                else
                {
                    return _imageDesigner;
                }
            }
            set
            {
                // This is a reference comparison, so assigning the same Image instance again flags
                // no change.
                if (_imageDesigner != value)
                {
                    _imageDesigner = value;
                    // doChanged flags the parent only in design mode. At run time property changes
                    // mark nothing as changed.
                    this.doChanged();
                }
            }
        }

        /// <summary>
        /// Used to determine changes to the imagedesigner property from the designer.
        /// </summary>
        /// <returns></returns>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeImage()
        {
            // Only a designer-assigned image is written. The constructor default is never
            // serialized.
            if (_imageDesigner != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The flag which determines if the command can be executed.
        /// </summary>
        [Category("Command"),
        NotifyParentProperty(true),
        DefaultValue(true),
        Description("The flag which determines if the command can be executed."),
        Browsable(true)]
        public virtual bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled != value)
                {
                    _enabled = value;
                    this.doChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the visibility attribute of the command on the toolbar.
        /// </summary>
        [NotifyParentProperty(true),
        Browsable(true),
        Category("Appearance"),
        DefaultValue(true),
        Description("Gets or sets the visibility attribute of the command on the toolbar.")]
        public virtual bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible != value)
                {
                    _visible = value;
                    this.doChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that determines whether the toolbar command is checked if the style of the toolbar command is <see cref="ToolbarMenuStyle.Toggle"/>. 
        /// Toolbar sub-items for command will only be displayed if toolbar command is checked. 
        /// When this property is false, command sub-items will not be visible; if true they will appear if either the Visible or 
        /// CommandVisibility properties allow.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false),
        Category("Behavior"),
        Description("Gets or sets a value that determines the checked style appearance of the command."),
        NotifyParentProperty(true),
        DefaultValue(false)
        ]
        public virtual bool Toggled
        {
            get { return _toggled; }
            set
            {
                if (_toggled != value)
                {
                    _toggled = value;
                    this.doChanged(); 
                }
            }
        }

        /// <summary>
        /// Gets or sets the text for the command. This is displayed as text on the toolbar sub-menu.
        /// </summary>
        [Browsable(true),
        NotifyParentProperty(true),
        Category("Appearance"),
        Description("Gets or sets the text for the command. This is displayed as text on the toolbar sub-menu.")
        ]
        public string Text
        {
            get
            {
                // Null or empty custom text falls back to the constructor text, so assigning an
                // empty string restores the default.
                if (!string.IsNullOrEmpty(this._text))
                    return this._text;
                else
                    return this._defaultText;
            }

            set
            {
                if (_text != value)
                {
                    _text = value;
                    doChanged();
                }
            }
        }

        /// <summary>
        /// Used to determine changes to the Text property from the designer.
        /// </summary>
        /// <returns></returns>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        public bool ShouldSerializeText()
        {
            // Text equal to the constructor default is not written, and neither is null or empty
            // text.
            if (_text == null || _text.Equals(_defaultText))
                return false;
            if (_text == string.Empty)
                return false;
            return true;
        }

        /// <summary>
        /// Resets the text back to the original.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)]
        public void ResetText()
        {
            // Text returns the constructor default again after this. No change is flagged.
            this._text = string.Empty;
        }


        /// <summary>
        /// The description text for the command. This is displayed as a tooltip on the toolbar.
        /// </summary>
        [Category("Appearance"),
        NotifyParentProperty(true),
        Browsable(true),
        Description("The description text for the command. This is displayed as a tooltip on the toolbar.")]
        public string Description
        {
            get
            {
                // Like Text, an empty custom description falls back to the constructor
                // description.
                if (!string.IsNullOrEmpty(this._description))
                    return this._description;
                else
                    return this._defaultDescription;
            }
            set
            {
                if (this._description != value)
                {
                    this._description = value;
                    doChanged();
                }
            }
        }

        /// <summary>
        /// Used to determine changes to the description property from the designer.
        /// </summary>
        /// <returns></returns>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        internal bool ShouldSerializeDescription()
        {
            // CompareTo is a culture-sensitive comparison, unlike the Equals used for Text.
            if (this._defaultDescription.CompareTo(this._description) == 0)
                return false;
            if (this._description == string.Empty)
                return false;
            return true;
        }
        /// <summary>
        /// Resets the property back to the original.
        /// </summary>
        [Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never)]
        internal void ResetDescription()
        {
            // Description returns the constructor default again after this. No change is flagged.
            this._description = string.Empty;
        }

        /// <summary>
        /// The order of the item in the toolbar.
        /// </summary>
        [Description("The order of the item in the toolbar."),
        Browsable(true),
        DefaultValue(0),
        Category("Appearance"),
        NotifyParentProperty(true)]
        public virtual int ItemPriority
        {
            get
            {
                return this._itemorderPriority;
            }
            set
            {
                // Other code reads this value through ICommand.ItemOrderIndex.
                if (_itemorderPriority != value)
                {
                    this._itemorderPriority = value;
                    this.doChanged();
                }
            }
        }

        /// <summary>
        /// Gets the name of the command.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false),
        NotifyParentProperty(true),
        Category("Misc"),
        DefaultValue(""),
        Description("Gets the name of the command.")]
        public string CommandName
        {
            // This is read-only; only the constructors and Assign set the identifier.
            get { return _id; }
        }

        /// <summary>
        /// Gets or sets the optional parameters of the command.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false),
        NotifyParentProperty(true),
        Category("Misc"),
        DefaultValue(""),
        Description("Gets or sets the optional parameters of the command.")]
        public string Parameters
        {
            get { return _uiParams; }
            // Setting this flags no change. Other code reads the value through
            // ICommand.UIParameters.
            set { _uiParams = value; }
        }

        /// <summary>
        /// The parent IToolbarClient instance.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false),
        Description("The parent IToolbarClient instance.")]
        public IToolbarClient Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                // _parent is assigned first, so a child collection created lazily by the next line
                // is built with the new parent. The collection's Parent is then set as well.
                _parent = value;
                this.Commands.Parent = value;
            }
        }

        /// <summary>
        /// Gets or sets the popup style of the command.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false),
        Description("Gets or sets the popup style of the command.")]
        public ToolbarMenuStyle PopupStyle
        {
            get
            {
                return this._toolbarMenuStyle;
            }
            set
            {
                // Changing the style flags no change. Other code reads it through
                // ICommand.ToolbarMenuStyle.
                this._toolbarMenuStyle = value;
            }
        }

        /// <summary>
        /// Child toolbar commands. This is where sub-menus are stored.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Browsable(false)]
        public OlapToolbarCommandCollection Commands
        {
            get
            {
                // The collection is created on first access with whatever Parent is set at that
                // moment, which may be null.
                if (_commands == null)
                {
                    _commands = new OlapToolbarCommandCollection(this.Parent);
                }
                return _commands;
            }
        }

        /// <summary>
        /// Asssign another IToolbarCommand to this instance.
        /// </summary>
        /// <param name="command"></param>
        [EditorBrowsable(EditorBrowsableState.Never),
        Browsable(false)]
        public void Assign(ICommand command)
        {
            // Values are read through ICommand, whose DisplayText and Description fall back on
            // each other. For example, a source with empty text and description "Save" gives this
            // command the text "Save". No change is flagged.
            this._id = command.CommandID;
            this._text = command.DisplayText;
            this._description = command.Description;
            this._visible = command.IsVisible;
            this._enabled = command.IsEnabled;
            this._toggled = command.IsToggled;
            // Any source image, even a default one, is stored as designer-assigned, so
            // ShouldSerializeImage becomes true.
            this._imageDesigner = command.Image;
            this.Commands.AddRange(command.Commands);
        }

        /// <summary>
        /// The parent is either a control itself or a settings object whose owner is a control.
        /// Anything else yields null.
        /// </summary>
        Control GetParentControl()
        {
            if (this.Parent is Control)
                return this.Parent as Control;
            if (this.Parent is OlapToolbarSettings)
                return ((OlapToolbarSettings)this.Parent).CtrlParent;
            return null;
        }

        bool IsDesignMode()
        {
            // Design mode holds only when the parent control is sited and its site reports design
            // mode.
            return GetParentControl() != null && GetParentControl().Site != null && GetParentControl().Site.DesignMode;
        }

        private void doChanged()
        {
            // When IsDesignMode is true, a parent control exists, so Parent is not null here.
            if (IsDesignMode())
                this.Parent.IsChanged = true;
        }

        /// <summary>
        /// Returns the kind of the command, or its name for regular commands.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Separators and spacers get fixed labels. Other commands show their identifier, which
            // may be empty.
            if (((ICommand)this).IsSeparator)
                return StringDecoder.Decode("ᒼᓎᓙᓊᓛᓊᓝᓘᓛ");
            if (((ICommand)this).IsSpace)
                return StringDecoder.Decode("ᒼᓙᓊᓌᓎᓛ");
            return this.CommandName;
        }

#region ICommand Members

        IToolbarClient ICommand.Owner
        {
            get { return this.Parent; }
            set { this.Parent = value; }
        }

        string ICommand.CommandID
        {
            get { return this._id; }
        }

        string ICommand.DisplayText
        {
            get 
            {
                // Text already falls back to the constructor text. Description is used only when
                // both of those are empty.
                if (!string.IsNullOrEmpty(this.Text))
                    return this.Text;
                else
                    return this.Description; 
            }
        }

        string ICommand.Description
        {
            get 
            {
                if (!string.IsNullOrEmpty(this.Description))
                    return this.Description;
                else
                    return this.Text;
            }
        }

        Image ICommand.Image
        {
            get
            {
                // Unlike the public Image property, this ignores design mode, so the separator and
                // spacer checks see the default image too.
                if (this._imageDesigner != null)
                    return this._imageDesigner;
                else
                    return this._imageDefault;
            }
        }

        string ICommand.UIParameters
        {
            get { return this._uiParams; }
        }


        bool ICommand.IsEnabled
        {
            get { return this._enabled; }
        }

        bool ICommand.IsVisible
        {
            get { return this._visible; }
        }

        bool ICommand.IsToggled
        {
            get { return this._toggled; }
        }

        bool ICommand.IsSeparator
        {
            get 
            {
                // A command becomes a separator only when it has no image and its text is exactly
                // "---". The same text with an image gives a normal command.
                return ((ICommand)this).Image == null && this.Text == OlapToolbarCommand.Separator;
            }
        }

        bool ICommand.IsSpace
        {
            get
            {
                // A command becomes a spacer only when it has no image and its text is exactly
                // "||".
                return ((ICommand)this).Image == null && this.Text == OlapToolbarCommand.Spacer;
            }
        }

        int ICommand.ItemOrderIndex
        {
            get { return this._itemorderPriority; }
        }

        /// <summary>
        /// Invoked when the item is clicked.
        /// </summary>
        /// <param name="UIParameters"></param>
        void ICommand.Execute(string UIParameters)
        {
            //execute callback
            if (_commandCallback != null)
                _commandCallback(UIParameters);
            //fire event
            OnExecute(this.Parent, new CommandExecuteEventArgs(this));
        }

        /// <summary>
        /// Gets child commands
        /// </summary>
        IEnumerable<ICommand> ICommand.Commands
        {
            get { return this.Commands.ToGenericList(); }
        }

        /// <summary>
        /// Type of the toolbar item
        /// </summary>
        ToolbarMenuStyle ICommand.ToolbarMenuStyle
        {
            get 
            {
                return this._toolbarMenuStyle;
            }
        }
#endregion

        /// <summary>
        /// Delegate handled when the command is executed.
        /// </summary>
        /// <param name="uIParameters"></param>
        public delegate void ExecuteCommand(string uIParameters);
        /// <summary>
        /// Called when the Default Image has to be loaded because none was supplied.
        /// </summary>
        /// <returns></returns>
        public delegate string GetDefaultImage();


        /// <summary>
        /// Command execute event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ExecuteEventHandler(object sender, CommandExecuteEventArgs e);
        /// <summary>
        /// Event args for command execute event
        /// </summary>
        public class CommandExecuteEventArgs : EventArgs
        {
            private OlapToolbarCommand _command;
            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="command"></param>
            public CommandExecuteEventArgs(OlapToolbarCommand command)
            {
                this._command = command;
            }

            /// <summary>
            /// The command fo the event.
            /// </summary>
            public OlapToolbarCommand Command { get { return this._command; } }

            /// <summary>
            /// Command Name
            /// </summary>
            public string CommandName { get { return ((ICommand)this._command).CommandID; } }
        }

        /// <summary>
        /// Raises the Execute event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="OlapToolbarCommand.CommandExecuteEventArgs"/> that contains the event data.</param>
        protected virtual void OnExecute(object sender, CommandExecuteEventArgs e)
        {
            // The sender argument is not passed on. Handlers always receive this command as
            // sender.
            if (Execute != null)
                Execute(this,  e);
        }

        /// <summary>
        /// Doesnt convert value to text. (empty instead)
        /// </summary>
        internal class EmptyStringConverter : ExpandableObjectConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType != typeof(string))
                {
                    // Only conversion to string is supported. Any other destination type throws
                    // the converter's standard exception.
                    throw (GetConvertToException(value, destinationType));
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Converter class for the OlapToolbarCommand type.  Converts the command into an instance descriptor
        /// that uses the empty constructor.
        /// </summary>
        internal class InstanceDescriptorConverter : ExpandableObjectConverter
        {
            /// <summary>
            /// Converts the command into an instance descriptor if requested.
            /// </summary>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                    return true;

                return base.CanConvertTo(context, destinationType);
            }

            /// <summary>
            /// Converts the command into an instance descriptor if requested.
            /// </summary>
            public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
            {
                if ((destinationType == typeof(InstanceDescriptor)) && (value is OlapToolbarCommand))
                {
                    // The descriptor uses the parameterless constructor with no arguments, so
                    // generated code creates the command empty and then assigns only the
                    // properties marked for serialization.
                    ConstructorInfo ci = typeof(OlapToolbarCommand).GetConstructor(System.Type.EmptyTypes);
                    return new InstanceDescriptor(ci, null);
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }
        }
    }
}
