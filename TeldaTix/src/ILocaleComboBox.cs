using System.Collections.Specialized;

namespace TeldaTix;

/// <summary>
/// A combo box that lists locales and maps shown items back to their original names.
/// </summary>
public interface ILocaleComboBox
{
	/// <summary>
	/// Fills the list with the given locale names.
	/// </summary>
	void FillList(StringCollection localeStrings);

	/// <summary>
	/// Returns the original item name for a shown (localized) name.
	/// </summary>
	string GetOriginalItem(string localeName);

	/// <summary>
	/// Returns the original item name of the item at the given index.
	/// </summary>
	string GetOriginalItem(int index);

	/// <summary>
	/// Selects the item with the given original name.
	/// </summary>
	void SetSelectedItem(string originalName);
}
