/*
 * Holds the configuration of one custom action: flags, an optional redirect, and nested objects
 * for permissions, display, frontends, ordered stages, hooks and visibility. All nested objects
 * and both arrays start non-null, as new instances or empty arrays, so code reading a fresh action
 * need not null-check them. Redirect has no initializer and stays null until set.
 */
using System;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;

public class CustomAction
{
    /// <summary>
    /// A new action's Id is Guid.Empty, not a freshly generated Guid as stages get.
    /// </summary>
    public Guid Id { get; set; } = Guid.Empty;
    public string Name { get; set; }
    public string Alias { get; set; }
    public string Description { get; set; }
    public bool Enabled { get; set; } = true;
    public bool RequireValidation { get; set; } = true;
    public CustomActionRedirect Redirect { get; set; }
    public bool AutomaticallyFault { get; set; } = false;
    public bool RunPreProcessors { get; set; } = false;
    public bool RemoveTemporaryNotes { get; set; } = false;
    public bool Hidden { get; set; }
    public bool BulkAction { get; set; }
    
    public CustomActionPermissions Permissions { get; set; } = new();
    public CustomActionDisplay Display { get; set; } = new();
    public CustomActionFrontend[] Frontends { get; set; } = Array.Empty<CustomActionFrontend>();
    public CustomActionStage[] Stages { get; set; } = Array.Empty<CustomActionStage>();
    public CustomActionHooks Hooks { get; set; } = new();
    public CustomActionVisibility Visibility { get; set; } = new();
}
