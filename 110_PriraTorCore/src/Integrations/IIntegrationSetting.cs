/*
 * Describes one integration setting as an editor shows it: id, parent id, category, display name,
 * tooltip, editor kind, browse button, validation, lookup values, and default, checked and
 * unchecked values; only Enabled, Value and Visible can be set.
 */
using System.Collections.Generic;
using PriraTor.Core.Common;

namespace PriraTor.Core.Integrations;

public interface IIntegrationSetting
{
    PropertyBrowseButtons BrowseButtonType { get; }
    string Category { get; }
    string CheckedValue { get; }
    string DefaultValue { get; }
    string DisplayName { get; }
    bool Enabled { get; set; }
    bool Locked { get; }
    string Id { get; }
    IEnumerable<string> LookupValues { get; }
    string ParentId { get; }
    PropertyEditors SettingEditor { get; }
    TextBoxValidations TextBoxValidation { get; }
    string Tooltip { get; }
    string UncheckedValue { get; }
    string Value { get; set; }
    bool Visible { get; set; }
}
