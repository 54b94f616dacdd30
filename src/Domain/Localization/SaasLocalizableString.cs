/*
 * A localizable string that can localize each dot-separated segment of its name on its own. When
 * IsMultiNodes is true, which is the constructor default, Localize splits Name on "." and joins
 * each segment's text from the same source, with no separator. For example, "Pages.Administration"
 * yields GetString(source, "Pages") followed by GetString(source, "Administration"). When
 * IsMultiNodes is false, the base LocalizableString lookup on the whole name is used.
 */
using Abp.Localization;
using System;
using System.Globalization;

namespace Saas.Domain.Localization
{
    [Serializable]
    public class SaasLocalizableString : LocalizableString, ILocalizableString
    {
        public virtual bool IsMultiNodes { get; set; }
        /// <summary>
        /// isMultiNodes defaults to true, so per-segment localization applies unless the caller
        /// turns it off.
        /// </summary>
        public SaasLocalizableString(string name, string sourceName, bool isMultiNodes=true)
            : base(name, sourceName)
        {
            IsMultiNodes = isMultiNodes;
        }
        /// <summary>
        /// Declared with new, because the base method is not virtual; the class implements
        /// ILocalizableString again, so calls through the interface reach this method too. Calls
        /// through a LocalizableString reference reach the base method.
        /// </summary>
        public new string Localize(ILocalizationContext context)
        {
            if (!IsMultiNodes)
            {
                return base.Localize(context);
            }
            else
            {
                var rStr = "";
                // Trim removes only outer whitespace. A name without dots gives a single segment,
                // which matches a plain lookup. Consecutive dots produce empty segments, and those
                // are still looked up.
                var nameArr = Name.Trim().Split(".");
                foreach(var nameEntry in nameArr)
                {
                    rStr += context.LocalizationManager.GetString(SourceName, nameEntry);
                }
                return rStr;
            }
        }
        /// <summary>
        /// Same per-segment logic as the overload above, passing an explicit culture to each
        /// lookup.
        /// </summary>
        public new string Localize(ILocalizationContext context,CultureInfo culture)
        {
            if (!IsMultiNodes)
            {
                return base.Localize(context,culture);
            }
            else
            {
                var rStr = "";
                var nameArr = Name.Trim().Split(".");
                foreach (var nameEntry in nameArr)
                {
                    rStr += context.LocalizationManager.GetString(SourceName, nameEntry,culture);
                }
                return rStr;
            }
        }
        public override string ToString()
        {
            return string.Format("[SaasLocalizableString: {0}, {1}]", Name, SourceName);
        }
    }
}
