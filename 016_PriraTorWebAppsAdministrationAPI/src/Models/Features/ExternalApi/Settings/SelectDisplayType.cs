/*
 * Display styles for an external API select setting: a dropdown, checkboxes, or radio buttons.
 */
using System.ComponentModel.DataAnnotations;
using PriraTor.WebApps.Administration.API.Models.Shared.Templates;

namespace PriraTor.WebApps.Administration.API.Models.Features.ExternalApi.Settings;

public enum SelectDisplayType
{
    Dropdown,
    Checkbox,
    Radio
}
