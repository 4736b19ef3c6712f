/*
 * Builds a fixed set of five indexing action templates and serves a summary of each. The templates
 * are created once in a static array that every request shares. GetActionTemplateRequestHandler
 * finds a full template there by Id and changes only a copy, so the array's contents stay as
 * built. Each template pairs frontends (a confirmation message, captured fields or a queue choice)
 * with an ordered list of stages, and four of the five stage lists begin with the same
 * metadata-update stage. Template strings use a {{...}} expression syntax that refers to frontends
 * by alias and to user["email"].
 */
using MediatR;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Models;
using PriraTor.WebApps.Administration.API.Models.Shared.Fields.Validation;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request.Handlers;

public class GetActionTemplatesRequestHandler : IRequestHandler<GetActionTemplatesRequest, IndexingCustomActionSummary[]>
{
    /// <summary>
    /// Element order sets the order of the summaries returned by Handle. Each Id comes from
    /// Guid.NewGuid() when the array is initialized, so ids stay the same for the life of the
    /// process but differ after a restart.
    /// </summary>
    public static readonly IndexingCustomAction[] ActionTemplates =
    [
        submit(),
        exception(),
        route(),
        delete(),
        save()
    ];
    
    /// <summary>
    /// Save template: only updates stored metadata from the item's fields, with no frontend and no
    /// validation requirement.
    /// </summary>
    private static IndexingCustomAction save()
    {
        return new IndexingCustomAction
        {
            Id = Guid.NewGuid(),
            Name = "Save",
            Alias = "save",
            Description = "Save updated file data, for later use",
            RemoveTemporaryNotes = false,
            Enabled = true,
            AutomaticallyFault = true,
            RequireValidation = false,
            Display = new IndexingCustomActionDisplay
            {
                Variant = "info",
                Icon = "save"
            },
            Frontends = [],
            Stages =
            [
                getMetadataStage()
            ]
        };
    }
    
    /// <summary>
    /// Delete template: a bulk action that shows a confirmation message and then runs a single
    /// delete stage, which is also the stage with Index set.
    /// </summary>
    private static IndexingCustomAction delete()
    {
        return new IndexingCustomAction
        {
            Id = Guid.NewGuid(),
            Name = "Delete",
            Alias = "delete",
            Description = "Delete the file, optionally outputting as a backup",
            Enabled = true,
            BulkAction = true,
            AutomaticallyFault = false,
            RequireValidation = false,
            RemoveTemporaryNotes = false,
            Display = new IndexingCustomActionDisplay
            {
                Variant = "danger",
                Icon = "trash"
            },
            Frontends =
            [
                new IndexingCustomActionConfirmationFrontend
                {
                    Name = "Confirm",
                    Alias = "confirm",
                    Description = "Delete confirmation dialog",
                    Message = "Are you sure you want to delete the file? It will not be recoverable",
                    Icon = "trash",
                    Variant = "danger"
                }
            ],
            Stages =
            [
                new IndexingCustomActionDeleteStage
                {
                    Name = "Delete",
                    Alias = "delete",
                    Description = "Permanently delete the item",
                    Index = true
                }
            ]
        };
    }
    
    /// <summary>
    /// Route template: the user enters comments and picks a queue, then metadata is saved, the item
    /// is routed to the chosen queue and a note is added. The route stage reads the queue id from
    /// the frontend with alias "queue" (LookupIsId true), and its Comments, like the note message,
    /// read the "comments" frontend. Renaming either frontend alias would leave these expressions
    /// pointing at nothing.
    /// </summary>
    private static IndexingCustomAction route()
    {
        return new IndexingCustomAction
        {
            Id = Guid.NewGuid(),
            Name = "Route",
            Alias = "route",
            Description = "Route file to another queue",
            RemoveTemporaryNotes = true,
            RequireValidation = false,
            Frontends =
            [
                new IndexingCustomActionCaptureFrontend
                {
                    // The comments field carries a Required rule, unlike the field of the same
                    // name in the exception template.
                    Name = "Comments",
                    Alias = "comments",
                    Fields =
                    [
                        new CustomField
                        {
                            Id = "comments",
                            Name = "Comments",
                            Display = CustomDisplayType.TextArea,
                            FieldValidationSettings = new FieldValidationSettingsModel()
                            {
                                Rules =
                                [
                                    new RequiredFieldValidationModel
                                    {
                                        Id = Guid.NewGuid(),
                                        Enabled = true,
                                        Name = "Required"
                                    }
                                ]
                            }
                        }
                    ],
                    Description = "Why is the item being routed?"
                },
                new IndexingCustomActionQueueSelectionFrontend
                {
                    Name = "Queue Selection",
                    Alias = "queue",
                    Description = "Select a Queue",
                    Required = true
                }
            ],
            Stages =
            [
                getMetadataStage(),
                new IndexingCustomActionRouteStage
                {
                    Name = "Route to queue",
                    Alias = "route",
                    Description = "Route item to target queue",
                    Target = new QueueLookupModel
                    {
                        QueueType = null,
                        Page = null,
                        Queue = new QueueTargetModel
                        {
                            Lookup = "{{frontend[\"queue\"]|property(\"queueId\")}}",
                            LookupIsId = true
                        },
                        AdvancedMode = false,
                        QueueByName = null
                    },
                    Comments = "{{frontend[\"comments\"]|property(\"comments\")}}",
                    Cascade = true
                },
                new IndexingCustomActionNoteStage
                {
                    Name = "Add routed note",
                    Alias = "note",
                    Cascade = true,
                    Description = "Add routed note to target item",
                    Icon = "share",
                    Message = "This item has been routed by {{user[\"email\"]}}\n{{ frontend[\"comments\"]|property(\"comments\") | exists() | condition(format(\"Comments: {0}\", frontend[\"comments\"]|property(\"comments\")), \"\") }}",
                    Priority = "Information",
                    Title = "Item routed"
                }
            ],
            Display = new IndexingCustomActionDisplay
            {
                Icon = "share",
                Variant = "primary"
            }
        };
    }
    
    /// <summary>
    /// Exception template: captures comments, saves metadata, writes the file out through a
    /// filesystem stage and adds a note with Danger priority. Here the note stage, not the
    /// filesystem stage, has Index set. When GetActionTemplateRequestHandler disables the
    /// filesystem stage in Azure mode, the note is already the last enabled stage and the flag
    /// stays where it is.
    /// </summary>
    private static IndexingCustomAction exception()
    {
        return new IndexingCustomAction
        {
            Id = Guid.NewGuid(),
            Name = "Exception",
            Description = "Exception a file, outputting to a directory",
            Alias = "exception",
            Enabled = true,
            Frontends =
            [
                new IndexingCustomActionCaptureFrontend
                {
                    Name = "Comments",
                    Description = "Capture comments for exception",
                    Alias = "comments",
                    Fields =
                    [
                        new CustomField
                        {
                            // With no validation rules the comment may be left empty; the note
                            // message adds a "Comments:" line only when a value exists.
                            Id = "comments",
                            Name = "Comments",
                            Display = CustomDisplayType.TextArea
                        }
                    ]
                }
            ],
            BulkAction = true,
            AutomaticallyFault = true,
            RemoveTemporaryNotes = true,
            RequireValidation = false,
            Display = new IndexingCustomActionDisplay
            {
                Variant = "danger",
                Icon = "times-circle"
            },
            Stages =
            [
                getMetadataStage(),
                new IndexingCustomActionFilesystemStage
                {
                    Name = "Output to Directory",
                    Naming = new Models.Integrations.BRILELIN.NamingSettingsModel(),
                    Outputs = new OutputSelection(),
                    Alias = "output",
                    Index = false,
                    Cascade = true
                },
                new IndexingCustomActionNoteStage
                {
                    Name = "Add exceptioned note",
                    Alias = "sticky-note",
                    Description = "Add an exception note to target item",
                    Icon = "times",
                    Message = "This item has been exceptioned by {{user[\"email\"]}}\n{{ frontend[\"comments\"]|property(\"comments\") | exists() | condition(format(\"Comments: {0}\", frontend[\"comments\"]|property(\"comments\")), \"\") }}",
                    Priority = "Danger",
                    Title = "Item exceptioned",
                    Index = true,
                    Cascade = true
                }
            ]
        };
    }
    
    /// <summary>
    /// Submit template: the only one of the five with RequireValidation true. It saves metadata and
    /// then writes the file with IncludeMetadata and UniqueFilename set, and the filesystem stage
    /// is the one with Index set.
    /// </summary>
    private static IndexingCustomAction submit()
    {
        return new IndexingCustomAction
        {
            Id = Guid.NewGuid(),
            Name = "Submit",
            Alias = "submit",
            Description = "Simple submission action, outputting to directory",
            BulkAction = false,
            RequireValidation = true,
            RemoveTemporaryNotes = true,
            AutomaticallyFault = true,
            Enabled = true,
            Frontends = [],
            Display = new IndexingCustomActionDisplay
            {
                Name = null,
                Variant = "success",
                Icon = "check-circle",
                Outline = false
            },
            Stages =
            [
                getMetadataStage(),
                new IndexingCustomActionFilesystemStage
                {
                    Name = "Output to Directory",
                    Alias = "filesystem",
                    Description = "Output to filesystem directory",
                    Naming = new Models.Integrations.BRILELIN.NamingSettingsModel(),
                    Outputs = new OutputSelection(),
                    IncludeMetadata = true,
                    UniqueFilename = true,
                    Index = true,
                    Cascade = true
                }
            ]
        };
    }
    
    /// <summary>
    /// Returns a new stage object on each call, so no two templates share one metadata stage
    /// instance.
    /// </summary>
    private static IndexingCustomActionUpdateMetadataStage getMetadataStage()
    {
        return new IndexingCustomActionUpdateMetadataStage
        {
            Name = "Update Metadata",
            Description = "Update the stored metadata with that from the fields on the item",
            Alias = "update",
            UpdateMetadata = true
        };
    }
    
    /// <summary>
    /// Projects each template to a summary of id, name, description and display, leaving out stages
    /// and frontends; GetValueOrDefault turns the nullable Id into a plain Guid.
    /// </summary>
    public Task<IndexingCustomActionSummary[]> Handle(GetActionTemplatesRequest request, CancellationToken cancellationToken)
    {
        return Task.FromResult(ActionTemplates
            .Select(action => new IndexingCustomActionSummary
            {
                Id = action.Id.GetValueOrDefault(),
                Name = action.Name,
                Description = action.Description,
                Display = action.Display
            }).ToArray()
        );
    }
}
