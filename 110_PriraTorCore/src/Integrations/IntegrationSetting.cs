/*
 * Plain record for one integration setting: its current, default, checked and unchecked values,
 * the editor, validation and browse button used to edit it, and its category, parent, visibility,
 * enabled and locked flags. Every property is required, so an object initializer must set all of
 * them; the empty constructor adds nothing.
 */
using System.Collections.Generic;
using PriraTor.Core.Common;

namespace PriraTor.Core.Integrations;

internal class IntegrationSetting : IIntegrationSetting
{
    public required PropertyBrowseButtons BrowseButtonType { get; set; }
    public required string Category { get; set; }
    public required string CheckedValue { get; set; }
    public required string DefaultValue { get; set; }
    public required string DisplayName { get; set; }
    public required bool Enabled { get; set; }
    public required bool Locked { get; set; }
    public required string Id { get; set; }
    public required IEnumerable<string> LookupValues { get; set; }
    public required string ParentId { get; set; }
    public required PropertyEditors SettingEditor { get; set; }
    public required TextBoxValidations TextBoxValidation { get; set; }
    public required string Tooltip { get; set; }
    public required string UncheckedValue { get; set; }
    public required string Value { get; set; }
    public required bool Visible { get; set; }

    public IntegrationSetting()
    {
    }
}
