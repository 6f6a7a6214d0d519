namespace TeldaTix {
    #region Using Directives

    using Dundas.Olap.Data;
    using System;
    using System.Drawing.Design;
    using System.ComponentModel;

    #endregion  //Using Directives

    /// <summary>
    /// This class defines various user-facing settings for a CubeDimensionBrowser instance.
    /// </summary>
    [Serializable, TypeConverter(typeof(NoNameExpandableObjectConverter))]
    public class CubeBrowserSettings {
        #region Properties

        #region Public

        /// <summary>
        /// The flag that determines if multiple member selection from the same dimension on the slicer axis is allowed.
        /// </summary>
        /// <value>True allows multiple member selection from the same dimension on the slicer axis.</value>                
        [DefaultValue(true)]
        [Description("Gets or sets the flag that determines if multiple member selection from the same dimension on the slicer axis is allowed.")]
        public virtual bool AllowMultipleSlicerMemberSelection {
            // Every property is virtual, so a subclass can override it. The accessors here only
            // read and write the backing field, with no validation and no change notification.
            get {
                return this.allowMultipleSlicerMemberSelection;
            }
            set {
                this.allowMultipleSlicerMemberSelection = value;
            }
        }

        /// <summary>
        /// The flag that determines if multiple hierarchies from the same dimension CAN be placed on the same or different axes.
        /// </summary>
        /// <value>True means it's allowed.</value>                
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DefaultValue(false),
        Description("Gets or sets the flag that determines if multiple hierarchies from the same dimension can be placed on the same or different axes.")]
        public virtual bool AllowMultipleHierarchiesFromSameDimensionOnAxis {
            // Hidden from the property grid and from IntelliSense, but still public and virtual:
            // code can set it, subclasses can override it, and its field is still serialized.
            get {
                return this.allowMultipleHierarchiesFromSameDimensionOnAxis;
            }
            set {
                this.allowMultipleHierarchiesFromSameDimensionOnAxis = value;
            }
        }

        /// <summary>
        /// The flag that indicates that level caption should be shown instead of the dimension caption 
        /// on the axis DimensionDescriptor button.
        /// </summary>
        /// <value>True means that level caption should be shown instead of the dimension caption.</value>
        [DefaultValue(false), Browsable(false), EditorBrowsable(EditorBrowsableState.Never), Description("Gets or sets the flag that indicates that level caption should be shown instead of the dimension caption on the axis DimensionDescriptor button.")]
        public virtual bool ShowLevelCaptionInDimensionDescriptor {
            // Hidden like AllowMultipleHierarchiesFromSameDimensionOnAxis. It defaults to false,
            // so the dimension caption is used unless code turns this on.
            get {
                return this.showLevelCaptionInDimensionDescriptor;
            }
            set {
                this.showLevelCaptionInDimensionDescriptor = value;
            }
        }

        /// <summary>
        /// The NamedSetPlacement value that defines if NamedSets are shown in the CubeDimensionBrowser tree and which folder will contain them.
        /// </summary>
        /// <value>The NamedSetPlacement value where NamedSet folder will be shown in the CubeDimensionBrowser.</value>
        [DefaultValue(NamedSetPlacement.InDimensionFolder), Editor(typeof(FlagsEnumUITypeEditor), typeof(UITypeEditor)), Description("Gets or sets the NamedSetPlacement value that defines if NamedSets are shown in the CubeDimensionBrowser tree and which folder will contain them.")]
        public virtual NamedSetPlacement ShowNamedSets {
            // The setter stores any NamedSetPlacement value as given; nothing here checks that it
            // is a defined member.
            get {
                return this.showNamedSets;
            }
            set {
                this.showNamedSets = value;
            }
        }

        /// <summary>
        /// FolderUsageCondition value that defines if measures are shown in folders within the CubeDimensionBrowser.
        /// </summary>
        /// <value>The FolderUsageCondition value that defines if measures are shown in folders within the CubeDimensionBrowser.</value>
        [DefaultValue(FolderUsageCondition.WhenMoreThanOneElement), Description("Gets or sets the FolderUsageCondition that defines if measures are shown in folders within the CubeDimensionBrowser.")]
        public virtual FolderUsageCondition ShowMeasuresInFolders {
            get {
                return this.showMeasuresInFolders;
            }
            set {
                this.showMeasuresInFolders = value;
            }
        }

        /// <summary>
        /// FolderUsageCondition value that defines if hierarchies are shown in folders inside the CubeDimensionBrowser.
        /// </summary>
        /// <value>FolderUsageCondition value that defines if hierarchies are shown in folders inside the CubeDimensionBrowser.</value>
        [DefaultValue(FolderUsageCondition.WhenMoreThanOneElement), Description("Gets or sets the FolderUsageCondition that defines if hierarchies are shown in folders inside the CubeDimensionBrowser.")]
        public virtual FolderUsageCondition ShowHierarchiesInFolders {
            get {
                return this.showHierarchiesInFolders;
            }
            set {
                this.showHierarchiesInFolders = value;
            }
        }

        /// <summary>
        /// The flag that defines if attribute hierarchies are shown in the CubeDimensionBrowser tree.
        /// </summary>
        /// <value>True means that attribute hierarchies are shown in the CubeDimensionBrowser tree.</value>        
        [DefaultValue(true), Description("Gets or sets the flag that indicates if attribute hierarchies should be shown in the CubeDimensionBrowser tree.")]
        public virtual bool ShowAttributeHierarchies {
            get {
                return this.showAttributeHierarchies;
            }
            set {
                this.showAttributeHierarchies = value;
            }
        }        

        #endregion //Public

        #region Private

        /// <summary>
        /// Each initializer must equal the DefaultValue attribute on its property. The designer
        /// writes a property only when its value differs from that attribute, and Reset in the
        /// property grid restores the attribute's value, so a mismatch makes a reloaded form or a
        /// reset quietly end up with a different setting.
        /// </summary>
        private FolderUsageCondition showMeasuresInFolders = FolderUsageCondition.WhenMoreThanOneElement;
        private FolderUsageCondition showHierarchiesInFolders = FolderUsageCondition.WhenMoreThanOneElement;
        private bool showAttributeHierarchies = true;        
        /// <summary>
        /// The class is marked Serializable, so binary serialization stores these fields by name;
        /// renaming or removing one breaks loading settings that were saved earlier.
        /// </summary>
        private bool allowMultipleSlicerMemberSelection = true;
        private bool allowMultipleHierarchiesFromSameDimensionOnAxis = false;

        private bool showLevelCaptionInDimensionDescriptor = false;
        private NamedSetPlacement showNamedSets = NamedSetPlacement.InDimensionFolder;

        #endregion // Private

        #endregion // Properties
    }
}
