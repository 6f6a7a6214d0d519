using System.Collections.Generic;

namespace TeldaTix
{
    /// <summary>
    /// Maps ranges of numbers to the image shown for a KPI value in that range.
    /// </summary>
    public class KpiImageMap : Dictionary<KpiRange, string>
    {
        /// <summary>
        /// Creates an empty map.
        /// </summary>
        public KpiImageMap()
        {
        }

        /// <summary>
        /// Gets the image of the range that holds the number.
        /// </summary>
        /// <param name="number">The KPI value.</param>
        /// <returns>
        /// The image of the range that holds the number (the first one found when ranges overlap);
        /// an empty string when no range holds it.
        /// </returns>
        public string GetImageForNumber(decimal number)
        {
            foreach (KeyValuePair<KpiRange, string> entry in this)
            {
                if (entry.Key.Contains(number))
                {
                    return entry.Value;
                }
            }
            return string.Empty;
        }
    }
}
