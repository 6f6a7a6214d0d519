using System;
using System.ComponentModel;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using Dundas.Olap;
using Data = Dundas.Olap.Data;

namespace TeldaTix
{
	/// <summary>
	/// Class OlapReport defines OLAP Report component
	/// </summary>
	public class OlapReport
	{
		#region Fields
		private bool			readOnly = false;
		private string			name = string.Empty;
		private string			description = string.Empty;
		private string			cubeName = string.Empty;
		private string			dataTitleFormat = "#MEASURES by #DIMENSIONS";
		private bool			nonEmptyCellsOnly = true;
		/// <summary>
		/// Always three entries, indexed by the integer value of DataAxisType; the
		/// AxisDescriptorCategorical, Series and Slicer getters depend on that order.
		/// </summary>
		private Data.AxisDescriptor[]	axisDescriptors = new Dundas.Olap.Data.AxisDescriptor[3];

		/// <summary>
		/// Holds the expanded tuple names as strings; CreateXmlNode casts each entry to string when
		/// writing.
		/// </summary>
		private ArrayList		expandedTuples = new ArrayList();
		private string			chartTemplate = string.Empty;
		/// <summary>
		/// StringDictionary keys are case-insensitive, so loading two PageStateItem names that
		/// differ only in case throws on the second Add.
		/// </summary>
		private StringDictionary controlStateBag = new System.Collections.Specialized.StringDictionary();
		#endregion


		/// <summary>
		/// Public Constructor
		/// </summary>
		public OlapReport()
		{
			// Create all axis
			this.axisDescriptors[(int)DataAxisType.Categorical] = new Dundas.Olap.Data.AxisDescriptor();
			// Every slot is filled here so the axis getters, CopyFrom and CreateXmlNode can use
			// the entries without null checks.
			this.axisDescriptors[(int)DataAxisType.Series] = new Dundas.Olap.Data.AxisDescriptor();
			this.axisDescriptors[(int)DataAxisType.Slicer] = new Dundas.Olap.Data.AxisDescriptor();
		}

		#region Public properties

        /// <summary>
        /// Gets or sets the report name.
        /// </summary>
        [Description("Gets or sets the report name.")]
        [DefaultValue("")]
        public string Name
		{
			get
			{
                return name;
			}
            set
			{
                // A report always has a non-empty name once set through this property; the
                // collection relies on that to detect duplicates and to generate names.
                if (String.IsNullOrEmpty(value))
                {
                    throw new System.ArgumentException("Report name cannot be NULL.");
                }

				name = value;
			}
		}

        /// <summary>
        /// Gets or sets the report description.
        /// </summary>
        [Description("Gets or sets the report description.")]
        [DefaultValue("")]
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}

        /// <summary>
        /// Gets or sets the report cube name.
        /// </summary>
        [Description("Gets or sets the report cube name.")]
        [DefaultValue("")]
        public string CubeName
		{
			get
			{
				return cubeName;
			}
			set
			{
				cubeName = value;
			}
		}

        /// <summary>
        /// Gets or sets the report title format.
        /// </summary>
        [Description("Gets or sets the report title format.")]
        [DefaultValue("#MEASURES by #DIMENSIONS")]
        public string DataTitleFormat
		{
			get
			{
				return dataTitleFormat;
			}
			set
			{
				dataTitleFormat = value;
			}
		}

        /// <summary>
        /// Gets or sets the flag that indicates if the report is read-only.
        /// </summary>
        [Description("Gets or sets the flag that indicates if the report is read-only.")]
        [DefaultValue(false)]
        public bool ReadOnly
		{
			get
			{
				return readOnly;
			}
			set
			{
				readOnly = value;
			}
		}

        /// <summary>
        /// Gets or sets the flag that indicates if the report is read-only.
        /// </summary>
        [Description("Gets or sets the flag that indicates if the report is read-only.")]
        [DefaultValue(true)]
        public bool NonEmptyCellsOnly
		{
			get
			{
				return nonEmptyCellsOnly;
			}
			set
			{
				nonEmptyCellsOnly = value;
			}
		}

        /// <summary>
        /// Gets or sets the chart template used in the report.
        /// </summary>
        [Description("Gets or sets the chart template used in the report.")]
        [DefaultValue("")]
        [Browsable(false)]
        public string ChartTemplate
		{
			get
			{
				return chartTemplate;
			}
			set
			{
				chartTemplate = value;
			}
		}

        /// <summary>
        /// Gets or sets the chart template used in the report.
        /// </summary>
        [Description("Gets or sets the chart template used in the report.")]
        [DefaultValue("")]
        [Browsable(false)]
		public StringDictionary ControlStateBag
		{
			get
			{
				return this.controlStateBag;
			}
		}

        /// <summary>
        /// Gets or sets an array of 3 axis descriptors (Categorical, Series and Slicer) that
        /// define OLAP report requested data.
        /// </summary>
        [Description("Gets or sets an array of 3 axis descriptors (Categorical, Series and Slicer) that define OLAP report requested data.")]
        [DefaultValue(null)]
        [Browsable(false)]
        public Data.AxisDescriptor[] AxisDescriptors
        {
            get
            {
                return this.axisDescriptors;
            }
            set
            {
                // Only the length is checked; a null array throws NullReferenceException here, and
                // null entries inside the array are accepted.
                if (value.Length != 3)
                {
                    throw new System.ArgumentException("OlapReport class expecting AxisDescriptors array with exactly three descriptors defining Categorical, Series and Slicer axis.");
                }
                this.axisDescriptors = value;
            }
        }

        /// <summary>
        /// Gets or sets the categorical axis descriptor that
        /// defines dimensions and members to be retrieved on the categorical axis.
        /// </summary>
        [Description("Gets or sets the categorical axis descriptor that defines dimensions and members to be retrieved on the categorical axis.")]
        [DefaultValue(null)]
        [Browsable(false)]
        public Data.AxisDescriptor AxisDescriptorCategorical
        {
            get
            {
                return this.axisDescriptors[(int)DataAxisType.Categorical];
            }
        }

        /// <summary>
        /// Gets or sets the series axis descriptor that
        /// defines dimensions and members to be retrieved on the series axis.
        /// </summary>
        [Description("Gets or sets the series axis descriptor that defines dimensions and members to be retrieved on the series axis.")]
        [DefaultValue(null)]
        [Browsable(false)]
        public Data.AxisDescriptor AxisDescriptorSeries
        {
            get
            {
                return this.axisDescriptors[(int)DataAxisType.Series];
            }
        }

        /// <summary>
        /// Gets or sets the slicer axis descriptor that
        /// defines dimensions and members to be retrieved on the slicer axis.
        /// </summary>
        [Description("Gets or sets the slicer axis descriptor that defines dimensions and members to be retrieved on the slicer axis.")]
        [DefaultValue(null)]
        [Browsable(false)]
        public Data.AxisDescriptor AxisDescriptorSlicer
        {
            get
            {
                return this.axisDescriptors[(int)DataAxisType.Slicer];
            }
        }

		/// <summary>
		/// Gets or sets an array of the expanded categorical tuple names.
		/// </summary>
        [Description("Gets or sets an array of the expanded categorical tuple names.")]
        [DefaultValue(null)]
        [Browsable(false)]
        public ArrayList ExpandedTuples
        {
            get
            {
                return this.expandedTuples;
            }
        }

		#endregion

        /// <summary>
        /// Copies values from the report object
        /// </summary>
        /// <param name="report">OlapReport to copy</param>
        public void CopyFrom(OlapReport report)
        {
            this.name					= report.name;
            this.description			= report.description;
            this.cubeName				= report.cubeName;
            this.dataTitleFormat		= report.dataTitleFormat;
            this.readOnly				= report.readOnly;
            this.nonEmptyCellsOnly		= report.nonEmptyCellsOnly;
            this.chartTemplate			= report.chartTemplate;
            // The list is copied shallowly, which is enough while it holds only strings.
            this.expandedTuples			= (ArrayList)report.expandedTuples.Clone();

            // Loops over the source's length but writes into this array, so both must hold three
            // descriptors.
            for (int i = 0; i < report.axisDescriptors.Length; i++)
            {
				// ControlStateBag is not copied here, unlike in Clone, so the target keeps its own
				// entries.
				this.axisDescriptors[i] = report.axisDescriptors[i].Clone();
            }
        }

        /// <summary>
        /// Create a clone of the report object
        /// </summary>
        /// <returns>OlapReport object</returns>
        public OlapReport Clone()
        {
            // The new report's constructor has already filled all three axis slots, which the loop
            // below overwrites.
            OlapReport report = new OlapReport();

            report.name					= this.name;
            report.description			= this.description;
            report.cubeName				= this.cubeName;
            report.dataTitleFormat		= this.dataTitleFormat;
            report.readOnly				= this.readOnly;
            report.nonEmptyCellsOnly	= this.nonEmptyCellsOnly;
            report.chartTemplate		= this.chartTemplate;
            report.expandedTuples		= (ArrayList)this.expandedTuples.Clone();

            for (int i = 0; i < this.axisDescriptors.Length; i++)
            {
                report.axisDescriptors[i] = this.axisDescriptors[i].Clone();
            }

			// Copy string dictionary entries
			foreach(System.Collections.DictionaryEntry pair in this.ControlStateBag)
			{
				report.ControlStateBag.Add((string)pair.Key,(string)pair.Value);
			}
            return report;
        }

		/// <summary>
		/// String representation of the report.
		/// It returns report name, which could be used
		/// by visual designers.
		/// </summary>
		/// <returns>Report name</returns>
		public override string ToString()
		{
			return this.Name;
		}


        /// <summary>
        /// Loads report and data providers definition from the provided file.
        /// </summary>
        /// <param name="stream">Source stream.</param>
        public void LoadReport(Stream stream)
        {
            // Load document from the stream
            XmlDocument xmlDoc = new XmlDocument();
            // Setting the resolver to null stops the document from resolving external entities or
            // DTDs while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(stream);

            // Document root element
            XmlElement rootElement = xmlDoc.DocumentElement;

            // Check name
            if (rootElement != null && rootElement.Name == "OlapReport")
            {
                // Fields not present in the XML keep their current values, because only the
                // attributes that appear are applied.
                this.ApplyXmlNode(rootElement);
            }
            else
            {
                throw new FormatException("Resource file has incorrect format, root node must be an 'OlapReport' element.");
            }
        }

        /// <summary>
        /// Saves report and data providers definition to the provided file.
        /// </summary>
        /// <param name="stream">Destination stream.</param>
        public void SaveReport(Stream stream)
        {

            // Create xml document
            XmlDocument xmlDoc = new XmlDocument();
            XmlDocumentFragment fragment = xmlDoc.CreateDocumentFragment();

            // Create report node
            XmlNode reportNode = this.CreateXmlNode(xmlDoc);

            // Append report node
            fragment.AppendChild(reportNode);

            // Save xml document
            xmlDoc.AppendChild(fragment);
            xmlDoc.Save(stream);
        }

		/// <summary>
		/// Method loads the report from the XML node.
		/// </summary>
		/// <param name="rootNode">Root Node to load from.</param>
		internal void ApplyXmlNode(XmlNode rootNode)
		{
			// Checked again here because this method is internal and may be called with a node
			// that did not come from LoadReport.
			if(rootNode.Name != "OlapReport")
			{
				throw new FormatException("OLAP Resource file has incorrect format. Document node must be an 'OlapReport' element.");
			}

			// Load report attributes
			foreach(XmlAttribute attr in rootNode.Attributes )
			{
				switch( attr.Name )
				{
					case "Name":
						// Goes through the property, so an empty Name attribute throws
						// ArgumentException.
						this.Name = attr.Value;
						continue;
					case "Description":
						this.Description = attr.Value;
						continue;
					case "CubeName":
						this.CubeName = attr.Value;
						continue;
					case "DataTitleFormat":
						this.DataTitleFormat = attr.Value;
						continue;
					case "ReadOnly":
						// Convert.ToBoolean accepts "True"/"False" in any case and throws
						// FormatException on other text; CreateXmlNode writes "True" or "False".
						this.ReadOnly = Convert.ToBoolean(attr.Value);
						continue;
					case "NonEmptyCellsOnly":
						this.NonEmptyCellsOnly = Convert.ToBoolean(attr.Value);
						continue;
				}
				// Reached only for attribute names without a matching case above, since every case
				// continues the loop.
				throw new FormatException("OLAP Resource file has incorrect format. Unexpected element attribute '"+attr.Name+"'.");
			}

			// Read the chart template value, if present, to preserve it
			this.chartTemplate = string.Empty;
			XmlNode oldChartTemplateElement = GetNode(rootNode, "OldChartTemplate");
			if(oldChartTemplateElement != null)
			{
				ChartTemplate = oldChartTemplateElement.InnerText;
			}

			// The descriptors are reset before loading so that an axis missing from the XML comes
			// back empty instead of keeping its old contents.
			this.axisDescriptors[(int)DataAxisType.Categorical] = new Data.AxisDescriptor();
			this.axisDescriptors[(int)DataAxisType.Series] = new Data.AxisDescriptor();
			this.axisDescriptors[(int)DataAxisType.Slicer] = new Data.AxisDescriptor();

			// Load axis descriptors
			XmlNode axesNode = GetNode( rootNode, "AxesDescriptors" );
			if( axesNode != null )
			{
				foreach( XmlNode node in axesNode.ChildNodes )
				{
					// Read in the element's attributes within the descriptor definition
					XmlAttribute typeAttr = node.Attributes["Type"];

					if(typeAttr != null )
					{
						DataAxisType type = DataAxisType.Categorical;
						try
						{
							// Parsing is case-sensitive and must match the names CreateXmlNode
							// writes. A numeric string also parses, and an out-of-range value
							// makes the index below throw.
							type = (DataAxisType) Enum.Parse(typeof(DataAxisType), typeAttr.Value, false);
						}
						catch
						{
							throw (new FormatException("OLAP Resource file has incorrect format. AxisDescriptor element has wrong value for the attribute 'Type'"));
						}

						// If the same Type appears twice, both loads go into one descriptor, and
						// any result depends on how LoadFromXmlNode handles reloading.
						this.axisDescriptors[(int)type].LoadFromXmlNode(node);
					}
					else
					{
						throw (new FormatException("OLAP Resource file has incorrect format. AxisDescriptor element is missing 'Type' attribute"));
					}
				}
			}

			// Load expanded tuples
			this.expandedTuples.Clear();
			XmlNode xmlExpandedNames = GetNode( rootNode, "ExpandedTuples");
			// GetNode already matches on the name, so the second condition is always true when the
			// node is found.
			if( xmlExpandedNames!= null && (xmlExpandedNames.Name == "ExpandedTuples"))
			{
				foreach(XmlNode xmlETName in xmlExpandedNames.ChildNodes )
				{
					if(xmlETName.Name == "ExpandedTuplesName" )
					{
						XmlAttribute attrName = xmlETName.Attributes["Name"];
						// An ExpandedTuplesName element without a Name attribute is skipped
						// without error.
						if( attrName != null)
							expandedTuples.Add(attrName.Value);
					}
					else
					{
						throw (new FormatException("OLAP Resource file has incorrect format. 'ExpandedTuple' element expected"));
					}
				}
			}
	
			// Clear the dictinary
			ControlStateBag.Clear();
			// Load control state bag
			XmlNode xmlPageStateBag = GetNode( rootNode, "PageStateBag");
			if( xmlPageStateBag!= null )
			{
				foreach(XmlNode xmlItem in xmlPageStateBag.ChildNodes )
				{
					if(xmlItem.Name == "PageStateItem" )
					{
						XmlAttribute attrName = xmlItem.Attributes["Name"];
						// An item with no child node is skipped. Otherwise only the first child's
						// value is used, so a value split across several text or CDATA nodes is
						// cut short.
						if( attrName != null && xmlItem.ChildNodes.Count	 > 0)
						{
							string itemValue = xmlItem.FirstChild.Value;
							// A duplicate name throws ArgumentException, which leaves the report
							// partly loaded.
							ControlStateBag.Add(attrName.Value,itemValue);
						}
					}
					else
					{
						throw (new FormatException("OLAP Resource file has incorrect format. 'ExpandedTuple' element expected"));
					}
				}
			}
		}

		/// <summary>
		/// Create corresponding XML node from root node.
		/// </summary>
		/// <param name="xmlDoc">Parent document.</param>
		/// <returns>XML node.</returns>
		internal XmlNode CreateXmlNode(XmlDocument xmlDoc)
		{
			// Create new element node "OlapReport"
			XmlNode rootNode = xmlDoc.CreateElement("OlapReport");

			// Create Name attribute
			XmlAttribute nameAttr = xmlDoc.CreateAttribute("Name");
			nameAttr.Value = this.Name;
			rootNode.Attributes.Append(nameAttr);

			// Create Description attribute
			XmlAttribute descriptionAttr = xmlDoc.CreateAttribute("Description");
			descriptionAttr.Value = this.Description;
			rootNode.Attributes.Append(descriptionAttr);

			// Create CubeName attribute
			XmlAttribute cubeNameAttr = xmlDoc.CreateAttribute("CubeName");
			cubeNameAttr.Value = this.CubeName;
			rootNode.Attributes.Append(cubeNameAttr);

			// Create DataTitleFormat attribute
			XmlAttribute dataTitleFormatAttr = xmlDoc.CreateAttribute("DataTitleFormat");
			dataTitleFormatAttr.Value = this.DataTitleFormat;
			rootNode.Attributes.Append(dataTitleFormatAttr);

			// Create ReadOnly attribute
			XmlAttribute readOnlyAttr = xmlDoc.CreateAttribute("ReadOnly");
			// The invariant culture keeps the text "True"/"False" whatever the thread culture is,
			// which matches what ApplyXmlNode parses.
			readOnlyAttr.Value = this.ReadOnly.ToString(CultureInfo.InvariantCulture);
			rootNode.Attributes.Append(readOnlyAttr);

			// Create NonEmptyCellsOnly attribute
			XmlAttribute nonEmptyCellsOnlyAttr = xmlDoc.CreateAttribute("NonEmptyCellsOnly");
			nonEmptyCellsOnlyAttr.Value = this.NonEmptyCellsOnly.ToString(CultureInfo.InvariantCulture);
			rootNode.Attributes.Append(nonEmptyCellsOnlyAttr);

            // Write the chart template value back out so it is not lost
            XmlNode xmlOldChartTemplate;
            // The element is written only when there is a template; on load a missing element
            // resets the template to empty, so the round trip keeps the value.
            if (this.chartTemplate.Length > 0)
            {
                xmlOldChartTemplate = xmlDoc.CreateElement("OldChartTemplate");
                xmlOldChartTemplate.InnerText = ChartTemplate;
                rootNode.AppendChild(xmlOldChartTemplate);
            }

			// Create "AxesDescriptors" note
			XmlNode xmlAxesDescriptors = xmlDoc.CreateElement("AxesDescriptors");
			rootNode.AppendChild(xmlAxesDescriptors);
			int axisDescriptorIterator = 0;
			// The position in the array becomes the Type attribute, for example index 2 is written
			// as Slicer, and ApplyXmlNode maps it back to the same slot.
			foreach(Data.AxisDescriptor axisDescriptor in this.AxisDescriptors)
			{
				XmlNode xmlAxisDescriptor = xmlDoc.CreateElement("AxisDescriptor");
				XmlAttribute typeAttr = xmlDoc.CreateAttribute("Type");
				typeAttr.Value = ((DataAxisType)axisDescriptorIterator).ToString();
				xmlAxisDescriptor.Attributes.Append( typeAttr );
				axisDescriptor.SaveAsXmlNode(xmlDoc, xmlAxisDescriptor);
				xmlAxesDescriptors.AppendChild(xmlAxisDescriptor);
				++axisDescriptorIterator;
			}

			// Save expanded categorical names
			if( expandedTuples.Count > 0 )
			{
				XmlNode xmlETParent = xmlDoc.CreateElement("ExpandedTuples");
				foreach(string et in this.expandedTuples)
				{
					XmlNode xmlET = xmlDoc.CreateElement("ExpandedTuplesName");
					XmlAttribute nameAttrib = xmlDoc.CreateAttribute("Name");
					nameAttrib.Value = et;
					xmlET.Attributes.Append(nameAttrib);
					xmlETParent.AppendChild(xmlET);
				}
				rootNode.AppendChild(xmlETParent);
			}

			// Save control state bag
			if( this.ControlStateBag.Count > 0 )
			{
				XmlNode xmlPageStateBagParent = xmlDoc.CreateElement("PageStateBag");
				foreach(DictionaryEntry pair in ControlStateBag)
				{
					XmlNode xmlItem = xmlDoc.CreateElement("PageStateItem");
					XmlAttribute nameAttrib = xmlDoc.CreateAttribute("Name");
					nameAttrib.Value = pair.Key.ToString();
					xmlItem.Attributes.Append(nameAttrib);

					// Create CDATA
					XmlCDataSection cDataNode = xmlDoc.CreateCDataSection(pair.Value.ToString());
					xmlItem.AppendChild(cDataNode);

					xmlPageStateBagParent.AppendChild(xmlItem);
				}
				rootNode.AppendChild(xmlPageStateBagParent);
			}
		
			// At the end return the node
			return rootNode;
		}

		/// <summary>
		/// Returns first child node with a specified name.
		/// Returns null if node is not found.
		/// </summary>
		/// <param name="parentNode">Parent node.</param>
		/// <param name="nodeName">Name of the child node to find.</param>
		/// <returns>XML node.</returns>
		private XmlNode GetNode(XmlNode parentNode, string nodeName)
		{
			// Only direct children are searched, and the first match wins.
			foreach(XmlNode childNode in parentNode.ChildNodes)
			{
				if( childNode.Name == nodeName )
					return childNode;
			}
			return null;
		}
	}
}
