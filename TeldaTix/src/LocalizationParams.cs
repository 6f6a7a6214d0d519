using System;
using System.Collections;
using System.Collections.Generic;
using Dundas.Olap.Data;
using System.ComponentModel;
using System.ComponentModel.Design;
using TeldaTix.Localization;

namespace TeldaTix
{
    /// <summary>
    /// Holds the lists that drive localization and serialization. Every collection is created empty
    /// in the constructor and has no setter, so callers fill them in place and the properties are
    /// never null.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
	public class LocalizationParams
	{
		private List<Type> _controlClassNames;
		private List<Type> _serializableTypes;
        /// <summary>
        /// Values are untyped ArrayLists, so nothing here checks what the property entries hold.
        /// </summary>
        private Dictionary<Type, ArrayList> _componentClassPropertyHash;
        /// <summary>
        /// Unlike the other lists, this one holds fully scoped class names as strings rather than
        /// Type objects.
        /// </summary>
        private List<string> _dataSerializable;
        private Dictionary<Type, ArrayList> _componentExcludePropertyHash;
		private List<Type> _excludeTypes;

		/// <summary>
		/// List of control types we wish to localize all properties for.
		/// </summary>
		public List<Type> ControlClassNames
		{
			get { return _controlClassNames; }
		}

		/// <summary>
		/// List of serializable types we wish to serialize as a string.
		/// </summary>
		public List<Type> SerializableTypes
		{
			get { return _serializableTypes; }
		}

        /// <summary>
        /// Hash of component class and list of properties for that class that determine
        /// property values to look up. If no class or properties are found in hash, the
        /// default values are used.
        /// </summary>
        public Dictionary<Type, ArrayList> ClassPropertyHash
        {
            get { return _componentClassPropertyHash; }
        }

        /// <summary>
        /// List of fully scoped class names - these objects will be loaded up as strings
        /// and deserialized on load.
        /// </summary>
        public List<string> DataSerializable
        {
            get { return _dataSerializable; }
        }

        /// <summary>
        /// Hash of component class and list of properties for that class that we don't
        /// want to consider when localizing.
        /// </summary>
        public Dictionary<Type, ArrayList> ExcludePropertyHash
        {
            get { return _componentExcludePropertyHash; }
        }

		/// <summary>
		/// List of non-Component/Control types we would like to exclude form the serialization process.
		/// </summary>
		public List<Type> ExcludeTypes
		{
			get { return _excludeTypes; }
		}

		public LocalizationParams()
		{
			_componentClassPropertyHash = new Dictionary<Type, ArrayList>();
			_componentExcludePropertyHash = new Dictionary<Type, ArrayList>();
			_controlClassNames = new List<Type>();
			_serializableTypes = new List<Type>();
			_dataSerializable = new List<string>();
			_excludeTypes = new List<Type>();
		}
	}
}
