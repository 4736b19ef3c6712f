// Written for the build: the API form of 017's GlobalPlaceholder that AdministrationGeneralController
// takes and returns and the global placeholder handlers map; not shipped. Id is empty on create.
using System;

namespace PriraTor.WebApps.Administration.API.Models.GlobalPlaceholders;

/// <summary>
/// A named key and value available as a placeholder across the app.
/// </summary>
public class GlobalPlaceholderModel
{
    public Guid? Id { get; set; }
    public string Name { get; set; }
    public string Key { get; set; }
    public string Value { get; set; }
}
