/*
 * Abstract base that gives front-end custom action models an id and a name.
 */
using System;

namespace PriraTor.WebApps.Web.Models.Apps.Indexing;

public abstract class CustomActionFrontendModel
{
    public Guid Id { get; set; }
    public string Name { get; set; }
}
