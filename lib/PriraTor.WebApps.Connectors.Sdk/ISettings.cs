/*
 * Defines the settings collection that a connector or action declares and the host fills in.
 * Settings can be read by position or by id, and an id can be checked with Contains. New ones are
 * added through the general Add or through one shortcut per editor kind.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk
{
    /// <summary>
    /// The settings a connector or action defines; the host fills in their values.
    /// </summary>
    public interface ISettings : IEnumerable<ISetting>
    {
        int Count { get; }
        ISetting this[int index] { get; }
        ISetting this[string id] { get; }
        bool Contains(string id);

        bool Add(string id, string displayName, string tooltip, SettingEditors editor, TextBoxValidations textboxValidation,
            string value, string defaultValue, IEnumerable<string> lookupValues, string checkedValue, string uncheckedValue);
        bool AddTextSetting(string id, string displayName, string tooltip, TextBoxValidations textboxValidation = TextBoxValidations.None, string defaultValue = "");
        bool AddPasswordSetting(string id, string displayName, string tooltip, string defaultValue);
        bool AddListSetting(string id, string displayName, string tooltip, string defaultValue, IEnumerable<string> lookupValues);
        /// <summary>
        /// A checkbox setting takes one string value for checked and another for unchecked, and
        /// checkedByDefault chooses which one it starts with.
        /// </summary>
        bool AddCheckBoxSetting(string id, string displayName, string tooltip, string checkedValue, string uncheckedValue, bool checkedByDefault);
    }
}
