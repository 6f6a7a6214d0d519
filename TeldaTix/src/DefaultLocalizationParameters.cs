using System;
using System.Collections;

namespace TeldaTix
{
    /// <summary>
    /// Localization lists of the OlapManager: the manager's saved element is named after its
    /// type, and its localizable texts (the LocalizableStrings property) are saved and loaded.
    /// </summary>
    public class DefaultLocalizationParameters : LocalizationParams
    {
        /// <summary>
        /// Fills in the lists for the OlapManager.
        /// </summary>
        public DefaultLocalizationParameters()
        {
            // A component has no Name, so its element is named after its type, which must be in
            // this list.
            this.ControlClassNames.Add(typeof(OlapManager));

            // Properties to save and load. The texts object is written as its own element and
            // applied back through its setters.
            ArrayList properties = new ArrayList();
            properties.Add("LocalizableStrings");
            this.ClassPropertyHash.Add(typeof(OlapManager), properties);
        }
    }
}
