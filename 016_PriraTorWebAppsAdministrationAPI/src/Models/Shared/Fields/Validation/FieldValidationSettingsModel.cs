/*
 * Groups a field's validation rules with a flag for running them on load. Rules starts as an empty
 * list, and each element is read as its own subtype.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;

public class FieldValidationSettingsModel
{
    public bool RunValidationOnLoad { get; set; }

    public List<FieldValidationModel> Rules { get; set; } = new List<FieldValidationModel>();
}
