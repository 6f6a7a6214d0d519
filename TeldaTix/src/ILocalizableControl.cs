using System;
using System.Xml;

namespace TeldaTix;

/// <summary>
/// A component or control that registers with a LocalizationManager, which saves its texts and
/// applies translated ones.
/// </summary>
public interface ILocalizableControl
{
	/// <summary>
	/// Lists that tell the manager what to save and load for this kind of object. The manager
	/// merges them when the first object of a type registers.
	/// </summary>
	LocalizationParams Parameters { get; }

	/// <summary>
	/// Writes the object's localizable elements under the given element.
	/// </summary>
	/// <param name="parentElement">Element the object's elements are appended to.</param>
	void SaveLocalization(XmlElement parentElement);

	/// <summary>
	/// Called by the manager after translated values have been applied to the object.
	/// </summary>
	/// <param name="sender">The localization manager.</param>
	/// <param name="e">Empty event data.</param>
	void OnLocalized(object sender, EventArgs e);
}
