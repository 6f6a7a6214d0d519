/*
 * Saves the text and layout of registered localizable controls into an XML document, and applies a
 * loaded XML document back onto those controls by reflection. Registering a control adds it to a
 * shared list and merges its parameter tables into shared state: class names, per-type properties
 * to save or ignore, excluded types and item-list property names. Saving and loading both read
 * that state. Turning Enabled on, or enabling again after the UI culture changed, loads the file
 * named by CultureXmlPath and then applies it to every registered control. Saving writes one
 * element per control, keyed by a name built from the control and its parents, and skips a key
 * already in the document. Loading finds the element for that key and sets each attribute as the
 * same-named property, converted through TypeDescriptor. The combo box at the end maps locale
 * names to items one to one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Dundas.Olap.Data;

using TeldaTix;

namespace TeldaTix
{
	/// <summary>
	/// Class allows localize given forms.
	/// </summary>
	[TypeConverter(typeof(NoNameExpandableObjectConverter))]
	public class LocalizationManager : IDisposable
	{
		/// <summary>
		/// Only the Enabled setter changes this field, and it does so only after any load it starts
		/// has returned.
		/// </summary>
		private bool _enabled = false;

		/// <summary>
		/// Determines if Localization manager will be enabled or disabled.
		/// </summary>
		[DescriptionAttribute("Determines if Localization manager will be enabled or disabled.")]
		[System.ComponentModel.Browsable(true)]		
		[DefaultValue(false)]
		public bool Enabled
		{
			get
			{
				return _enabled;
			}
			set
			{
				// Going from off to on always loads. Staying on reloads only when the current UI
				// culture name differs from the culture last loaded. For example, if "de-DE" is
				// loaded and the thread switches to "fr-FR", setting Enabled to true again
				// reloads. When the path has no placeholder, _cultureName stays empty, so every
				// repeated true under a non-empty culture name reloads.
				if (!_enabled && value != false) //if enabled from false to true
				{
					LoadLocalizationData();
				}
				else //if enabled didnt change or changed from true to false
				{
					if (value && _cultureName != Thread.CurrentThread.CurrentUICulture.Name)
					{
						LoadLocalizationData();
					}
				}
				// This is assigned after loading, so if LoadXml throws (for example, on a missing
				// file), the exception leaves the previous enabled state in place.
				_enabled = value;     
			}
		}

		/// <summary>
		/// Name of the culture whose file is currently loaded. It is empty when the path has no
		/// "{0}" or after a direct LoadXml call.
		/// </summary>
		string _cultureName = "";
		/// <summary>
		/// Relative path pattern. Under UI culture "de-DE" it becomes "Translation.de-DE.xml".
		/// </summary>
		private string _cultureXmlPath = @"Translation.{0}.xml";

		/// <summary>
		/// Absolute path to external file with XML for localization.
		/// If path contains "{0}" expression, this expression has been replaced with current culture name.
		/// </summary>
		[System.ComponentModel.Browsable(true)]
		[DescriptionAttribute("Absolute path to external file with XML for localization. If path contains \"{0}\" expression, this expression has been replaced with current culture name.")]
		[DefaultValue(@"Translation.{0}.xml")]
		public string CultureXmlPath
		{
			get
			{
				return _cultureXmlPath;
			}
			set
			{
				_cultureXmlPath = value;
			}
		}

		/// <summary>
		/// Registered instances. Several instances of one type can be listed, but their parameters
		/// are merged only for the first.
		/// </summary>
		private List<ILocalizableControl> _localizableControlList = new List<ILocalizableControl>();
		/// <summary>
		/// Short type names of classes whose type name, not their Name property, ends a control key
		/// in GetTypeName. Saved elements of these classes are named after the class.
		/// </summary>
		private List<string> _controlClassNameList = new List<string>();
		/// <summary>
		/// Per-type property names to save in addition to the standard and expandable names.
		/// </summary>
		private Dictionary<Type, ArrayList> _propertyToSaveLoadCustom = new Dictionary<Type, ArrayList>();
		/// <summary>
		/// Per-type property names to skip on save. The entry "Controls" stops SaveControl from
		/// saving children.
		/// </summary>
		private Dictionary<Type, ArrayList> _propertyToIgnoreCustom = new Dictionary<Type, ArrayList>();
		/// <summary>
		/// Exact types that SaveControl and SaveLocalization never write. Subclasses are not
		/// matched, because List.Contains compares types for equality.
		/// </summary>
		private List<Type> _ignoreTypes = new List<Type>();
		/// <summary>
		/// Property names tried on every saved object, after its per-type names.
		/// </summary>
		private string[] _standardPropertyNames = { "Text", StringDecoder.Decode("ᒬᓊᓙᓝᓒᓘᓗ") };
		/// <summary>
		/// Property names whose value is saved as an Items child element instead of an attribute.
		/// </summary>
		private List<string> _expandablePropertyNames = new List<string>();
		/// <summary>
		/// The document that loading reads. LoadXml replaces its content, and it is never written
		/// back.
		/// </summary>
		private XmlDocument _localeXmlDocument;

		/// <summary>
		/// LocalizationManager class constructor.
		/// </summary>
		public LocalizationManager()
		{
			_localeXmlDocument = new XmlDocument();
			// With no resolver, the loaded document cannot pull in external resources such as DTDs
			// or entities.
			_localeXmlDocument.XmlResolver = null;
		}	
	

		internal static readonly string DefaultValueMarker = StringDecoder.Decode("ᒍᒍᒍ");
		internal void ClearControls()
		{
			// Clears the registered controls together with the property tables, class names and
			// ignore lists merged from them, so a control registered again merges anew.
			Dispose();
		}

		/// <summary>
		/// Builds a fresh document on every call, so saving never changes the loaded localization.
		/// Each registered control appends its own content under the root in registration order.
		/// </summary>
		private XmlDocument Save()
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlNode rootNode = xmlDoc.CreateNode(XmlNodeType.Element, StringDecoder.Decode("ᒭᓒᓊᓕᓘᓐᓜ"), "");
			xmlDoc.AppendChild(rootNode);
			foreach (ILocalizableControl control in _localizableControlList)
			{
				control.SaveLocalization((XmlElement)rootNode);
			}
			return xmlDoc;
		}
		/// <summary>
		/// Writes a form element with its type, text and bounds, but does not add the element to
		/// any parent. The caller must append it.
		/// </summary>
		private XmlNode SaveForm(XmlDocument xmlDoc, Control ctrl)
		{
			XmlNode childNode = xmlDoc.CreateNode(XmlNodeType.Element, StringDecoder.Decode("ᒭᓒᓊᓕᓘᓐ"), "");
			childNode.Attributes.Append(AddTypeToJoint(xmlDoc, ctrl));
			childNode.Attributes.Append(AddLocalizationProperties(xmlDoc, ctrl));
			childNode.Attributes.Append(AddLeft(xmlDoc, ctrl));
			childNode.Attributes.Append(AddTop(xmlDoc, ctrl));
			childNode.Attributes.Append(AddWidth(xmlDoc, ctrl));
			childNode.Attributes.Append(AddHeight(xmlDoc, ctrl));
			return childNode;
		}
		/// <summary>
		/// Writes a type element with the control's text, and then its listed descendants as a flat
		/// list under it.
		/// </summary>
		private XmlNode SaveControl(XmlDocument xmlDoc, Control ctrl)
		{
			XmlNode childNode = xmlDoc.CreateNode(XmlNodeType.Element, StringDecoder.Decode("ᒽᓊᓋᒹᓊᓐᓎ"), xmlDoc.BaseURI);
			childNode.Attributes.Append(AddTypeToJoint(xmlDoc, ctrl));
			childNode.Attributes.Append(AddLocalizationProperties(xmlDoc, ctrl));	
			SaveChild(childNode, ctrl);
			return childNode;
		}
		/// <summary>
		/// Only the listed control kinds are written. A radio button is written only when its text
		/// is not blank. Recursion passes parentNode, not childNode, so nested controls become
		/// siblings under the same node. Descent stops at a container whose kind is not listed,
		/// such as a Panel. TextBox and NumericUpDown get no Text attribute, so their user-entered
		/// text is not saved.
		/// </summary>
		private void SaveChild(XmlNode parentNode, Control parentControl)
		{
			XmlDocument xmlDoc = parentNode.OwnerDocument;			
			foreach (Control ctrl in parentControl.Controls)
			{
				if (ctrl is Label || ((ctrl is RadioButton) && ctrl.Text.Trim() != string.Empty) 
					|| ctrl is Button || ctrl is CheckBox || ctrl is TextBox || ctrl is GroupBox 
					|| ctrl is CheckBox || ctrl is NumericUpDown)
				{
					XmlNode childNode = xmlDoc.CreateNode(XmlNodeType.Element, StringDecoder.Decode("ᒮᓕᓎᓖᓎᓗᓝ"), parentNode.BaseURI);					
					childNode.Attributes.Append(AddNameToJoint(xmlDoc, ctrl));
					if (!(ctrl is TextBox) && !(ctrl is NumericUpDown))
					{
						childNode.Attributes.Append(AddLocalizationProperties(xmlDoc, ctrl));
					}					
					childNode.Attributes.Append(AddLeft(xmlDoc, ctrl));
					childNode.Attributes.Append(AddTop(xmlDoc, ctrl));
					childNode.Attributes.Append(AddWidth(xmlDoc, ctrl));
					childNode.Attributes.Append(AddHeight(xmlDoc, ctrl));
					childNode.Attributes.Append(AddRightToLeft(xmlDoc, ctrl));					
		
					parentNode.AppendChild(childNode);
					SaveChild(parentNode, ctrl);					
				}
			}			
		}
		/// <summary>
		/// Each item is cast to string, so every item must be a string or the cast throws. Both
		/// attributes get the same value, so a new file starts with each translation equal to its
		/// source.
		/// </summary>
		private XmlNode SaveComboBox(XmlDocument xmlDoc, ComboBox ctrl)
		{
			XmlNode childItemsNode = xmlDoc.CreateNode(XmlNodeType.Element, "Items", xmlDoc.BaseURI);
			foreach (object item in ctrl.Items)
			{
				XmlNode childItemNode = xmlDoc.CreateNode(XmlNodeType.Element, "Item", xmlDoc.BaseURI);
				XmlAttribute nameXmlAttribute = xmlDoc.CreateAttribute(StringDecoder.Decode("ᒮᓗᓐᓕᓒᓜᓑ"));
				nameXmlAttribute.Value = (string)item;
				childItemNode.Attributes.Append(nameXmlAttribute);

				XmlAttribute textXmlAttribute = xmlDoc.CreateAttribute(StringDecoder.Decode("ᒽᓛᓊᓗᓜᓕᓊᓝᓎᓍ"));
				textXmlAttribute.Value = (string)item;
				childItemNode.Attributes.Append(textXmlAttribute);

				childItemsNode.AppendChild(childItemNode);
			}
			return childItemsNode;
		}
		/// <summary>
		/// Unlike the combo box version, non-string items go through their type converter. For
		/// example, an int item 5 is written as "5". The second attribute copies the first.
		/// </summary>
		private XmlNode SaveListBox(XmlDocument xmlDoc, ListBox ctrl)
		{
			XmlNode childItemsNode = xmlDoc.CreateNode(XmlNodeType.Element, "Items", xmlDoc.BaseURI);
			foreach (object item in ctrl.Items)
			{
				XmlNode childItemNode = xmlDoc.CreateNode(XmlNodeType.Element, "Item", xmlDoc.BaseURI);
				XmlAttribute nameXmlAttribute = xmlDoc.CreateAttribute(StringDecoder.Decode("ᒮᓗᓐᓕᓒᓜᓑ"));					
				if (item is string) nameXmlAttribute.Value = (string)item;
				else 
				{
					nameXmlAttribute.Value = TypeDescriptor.GetConverter(item.GetType()).ConvertToString(item);
				}

				childItemNode.Attributes.Append(nameXmlAttribute);

				XmlAttribute textXmlAttribute = xmlDoc.CreateAttribute(StringDecoder.Decode("ᒽᓛᓊᓗᓜᓕᓊᓝᓎᓍ"));
				textXmlAttribute.Value = nameXmlAttribute.Value;
				childItemNode.Attributes.Append(textXmlAttribute);

				childItemsNode.AppendChild(childItemNode);
			}
			return childItemsNode;
		}
		private XmlAttribute AddNameToJoint(XmlDocument xmlDoc, Control ctrl)
		{
			XmlAttribute nameXmlAttribute = xmlDoc.CreateAttribute(StringDecoder.Decode("ᒲᒭ"));
			nameXmlAttribute.Value = ctrl.Name;
			return nameXmlAttribute;
		}
		private XmlAttribute AddTypeToJoint(XmlDocument xmlDoc, Control ctrl)
		{
			XmlAttribute typeXmlAttribute = xmlDoc.CreateAttribute("Type");
			// The short name without a namespace, so two classes with the same short name share a
			// key.
			typeXmlAttribute.Value = ctrl.GetType().Name;
			return typeXmlAttribute;
		}
		private XmlAttribute AddLocalizationProperties(XmlDocument xmlDoc, Control ctrl)
		{
			XmlAttribute localizationPropertiesXmlAttribute = xmlDoc.CreateAttribute("Text");
			localizationPropertiesXmlAttribute.Value = ctrl.Text;
			return localizationPropertiesXmlAttribute;
		}	
		private XmlAttribute AddRightToLeft(XmlDocument xmlDoc, Control ctrl)
		{
			XmlAttribute rightToLeftXmlAttribute = xmlDoc.CreateAttribute("RightToLeft");
			rightToLeftXmlAttribute.Value = ctrl.RightToLeft.ToString();
			return rightToLeftXmlAttribute;
		}	
		private XmlAttribute AddLeft(XmlDocument xmlDoc, Control ctrl)
		{
			XmlAttribute leftXmlAttribute = xmlDoc.CreateAttribute("Left");
			leftXmlAttribute.Value = ctrl.Left.ToString();
			return leftXmlAttribute;
		}
		private XmlAttribute AddTop(XmlDocument xmlDoc, Control ctrl)
		{
			XmlAttribute topXmlAttribute = xmlDoc.CreateAttribute("Top");
			topXmlAttribute.Value = ctrl.Top.ToString();
			return topXmlAttribute;
		}
		private XmlAttribute AddWidth(XmlDocument xmlDoc, Control ctrl)
		{
			XmlAttribute widthXmlAttribute = xmlDoc.CreateAttribute("Width");
			widthXmlAttribute.Value = ctrl.Width.ToString();
			return widthXmlAttribute;
		}
		private XmlAttribute AddHeight(XmlDocument xmlDoc, Control ctrl)
		{
			XmlAttribute heightXmlAttribute = xmlDoc.CreateAttribute("Height");
			heightXmlAttribute.Value = ctrl.Height.ToString();
			return heightXmlAttribute;
		}

		/// <summary>
		/// Depth-first search that checks each child before that child's descendants. It returns
		/// the first control with the given Name, or null if none matches.
		/// </summary>
		private Control GetControlFromCollection(string name, Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				if (control.Name == name)
					return control;
				Control child = GetControlFromCollection(name, control);
				if (child != null)
					return child;
			}
			return null;
		}
		/// <summary>
		/// Same depth-first order as GetControlFromCollection, but it matches the short type name.
		/// </summary>
		private Control GetControlFromCollectionByType(string typeName, Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				if (control.GetType().Name == typeName)
					return control;
				Control child = GetControlFromCollectionByType(typeName, control);
				if (child != null)
					return child;
			}
			return null;
		}
		/// <summary>
		/// Collects every descendant of the type in pre-order, so a matching container comes before
		/// the matches inside it. The result is empty, not null, when nothing matches.
		/// </summary>
		private ArrayList GetControlCollectionByType(string typeName, Control parent)
		{
			ArrayList controls = new ArrayList();
			foreach (Control control in parent.Controls)
			{
				if (control.GetType().Name == typeName)
					controls.Add(control);
				ArrayList childControls = GetControlCollectionByType(typeName, control);
				if (childControls.Count > 0)
					controls.AddRange(childControls);
			}
			return controls;
		}
		/// <summary>
		/// First each attribute is applied to the same-named property, then each child element is
		/// handled by its element name. T lets LoadControl pass objects that are not Controls.
		/// </summary>
		private void SetPropertiesFromNode<T>(XmlNode node, T ctrl)
		{
			//-----------------------------------
			//Localize Properties from Attributes
			//-----------------------------------
			foreach (XmlAttribute attribute in node.Attributes)
			{
				try
				{
					// Failures are swallowed per attribute, so one unknown or badly formatted
					// value does not stop the rest from being applied.
					SetPropertyFromAttribute(ctrl, attribute);
				}
				catch (Exception) { }
			}

			//------------------------------
			//Localize Properties from Child
			//------------------------------
			foreach (XmlNode childNode in node.ChildNodes)
			{
				// "Items" relabels list items. "Controls" recurses into descendants. Any other
				// element names a property whose value object receives that element's attributes.
				switch (childNode.Name)
				{
					case "Items": SetItemsFromNode(childNode, ctrl); break;
                    case "Controls":
                        {
                            // The name attribute is cut to its last '$' segment by GetNameFromJoin
                            // before searching, so only the control's own name is matched.
                            foreach (XmlNode subnode in childNode.ChildNodes)
                            {
                                // Comment and text nodes name no control.
                                if (subnode.Attributes == null)
                                    continue;
                                //Find subcontrol by name
                                string subControlName = GetNameFromJoin(subnode.Attributes[StringDecoder.Decode("ᓗᓊᓖᓎ")].Value); 
                                // Find with true searches all descendants, not only direct
                                // children. When several controls share a name, only the first one
                                // found is localized.
                                Control parentControl = ctrl as Control;
                                Control[] subControls = parentControl.Controls.Find(subControlName, true);

                                //Localize first subcontrol if is found
                                if (subControls.Length > 0)                                 
                                    SetPropertiesFromNode<Control>(subnode, subControls[0]); 
                            } 
                        } break;
					// The property is looked up as public first, then as non-public instance. Each
					// attribute is assigned as a raw string with no conversion. Any exception
					// abandons the rest of this child element.
					default:
						{
							//Localize DataSource from Attributes
							try
							{
								string propertyName = childNode.Attributes[StringDecoder.Decode("ᒲᒭ")].Value;
								PropertyInfo property = ctrl.GetType().GetProperty(propertyName);
								if (property == null)
								{
									property = ctrl.GetType().GetProperty(propertyName, BindingFlags.NonPublic | BindingFlags.Instance);
								}
								if (property != null)
								{
									object propertyValue = property.GetValue(ctrl, null);
									foreach (XmlAttribute attribute in childNode.Attributes)
									{
										PropertyInfo dataSourceProperty = propertyValue.GetType().GetProperty(attribute.Name);
										dataSourceProperty.SetValue(propertyValue, attribute.Value, null);
									}
								}
							}
							catch (Exception) { }
						} break;
				}
			}
		}
		/// <summary>
		/// For example, "MainForm$panel1$okButton" gives "okButton", and a string with no '$' is
		/// returned as it is.
		/// </summary>
		private string GetNameFromJoin(string joint)
		{
			int lastIndex = joint.LastIndexOf('$');
			if (-1 == lastIndex) return joint; //No error. We just didnt find $. Return entire joint

			return joint.Substring(lastIndex + 1);
		}
		/// <summary>
		/// Relabels the existing items of ctrl in place. Items are matched through the name
		/// attribute written by CreateItemXmlElement, and the other attribute becomes the item's
		/// Text. Nothing is added or removed.
		/// </summary>
		private void SetItemsFromNode(XmlNode node, object ctrl)
		{
			Dictionary<string, object> itemPairs = new Dictionary<string, object>();
			PropertyInfo propertyInfo = ctrl.GetType().GetProperty("Items");
			if (propertyInfo == null)
			{
				propertyInfo = ctrl.GetType().GetProperty("Items", BindingFlags.Instance | BindingFlags.NonPublic);
			}
			if (propertyInfo == null)
				return;
			IEnumerable items = (IEnumerable)propertyInfo.GetValue(ctrl, null);
			foreach (object item in items)
			{
				// Each item must expose this property as a string, and the values must be unique.
				// Dictionary.Add throws on a repeated key, and that exception is not caught on the
				// "Items" path.
				PropertyInfo nameProperty = item.GetType().GetProperty(StringDecoder.Decode("ᒿᓊᓕᓞᓎ"));
				itemPairs.Add((string)nameProperty.GetValue(item, null), item);
			}

			foreach (XmlNode childNode in node.ChildNodes)
			{
				// The Attributes check skips comment and text nodes. Entries with no matching item
				// are ignored.
				if (childNode.Attributes != null && itemPairs.ContainsKey(childNode.Attributes[StringDecoder.Decode("ᒮᓗᓐᓕᓒᓜᓑ")].Value))
				{
					object item = itemPairs[childNode.Attributes[StringDecoder.Decode("ᒮᓗᓐᓕᓒᓜᓑ")].Value];
					if (item != null)
					{
						PropertyInfo textInfo = item.GetType().GetProperty("Text");
						textInfo.SetValue(item, childNode.Attributes[StringDecoder.Decode("ᒽᓛᓊᓗᓜᓕᓊᓝᓎᓍ")].Value, null);
					}
				}
			}
		}		
		private XmlNode GetChildFormInControlNodeByAttribute(XmlNode node, string attributeName, string attributeValue)
		{
            XmlNode childNodeHit; //temp variable for all children 
			foreach (XmlNode childNode in node.ChildNodes)
			{
                // The search is depth-first and returns the first match. Descent into a child
                // happens from inside its attribute loop, so children without attributes are not
                // searched below, and comment or text nodes, which have none, are skipped.
                if (childNode.Attributes == null)
                    continue;
                foreach (XmlAttribute attribute in childNode.Attributes)
                {
                    if (attribute.Name == attributeName && attribute.Value == attributeValue)
                        return childNode;
                    childNodeHit = GetChildFormInControlNodeByAttribute(childNode, attributeName, attributeValue);
                    if (childNodeHit != null)
                        return childNodeHit;
                }
			}
			return null;
		}
		private string GetCultureName()
		{
			// Uses the UI culture, not the formatting culture, to choose the file.
			return Thread.CurrentThread.CurrentUICulture.Name;
		}
		/// <summary>
		/// An empty path disables loading: nothing is read and nothing is reapplied. Otherwise the
		/// chosen file replaces the loaded document, and then every registered control is localized
		/// from it.
		/// </summary>
		private void LoadLocalizationData()
		{
			if (CultureXmlPath == string.Empty)
				return;
			
			string pathToLoad = CultureXmlPath;
			if (pathToLoad.Contains(@"{0}"))
			{
				string cultureName = GetCultureName();
				// Every "{0}" is replaced, not only the first.
				pathToLoad = pathToLoad.Replace(@"{0}", cultureName);
				LoadXml(pathToLoad);
				// Set after LoadXml because LoadXml clears _cultureName. Setting it earlier would
				// be overwritten.
				_cultureName = cultureName;
			}
			else
			{
				LoadXml(pathToLoad);
				_cultureName = string.Empty;
			}
			LoadControls();
		}


		#region Public Methods
		/// <summary>
		/// Saves XML document with localization data.
		/// </summary>
		/// <param name="fileName">Filename where save localization data.</param>
		public void SaveXml(string fileName)
		{
			// The file is created or overwritten as UTF-16 with indentation.
			XmlDocument xmlDoc = Save();
			using (XmlTextWriter xmlTextWriter = new XmlTextWriter(fileName, Encoding.Unicode))
			{
				xmlTextWriter.Formatting = Formatting.Indented;
				xmlDoc.Save(xmlTextWriter);
			}
		}

		/// <summary>
		/// Saves XML document with localization data to stream.
		/// </summary>
		/// <param name="stream">Stream to write the document to.</param>
		public void SaveXml(Stream stream)
		{
			XmlDocument xmlDoc = Save();

			// Disposing the writer closes it, which also closes the given stream.
			using (XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, Encoding.Unicode))
			{
				xmlTextWriter.Formatting = Formatting.Indented;
				xmlDoc.Save(xmlTextWriter);
			}			
		}
		
		/// <summary>
		/// Loads localization XML file.
		/// </summary>
		/// <param name="fileName">Path to file with localization.</param>
		public void LoadXml(string fileName)
		{
			// Loading only replaces the document and does not touch any control. Call
			// LoadControls, or set Enabled, to apply it. Clearing _cultureName makes the next
			// Enabled = true reload from CultureXmlPath if the culture name is non-empty.
			_localeXmlDocument.RemoveAll();
			_localeXmlDocument.Load(fileName);
			_cultureName = "";
		}

		/// <summary>
		/// Loads localization XML file from stream.
		/// </summary>
		/// <param name="stream">Stream containing localization xml data.</param>
		public void LoadXml(Stream stream)
		{
			_localeXmlDocument.RemoveAll();
			_localeXmlDocument.Load(stream);
			_cultureName = "";
		}

		/// <summary>
		/// Loads localization elements for control.
		/// </summary>
		/// <param name="ctrl">Control to localize.</param>
		internal void LocalizeControl(Control ctrl)
		{
			// The first element anywhere in the document whose Type attribute equals the control's
			// short type name is applied to the control. Then each direct child element of the
			// chosen kind is matched by name among all descendants of ctrl.
			if (!_enabled || _localeXmlDocument.DocumentElement == null)
				return;
			XmlNode formNode = GetChildFormInControlNodeByAttribute(_localeXmlDocument.DocumentElement, "Type", ctrl.GetType().Name);
			if (formNode != null)
			{
				SetPropertiesFromNode<Control>(formNode, ctrl);
				foreach (XmlNode subControlNode in formNode.ChildNodes)
				{
					if (subControlNode.Name == StringDecoder.Decode("ᒮᓕᓎᓖᓎᓗᓝ"))
					{
						Control subCtrl = GetControlFromCollection(subControlNode.Attributes[StringDecoder.Decode("ᒲᒭ")].Value, ctrl);
						if (subCtrl != null)
							SetPropertiesFromNode<Control>(subControlNode, subCtrl);
					}
				}
			}
		}		

		/// <summary>
		/// Loads localization elements for control, including loading it's children.
		/// </summary>
		/// <param name="ctrl">Control to localize.</param>
		internal void LocalizeControlRecursive(Control ctrl)
		{
			if (!_enabled)
				return;
			// The field is already true here, so this call reloads and reapplies to all registered
			// controls only when the UI culture changed since the last load.
			Enabled = true;				
			if (_localeXmlDocument.DocumentElement == null)
				return;
			XmlNode formNode = GetChildFormInControlNodeByAttribute(_localeXmlDocument.DocumentElement, "Type", ctrl.GetType().Name);
			if (formNode != null)
			{
				SetPropertiesFromNode<Control>(formNode, ctrl);
				foreach (XmlNode subControlNode in formNode.ChildNodes)
				{
					if (subControlNode.Name == StringDecoder.Decode("ᒮᓕᓎᓖᓎᓗᓝ"))
					{
                        Control subCtrl = GetControlFromCollection(subControlNode.Attributes[StringDecoder.Decode("ᒲᒭ")].Value, ctrl);
						if (subCtrl != null)
							SetPropertiesFromNode<Control>(subControlNode, subCtrl);
					}
				}				
				// A second pass handles type elements: every descendant whose short type name
				// matches receives the element's attributes, and then its own named children.
				foreach (XmlNode subControlNode in formNode.ChildNodes)
				{
					if (subControlNode.Name == StringDecoder.Decode("ᒽᓊᓋᒹᓊᓐᓎ"))
					{
						ArrayList controlTypeList = GetControlCollectionByType(subControlNode.Attributes["Type"].Value, ctrl);
						foreach (Control subCtrl in controlTypeList)
						{
							if (subCtrl != null)
							{
								SetPropertiesFromNode<Control>(subControlNode, subCtrl);
								// A control placed directly on a TabPage passes the same Text to
								// the tab, so the tab caption follows the control's translation.
								if ((subCtrl.Parent is TabPage) && (subControlNode.Attributes["Text"] != null))
								{
									subCtrl.Parent.Text = subControlNode.Attributes["Text"].Value;
								}
								foreach (XmlNode subControlChildNode in subControlNode.ChildNodes)
								{
									if (subControlChildNode.Name == StringDecoder.Decode("ᒮᓕᓎᓖᓎᓗᓝ"))
									{
                                        Control subControlChild = GetControlFromCollection(subControlChildNode.Attributes[StringDecoder.Decode("ᒲᒭ")].Value, subCtrl);
										if (subControlChild != null)
											SetPropertiesFromNode<Control>(subControlChildNode, subControlChild);
									}
								}
							}
						}
					}
				}
			}			
		}

		/// <summary>
		/// Builds the lookup key by walking the Parent chain upward. Each object adds its Name,
		/// until an object whose type name is a registered class adds that type name and stops the
		/// walk. Empty names are skipped. For example, okButton inside a registered MainForm gives
		/// a key built from "okButton" and "MainForm". An object with no Parent property ends the
		/// walk after itself.
		/// </summary>
		private string GetTypeName<T1>(T1 node)
		{
			string typeNameOut = string.Empty;
			bool found = false;					
			while (node != null && !found)
			{
				string typeName;
				if (_controlClassNameList.Contains(node.GetType().Name))
				{
					typeName = node.GetType().Name;
					found = true;
				}
				else
				{
					typeName = GetPropertyValue<string>(node, "Name");
				}
				if (!string.IsNullOrEmpty(typeName))
				{
					if (string.IsNullOrEmpty(typeNameOut))
					{
						typeNameOut = typeName;
					}
					else
					{
						typeNameOut = string.Format(StringDecoder.Decode("ᓤᒚᓦᒍᓤᒙᓦ"), typeNameOut, typeName);
					}
				}
				node = GetPropertyValue<T1>(node, "Parent");
			}
			return typeNameOut;
		}

		/// <summary>
		/// Registers instance of localizable control when control is created
		/// </summary>
		/// <param name="ctrl">Localizable control to register with manager.</param>
		public void RegisterLocalizableControl(ILocalizableControl ctrl)
		{
			foreach (ILocalizableControl registeredControl in _localizableControlList)
			{
				if (registeredControl.GetType().Name == ctrl.GetType().Name)
				{
					_localizableControlList.Add(ctrl);
					return;
				}
			}
			
			_localizableControlList.Add(ctrl);
			MergeByAddKey(_propertyToSaveLoadCustom, ctrl.Parameters.ClassPropertyHash);
			CopyFromListToList(_controlClassNameList, ctrl.Parameters.ControlClassNames);
			// AddRange keeps repeats, so an expandable name supplied by two types appears twice
			// and is processed twice on save.
			_expandablePropertyNames.AddRange(ctrl.Parameters.DataSerializable);
			MergeByAddKey(_propertyToIgnoreCustom, ctrl.Parameters.ExcludePropertyHash);
			_ignoreTypes.AddRange(ctrl.Parameters.ExcludeTypes);  
		}

		private void CopyFromListToList(List<string> toList, List<Type> fromList)
		{
			foreach (Type item in fromList)
			{
				// Stores short names, matching the short names GetTypeName compares against.
				toList.Add(item.Name);
			}
		}
		/// <summary>
		/// Dictionary.Add throws ArgumentException when a key already exists. Keys copied before
		/// that point stay merged.
		/// </summary>
		private void MergeByAddKey<T, T1>(Dictionary<T, T1> toList, Dictionary<T, T1> fromList)
		{
			foreach (T key in fromList.Keys)
			{
				T1 value = fromList[key];
				toList.Add(key, value);
			}
		}

		/// <summary>
		/// Objects of registered classes are saved under an element named after their class. All
		/// others share one fixed element name.
		/// </summary>
		private string GetPropertyToSetOrGetFromType(object propertyObject)
		{
			string typeName = propertyObject.GetType().Name;
			if (_controlClassNameList.Contains(typeName))
				return typeName;
			return StringDecoder.Decode("ᒮᓕᓎᓖᓎᓗᓝ");
		}
		/// <summary>
		/// Looks up the public property first, then the non-public instance one. A missing property
		/// yields default(T). A value of another type makes the cast throw.
		/// </summary>
		private T GetPropertyValue<T>(object ctrl, string propertyName)
		{
			Type type = ctrl.GetType();
			//Get property by name
			PropertyInfo property = type.GetProperty(propertyName);
			if (property == null)
			{
				property = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.NonPublic);
				if (property == null)
				{
					return default(T); //Cant find property
				}
			}
			return (T)property.GetValue(ctrl, null);
		}
		/// <summary>
		/// The value is converted through the property type's TypeConverter. For example, "Left"
		/// with "12" becomes the int 12, and "RightToLeft" with "Yes" becomes RightToLeft.Yes.
		/// Because the saved bounds are also attributes, loading restores position and size.
		/// </summary>
		private void SetPropertyFromAttribute(object ctrl, XmlAttribute attribute)
		{
			Type type = ctrl.GetType();
			string propertyName = attribute.Name;

			//Get property by name
			PropertyInfo property = type.GetProperty(propertyName);
			if (property == null)
			{
				property = type.GetProperty(propertyName, BindingFlags.Instance | BindingFlags.NonPublic);
				if (property == null)
				{
					return; //Cant find property
				}
			}
			
			//Convert value for this property
			object value = TypeDescriptor.GetConverter(property.PropertyType).ConvertFromString(attribute.Value);			

			//Set value
			property.SetValue(ctrl, value, null);
		}

		/// <summary>
		/// Saves control localization info into xml.
		/// </summary>
		/// <param name="parentElement">Parent element where control must be saved.</param>
		/// <param name="ctrl">Control to save.</param>
		public void SaveControl(XmlElement parentElement, System.Windows.Forms.Control ctrl)
		{
			if (ctrl == null)
				return;
			if (_ignoreTypes.Contains(ctrl.GetType()))
				return;
            if (string.IsNullOrEmpty(ctrl.Name) || StringDecoder.Decode("ᒮᓖᓙᓝᓢᒫᓞᓒᓕᓍᓎᓛᒵᓊᓋᓎᓕ") == ctrl.Name)
                return;
			
			XmlElement childElement = SaveControlElement(parentElement, ctrl);
			// A null result means a control with the same key is already in this document.
			if (childElement == null) return; //skip saving duplicate items

			//Add common properties
			childElement.Attributes.Append(AddTop(childElement.OwnerDocument, ctrl));
			childElement.Attributes.Append(AddLeft(childElement.OwnerDocument, ctrl));
			childElement.Attributes.Append(AddHeight(childElement.OwnerDocument, ctrl));
			childElement.Attributes.Append(AddWidth(childElement.OwnerDocument, ctrl));
			childElement.Attributes.Append(AddRightToLeft(childElement.OwnerDocument, ctrl));

			// Handling of the Controls collection within each control, if needed
			if (_propertyToIgnoreCustom.ContainsKey(ctrl.GetType()))
			{
				ArrayList ignoreList = _propertyToIgnoreCustom[ctrl.GetType()];
				if (!ignoreList.Contains("Controls"))
				{
					XmlElement childControlList = childElement.OwnerDocument.CreateElement("Controls");
					foreach (Control childCtrl in ctrl.Controls)
					{
						SaveControl(childControlList, childCtrl);
					}
					if (childControlList.ChildNodes.Count > 0)
					{
						childElement.AppendChild(childControlList);
					}	
				}
			}
			else
			{
				XmlElement childControlList = childElement.OwnerDocument.CreateElement("Controls");
				foreach (Control childCtrl in ctrl.Controls)
				{
					SaveControl(childControlList, childCtrl);
				}
				if (childControlList.ChildNodes.Count > 0)
				{
					childElement.AppendChild(childControlList);
				}

			}
		}

		/// <summary>
		/// Load control localization data.
		/// </summary>
		/// <typeparam name="T">Type of control to load.</typeparam>
		/// <param name="ctrl">Control to load.</param>
		public void LoadControl<T>(T ctrl)
		{
			//1. Select specific localizable control
			string formClassName = GetTypeName<T>(ctrl);
			string strXPath = string.Format(StringDecoder.Decode("ᒘᒘᒓᓄᒩᓗᓊᓖᓎᒦᒋᓤᒙᓦᒋᓆ"), formClassName);

			XmlNodeList controlNodes = _localeXmlDocument.SelectNodes(strXPath);
			if (controlNodes.Count == 0)
			{
				return; //cant select control 
			}

			XmlNode controlNode = controlNodes[0];

			//2. Load properties from right node (control root element node)
			SetPropertiesFromNode<T>(controlNode, ctrl);

			//3. Fire custom localizable code in control
			ILocalizableControl localizableControl = ctrl as ILocalizableControl;
			if (localizableControl != null)
				localizableControl.OnLocalized(this, EventArgs.Empty);
		}


		/// <summary>
		/// Loads all localizable controls
		/// </summary>
		public void LoadControls()
		{
			// The list is typed as object, so T is object here and the key is built through
			// reflection only.
			foreach (object ctrl in _localizableControlList)
			{
				LoadControl(ctrl);
			}
		}

		/// <summary>
		/// Saves the localizable element of an object that is not a Control, such as an OlapManager.
		/// </summary>
		/// <param name="parentElement">Parent element where the object's element must be saved.</param>
		/// <param name="control">Object to save; null or an ignored type writes nothing.</param>
		public void SaveLocalization(XmlElement parentElement, object control)
		{
			// Writes only the shared element: no bounds and no children.
			if (control == null || _ignoreTypes.Contains(control.GetType()))
				return;
			SaveControlElement(parentElement, control);
		}

		/// <summary>
		/// Clears the registered controls and the lists merged from their parameters.
		/// </summary>
		public void Dispose()
		{
			// The loaded document and Enabled are left unchanged. After this, registering any type
			// merges its parameters again.
			_localizableControlList.Clear();
			_controlClassNameList.Clear();
			_propertyToSaveLoadCustom.Clear();
			_propertyToIgnoreCustom.Clear();
			_ignoreTypes.Clear();
			_expandablePropertyNames.Clear();
		}

		/// <summary>
		/// Returns the new element, or null when an element with this object's key already exists
		/// anywhere in the document. That check prevents duplicates when several paths save the
		/// same control.
		/// </summary>
		internal XmlElement SaveControlElement(XmlElement parent, object propertyObject)
		{
			//Check first if we already have this control in xml
			string formClassName = GetTypeName<object>(propertyObject);
			string path = String.Format(StringDecoder.Decode("ᒘᒘᒓᓄᒩᓗᓊᓖᓎᒦᒋᓤᒙᓦᒋᓆ"), formClassName);         
			XmlDocument DOM = parent.OwnerDocument;             
			XmlElement existingNode = (XmlElement)DOM.SelectSingleNode(path);
            if (existingNode != null)
                return null;

			ArrayList propertyNames = new ArrayList();
			if (_propertyToSaveLoadCustom.ContainsKey(propertyObject.GetType()))
			{
				 // A copy, so adding the standard and expandable names below does not grow the
				 // per-type list stored in the dictionary.
				 propertyNames = new ArrayList(_propertyToSaveLoadCustom[propertyObject.GetType()]);
			}

			propertyNames.AddRange(_standardPropertyNames);
			propertyNames.AddRange(_expandablePropertyNames);
			string propertyToSet = GetPropertyToSetOrGetFromType(propertyObject);

			XmlElement childElement = DOM.CreateElement(propertyToSet);
			XmlAttribute formClassNameXmlAttribute = DOM.CreateAttribute(StringDecoder.Decode("ᓗᓊᓖᓎ"));
			formClassNameXmlAttribute.Value = formClassName;
			childElement.Attributes.Append(formClassNameXmlAttribute);
			
			ArrayList ignoreList = new ArrayList();
			if (_propertyToIgnoreCustom.ContainsKey(propertyObject.GetType()))
			{                
				ignoreList = _propertyToIgnoreCustom[propertyObject.GetType()];
			} 
			foreach (string name in propertyNames)
			{
				if (ignoreList.Contains(name))
					continue;
				object propertyValue = GetPropertyValue<object>(propertyObject, name);
				if (propertyValue == null)
					continue;
				// IsSubclassOf excludes the base type itself, so only derived string tables become
				// elements. Each of their public properties becomes an attribute, and a null
				// property value makes ToString throw.
				if (propertyValue.GetType().IsSubclassOf(typeof(LocalizableStrings)))
				{
					//Only at root level for ILocalizableControl
					if ((propertyObject is ILocalizableControl) 
						&& parent.Name != StringDecoder.Decode("ᒭᓒᓊᓕᓘᓐᓜ"))
						continue; 
					XmlElement strings = DOM.CreateElement(propertyValue.GetType().Name);
					foreach (PropertyInfo pi in propertyValue.GetType().GetProperties())
					{
						XmlAttribute stringXmlAttribute = DOM.CreateAttribute(pi.Name);
						stringXmlAttribute.Value = pi.GetValue(propertyValue, null).ToString();
						strings.Attributes.Append(stringXmlAttribute);
					}
					childElement.AppendChild(strings);

				}
				else if (!_expandablePropertyNames.Contains(name))
				{
					XmlAttribute propertyXmlAttribute = DOM.CreateAttribute("", name, "");
					propertyXmlAttribute.Value = propertyValue.ToString();
					childElement.Attributes.Append(propertyXmlAttribute);
				}
				else
				{
					// The Items property is read whatever the expandable name is, so every
					// expandable name writes the same Items element.
					XmlElement itemsElement = GetChildComplexElement(DOM, propertyObject);
					if (itemsElement != null)
					{
						childElement.AppendChild(itemsElement);
					}
				}
			}
			//Add processed node as a child
			parent.AppendChild(childElement);
			return childElement;
		}
		/// <summary>
		/// Reads the Items collection, looked up as public first and then as a non-public,
		/// case-insensitive name. Every item with a Text property gives one Item whose name and
		/// translation both equal that text. Returns null when no collection exists or no item
		/// qualified, so no empty element is written.
		/// </summary>
		private XmlElement GetChildComplexElement(XmlDocument DOM, object propertyObject)
		{
			XmlElement node = DOM.CreateElement("Items");
			PropertyInfo itemsPropertyInfo = propertyObject.GetType().GetProperty("Items");
			if (itemsPropertyInfo == null)
			{
				itemsPropertyInfo = propertyObject.GetType().GetProperty("Items", BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.NonPublic);
			}
			if (itemsPropertyInfo == null)
				return null;
			ICollection items = (ICollection)itemsPropertyInfo.GetValue(propertyObject, null);
			if (items == null)
				return null;
			foreach (object item in items)
			{
				PropertyInfo textPropertyInfo = item.GetType().GetProperty("Text");
				if (textPropertyInfo != null)
				{
					string text = (string)textPropertyInfo.GetValue(item, null);
					node.AppendChild(CreateItemXmlElement(DOM, text, text));
				}
			}
			if (node.ChildNodes.Count == 0)
				return null;
			return node;
		}
		/// <summary>
		/// Same shape that SaveComboBox and SaveListBox write and SetItemsFromNode reads: the first
		/// attribute is the lookup key, and the second is the text to show.
		/// </summary>
		private XmlElement CreateItemXmlElement(XmlDocument DOM, string name, string text)
		{
			XmlElement child = DOM.CreateElement("Item");

			XmlAttribute nameXmlAttribute = DOM.CreateAttribute(StringDecoder.Decode("ᒮᓗᓐᓕᓒᓜᓑ"));
			nameXmlAttribute.Value = name;
			child.Attributes.Append(nameXmlAttribute);

			XmlAttribute textXmlAttribute = DOM.CreateAttribute(StringDecoder.Decode("ᒽᓛᓊᓗᓜᓕᓊᓝᓎᓍ"));
			textXmlAttribute.Value = text;
			child.Attributes.Append(textXmlAttribute);

			return child;
		}        


		#endregion		
	}
}

#region LocaleComboBox
/// <summary>
/// Items are stored and returned unchanged, so each mapping between locale names and items is one
/// to one.
/// </summary>
internal class LocaleComboBox : ComboBox, ILocaleComboBox
{		
	public void FillList(StringCollection localeStrings)
	{
	}

	/// <summary>
	/// Find original combo box item name by localized name (for example: en-US)
	/// </summary>
	public string GetOriginalItem(string localeName)
	{
		return localeName;
	}

	public string GetOriginalItem(int index)
	{			
		// Throws ArgumentOutOfRangeException for a bad index and InvalidCastException for a
		// non-string item.
		return (string) Items[index];			
	}

	public void SetSelectedItem(string originalName)
	{
		SelectedItem = originalName;			
	}
}
#endregion
