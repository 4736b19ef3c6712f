/*
 * The settings a connector declares. Add takes every option, while the typed helpers cover the
 * text, password, list and checkbox editors; each method returns a bool.
 */
using PriraTor.Connectors.Sdk.Core;
using System.Collections.Generic;

namespace PriraTor.Connectors.Sdk.Service
{
    public interface ISettings : ISettingCollectionBase<ISetting>
    {
        bool Add(string id, string display_name, string tooltip, SettingEditors editor, TextBoxValidations textbox_validation,
            string value, string default_value, IEnumerable<string> lookup_values, string checked_value, string unchecked_value);

        /// <summary>
        /// Text settings default to no validation and an empty default value; a checkbox setting
        /// defaults to unchecked.
        /// </summary>
        bool AddTextSetting(string id, string display_name, string tooltip, TextBoxValidations textbox_validation = TextBoxValidations.NoValidation, string default_value = "");

        bool AddPasswordSetting(string id, string display_name, string tooltip, string default_value = "");

        bool AddListSetting(string id, string display_name, string tooltip, string default_value, IEnumerable<string> lookup_values);

        bool AddCheckBoxSetting(string id, string display_name, string tooltip, string checked_value, string unchecked_value, bool checked_by_default = false);
    }
}
