/*
 * Converts a page's legacy button flags, names and output settings into a list of CustomAction
 * definitions, and folds its bulk-action list into per-action bulk flags. Migrate is the only
 * entry point: it normalises the page's action ids and bulk-action ids first, then builds the
 * submit, exception, route, delete and save actions, and finally flags the matching actions as
 * bulk actions. The builders share the page's id properties, which is what lets bulk entries such
 * as "delete" be matched to the generated actions. The builders reuse small helpers for the
 * metadata-update stage and for the output stage picked from a submit configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PriraTor.WebApps.Administration.Fields;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Frontends;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions.Stages;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Frontends;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;
using PriraTor.WebApps.Administration.Validation.Fields;

using QueueSelectionFrontend = PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Frontends.QueueSelectionFrontend;

namespace PriraTor.WebApps.Administration.Infrastructure
{
    /// <summary>
    /// Stateless helper; every change is made in place on the RIAPage passed to Migrate.
    /// </summary>
    public static class CustomActionMigrator
    {
        /// <summary>
        /// A non-null Actions list marks the page as already migrated, so a second call does not
        /// rebuild or duplicate the actions.
        /// </summary>
        public static void Migrate(RIAPage riaPage)
        {
            // For an already-migrated page, only bulk entries still present in BulkActions.Actions
            // are moved onto their matching actions.
            if (riaPage.Actions != null)
            {
                migrateBulkActionToButton(riaPage);
                return;
            }

            // This must run before the actions are built. It assigns any missing ids and rewrites
            // the literal bulk ids to those ids, and the builders then reuse them as action ids.
            migrateBulkActions(riaPage);
            
            // The array order (submit, exception, route, delete, save) becomes the order of
            // Actions on the page.
            riaPage.Actions = new[] {  getSubmit(riaPage), getException(riaPage), getRoute(riaPage), getDelete(riaPage), getSave(riaPage) };
            
            // By now the renamed bulk entries hold the string form of the same Guids used as
            // action Ids, so the lookup in the next method can find them.
            migrateBulkActionToButton(riaPage);
        }

        /// <summary>
        /// Marks each action named in an enabled bulk list as a bulk action and copies the list's
        /// Access value into that action's permissions. It expects Actions to be non-null, which
        /// Migrate guarantees on both of its paths.
        /// </summary>
        private static void migrateBulkActionToButton(RIAPage riaPage)
        {
            // A disabled or missing bulk list is left exactly as it is, entries included.
            if (riaPage.BulkActions != null && riaPage.BulkActions.Enabled)
            {
                foreach (var bulkAction in riaPage.BulkActions.Actions)
                {
                    // The match uses the Guid's default string form. For example, DeleteId 3f2a…-…
                    // becomes the text "3f2a…-…", which migrateBulkActions wrote into the former
                    // "delete" entry.
                    var action = riaPage.Actions.FirstOrDefault(y => y.Id.ToString() == bulkAction.Id);
                    
                    if(action == null) continue;

                    action.BulkAction = true;
                    action.Permissions.BulkActionAccess = riaPage.BulkActions.Access;
                }
                
                // Clearing removes every entry, so entries that matched no action are discarded
                // rather than kept. A later Migrate call therefore finds nothing left to move.
                riaPage.BulkActions.Actions.Clear();   
            }
        }

        /// <summary>
        /// Prepares a legacy page for action generation. It fills in the download-document flag,
        /// gives each built-in action a stable id and rewrites the well-known bulk entries to point
        /// at those ids.
        /// </summary>
        private static void migrateBulkActions(RIAPage riaPage)
        {
            // The legacy download flag is copied onto the document-download flag; the other flags
            // are read later by the builders.
            riaPage.DownloadDocumentEnabled = riaPage.DownloadEnabled;
            
            // The ??= operator keeps an id that is already stored, so a page that is partly
            // migrated keeps the same action ids it already has.
            riaPage.SubmitId ??= Guid.NewGuid();
            riaPage.SaveId ??= Guid.NewGuid();
            riaPage.DownloadId ??= Guid.NewGuid();
            riaPage.DeleteId ??= Guid.NewGuid();
            riaPage.RouteId ??= Guid.NewGuid();
            riaPage.ExceptionId ??= Guid.NewGuid();

            // If there is no bulk list, no ids are rewritten and MergeEnabled is left unchanged.
            if (riaPage.BulkActions?.Actions != null)
            {
                // Only the first "delete" entry is renamed. A second "delete" keeps its literal
                // id, matches no action and is later removed by the Clear in
                // migrateBulkActionToButton.
                var deleteAction = riaPage.BulkActions.Actions.Where(y => y.Id == "delete").FirstOrDefault();
                
                if (deleteAction != null)
                {
                    deleteAction.Id = riaPage.DeleteId.ToString();    
                }
                
                var routeAction = riaPage.BulkActions.Actions.Where(y => y.Id == "route").FirstOrDefault();
                
                if (routeAction != null)
                {
                    routeAction.Id = riaPage.RouteId.ToString();    
                }
                
                var exceptionAction = riaPage.BulkActions.Actions.Where(y => y.Id == "exception").FirstOrDefault();
                
                if (exceptionAction != null)
                {
                    exceptionAction.Id = riaPage.ExceptionId.ToString();    
                }
                
                // Merge has no generated action, so it becomes a page-level flag: true if at least
                // one "merge" entry exists, false otherwise.
                riaPage.MergeEnabled = riaPage.BulkActions.Actions.Any(y => y.Id == "merge");
                
                // All merge entries are removed once the flag has been captured, so none of them
                // reaches the bulk-to-button step.
                riaPage.BulkActions.Actions.RemoveAll(y => y.Id == "merge");
            }
        }

        /// <summary>
        /// Save has no frontend and a single metadata-update stage. Unlike the other builders, it
        /// sets AutomaticallyFault to a fixed true instead of reading a page flag.
        /// </summary>
        private static CustomAction getSave(RIAPage riaPage)
        {
            var action = new CustomAction()
            {
                Id = riaPage.SaveId ??= Guid.NewGuid(),
                Name = riaPage.SaveButtonName ?? "Save",
                Alias = "save",
                Description = "Save updated metadata (migrated)",
                Display = new CustomActionDisplay()
                {
                    Icon = "save",
                    Variant = "info"
                },
                Enabled = riaPage.SaveEnabled,
                Frontends = Array.Empty<CustomActionFrontend>(),
                Stages= new CustomActionStage[]
                {
                    updateMetadataActionStage(),
                },
                AutomaticallyFault = true,
                RemoveTemporaryNotes = false,
                RequireValidation = false
            };
            return action;
        }

        /// <summary>
        /// Delete first asks for confirmation through a danger-styled dialog, then runs one delete
        /// stage. The frontend and stage get new Guids on every call.
        /// </summary>
        private static CustomAction getDelete(RIAPage riaPage)
        {
            //Delete
            var action = new CustomAction()
            {
                Id = riaPage.DeleteId ??= Guid.NewGuid(),
                Name = riaPage.DeleteButtonName ?? "Delete",
                Alias = "delete",
                Description = "Delete a file (migrated)",
                Enabled = riaPage.DeleteEnabled,
                AutomaticallyFault = false,
                RemoveTemporaryNotes = false,
                RequireValidation = false,
                Display = new CustomActionDisplay()
                {
                    Variant = "danger",
                    Icon = "trash"
                },
                Frontends = new CustomActionFrontend[]
                {
                    new ConfirmationFrontend()
                    {
                        // A fresh Id is generated each time this builder runs, so it is not stable
                        // across separate migrations.
                        Id = Guid.NewGuid(),
                        Name = "Confirm",
                        Alias = "confirm",
                        Description = "Delete confirmation dialog",
                        Message = "Are you sure you want to delete this item? It will not be recoverable",
                        Variant = "danger"
                    }
                },
                Stages = new CustomActionStage[]
                {
                    new DeleteActionStage ()
                    {
                        Id = Guid.NewGuid(),
                        Name = "Delete",
                        Alias = "delete",
                        Description = "Permanently delete the item"
                    }
                }
            };

            return action;
        }

        /// <summary>
        /// Route collects comments and a target queue, updates metadata, routes the item and then
        /// adds a note. Unlike the other builders, it uses ??= on RouteButtonName, so a null name
        /// is also written back to the page as "Route".
        /// </summary>
        private static CustomAction getRoute(RIAPage riaPage)
        {
            //Route
            var action = new CustomAction()
            {
                Id = riaPage.RouteId ??= Guid.NewGuid(),
                Name = riaPage.RouteButtonName ??= "Route",
                Alias = "route",
                Description = "Route to queue (migrated)",
                Enabled = riaPage.RouteEnabled,
                AutomaticallyFault = false,
                RemoveTemporaryNotes = true,
                RequireValidation = false,
                Display = new CustomActionDisplay()
                {
                    Icon = "share",
                    Variant = "primary"
                },
                Frontends = new CustomActionFrontend[]
                {
                    new CaptureFrontend()
                    {
                        // The aliases "comments" and "queue" given to these frontends are the keys
                        // that the template expressions in the route and note stages below read
                        // from frontend[...]. Renaming an alias breaks those lookups.
                        Id = Guid.NewGuid(),
                        Name = "Comments",
                        Description = "Capture comments for route",
                        Alias = "comments",
                        Fields = new Field[]
                        {
                            new CustomField()
                            {
                                // The comment text comes from a single Note field named
                                // "comments", which is the property the templates read.
                                FieldType = FieldTypes.Note,
                                FieldName = "comments",
                                DisplayName = "Comments",
                                FieldValidationSettings = new FieldValidationSettings()
                                {
                                    Rules = new List<FieldValidation>()
                                    {
                                        new RequiredFieldValidation()
                                        {
                                            // The required rule is always added, and
                                            // RouteCommentsMandatory only switches it on or off.
                                            Enabled = riaPage.RouteCommentsMandatory
                                        }
                                    }
                                }
                            }
                        }
                    },
                    new QueueSelectionFrontend()
                    {
                        Id = Guid.NewGuid(),
                        Name = "Queue Selection",
                        Alias = "queue",
                        Description = "Select a Queue",
                        DefaultPage = riaPage.DefaultRoutePage,
                        Required = true,
                        RestrictedPageIds = riaPage.RestrictedPageIds,
                        SelectionType = getQueueSelectionType(riaPage)
                    }
                },
                Stages = new CustomActionStage[]
                {
                    updateMetadataActionStage(),
                    new RouteActionStage()
                    {
                        Name = "Route to queue",
                        Alias = "route",
                        Description = "Route item to target queue",
                        Target = new QueueLookup()
                        {
                            Page = null,
                            QueueType = null,
                            Queue = new QueueTarget()
                            {
                                Lookup="{{frontend[\"queue\"]|property(\"queueId\")}}",
                                LookupIsId = true
                            }
                        },
                        Comments = "{{frontend[\"comments\"]|property(\"comments\")}}",
                        Cascade = true,
                        Index = false
                    },
                    new NoteActionStage()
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
                }
            };
            // The route stage reads the queue id from the queue frontend with LookupIsId true. The
            // note message adds a "Comments: …" line only when a comment exists, and an empty
            // string otherwise.
            return action;
        }

        /// <summary>
        /// Maps the two legacy routing flags onto a QueueSelectionType. The checks run in order, so
        /// the first pattern that matches wins.
        /// </summary>
        private static QueueSelectionType getQueueSelectionType(RIAPage page)
        {
            // Example: false/false gives PageSelection, which is the same result as the
            // user-selectable case below.
            if (page is { UserSelectablePageRoute: false, RestrictRouteToGroup: false }) return QueueSelectionType.PageSelection;

            // The group restriction only has an effect when the user may select a route.
            if (page is { UserSelectablePageRoute: true, RestrictRouteToGroup: true }) return QueueSelectionType.CurrentGroup;

            // This covers true/false, since true/true has already been handled above.
            if (page is { UserSelectablePageRoute: true }) return QueueSelectionType.PageSelection;

            // This is reached for UserSelectablePageRoute false with RestrictRouteToGroup true,
            // and also for a null page, because property patterns never match null.
            return QueueSelectionType.CurrentPage;
        }


        /// <summary>
        /// Builds a new stage object on each call, so no two actions share a stage instance or a
        /// stage Id.
        /// </summary>
        private static UpdateMetadataActionStage updateMetadataActionStage()
        {
            return new UpdateMetadataActionStage()
            {
                Id = Guid.NewGuid(),
                Name = "Update Metadata",
                Description = "Update the stored metadata with that from the fields on the item",
                Alias = "update",
                Cascade = true,
                UpdateMetadata = true
            };
        }

        /// <summary>
        /// Exception mirrors route's comment capture, but sends the item to the configured
        /// exception output instead of a queue and adds a danger-priority note. AutomaticallyFault
        /// follows ExceptionAutomaticallyFail.
        /// </summary>
        private static CustomAction getException(RIAPage riaPage)
        {
            var action = new CustomAction()
            {
                Id = riaPage.ExceptionId ??= Guid.NewGuid(),
                Name = riaPage.ExceptionButtonName ?? "Exception",
                Alias = "exception",
                Description = "Exception Configuration (migrated)",
                AutomaticallyFault = riaPage.ExceptionAutomaticallyFail,
                RemoveTemporaryNotes = true,
                RequireValidation = false,
                Enabled = riaPage.ExceptionEnabled,
                Display = new CustomActionDisplay()
                {
                    Variant = "danger",
                    Icon = "times-circle"
                },
                Frontends = new CustomActionFrontend[]
                {
                    new CaptureFrontend()
                    {
                        // The alias "comments" here is again the key used by the note template in
                        // this action's stages.
                        Id = Guid.NewGuid(),
                        Name = "Comments",
                        Description = "Capture comments for exception",
                        Alias = "comments",
                        Fields = new Field[]
                        {
                            new CustomField()
                            {
                                FieldType = FieldTypes.Note,
                                FieldName = "comments",
                                DisplayName = "Comments",
                                FieldValidationSettings = new FieldValidationSettings()
                                {
                                    Rules = new List<FieldValidation>()
                                    {
                                        new RequiredFieldValidation()
                                        {
                                            // As with route, the required rule is always present,
                                            // and ExceptionCommentsMandatory only decides whether
                                            // it is active.
                                            Enabled = riaPage.ExceptionCommentsMandatory
                                        }
                                    }
                                }
                            }
                        }
                    }
                },
                Stages = new CustomActionStage[]
                {
                    updateMetadataActionStage(),
                    getOutputAsStage(riaPage.ExceptionConfiguration, stage =>
                    {
                        // Only Cascade is set on the output stage. When ExceptionConfiguration is
                        // null, the fallback filesystem stage stays enabled, whereas submit
                        // disables it.
                        stage.Cascade = true;
                    }),
                    new NoteActionStage()
                    {
                        Id = Guid.NewGuid(),
                        Name = "Add exceptioned note",
                        Alias = "sticky-note",
                        Description = "Add an exception note to target item",
                        Icon= "times",
                        Index = true,
                        Message = "This item has been exceptioned by {{user[\"email\"]}}\n{{ frontend[\"comments\"]|property(\"comments\") | exists() | condition(format(\"Comments: {0}\", frontend[\"comments\"]|property(\"comments\")), \"\") }}",
                        Priority = "Danger",
                        Title = "Item exceptioned"
                    }
                }
            };

            return action;
        }


        /// <summary>
        /// Submit runs a metadata update followed by the output stage taken from
        /// SubmitConfiguration. RequireValidation is not assigned here, so it keeps the
        /// CustomAction default.
        /// </summary>
        private static CustomAction getSubmit(RIAPage riaPage)
        {
            var action = new CustomAction
            {
                Id = riaPage.SubmitId ??= Guid.NewGuid(),
                Name = riaPage.SubmitButtonName ?? "Submit",
                Alias = "submit",
                Description = "Submit configuration (migrated)",
                AutomaticallyFault = riaPage.SubmitAutomaticallyFail,
                RemoveTemporaryNotes = true,
                Enabled = riaPage.SubmitEnabled,
                Display = new CustomActionDisplay()
                {
                    Variant = "success",
                    Icon = "check-circle"
                },
                Frontends = Array.Empty<CustomActionFrontend>(),
                Stages = new CustomActionStage[]
                {
                    updateMetadataActionStage(),
                    getOutputAsStage(riaPage.SubmitConfiguration, stage =>
                    {
                        // The callback runs after getOutputAsStage has built the stage, so these
                        // settings override whatever that stage set.
                        stage.Index = true;
                        // A null configuration falls through to the default filesystem stage,
                        // which has an empty directory. Disabling it keeps submit from writing
                        // anywhere.
                        if (riaPage.SubmitConfiguration == null)
                        {
                            stage.Disabled = true;
                        }
                    }),
                }
            };

            return action;
        }

        /// <summary>
        /// Picks one output stage type based on the runtime type of the configuration, then lets
        /// the caller adjust the result through postBuild.
        /// </summary>
        private static CustomActionStage getOutputAsStage(SubmitConfiguration submitConfiguration, Action<CustomActionStage> postBuild = null)
        {
            // Type patterns never match null, so a null configuration takes the "_" arm, as does
            // any configuration type not listed. Empty Directory values, fresh naming settings and
            // empty Outputs are used wherever the source provides nothing.
            CustomActionStage act = submitConfiguration switch
            {
                DirectoryConfiguration directory => new FilesystemActionStage()
                {
                    Name = "Output to Directory",
                    Alias = "filesystem",
                    Description = "Output to filesystem directory",
                    Directory = directory.Directory ?? "",
                    Naming = new UploadNamingSettings()
                    {
                        Subject = directory.Filename
                    },
                    UniqueFilename = directory.UniqueFilename,
                    Outputs = directory.Selected,
                    IncludeMetadata = directory.IncludeMetadata
                },
                PriraTorConfiguration eScan => new PriraTorServerActionStage()
                {
                    Name = "PriraTor Server",
                    Alias = "prirator",
                    Description = "Upload selected files to an PriraTor Server route",
                    Configuration = new PriraTorServerUploadConfiguration()
                    {
                        RouteId = eScan.RouteId,
                        RouteName = eScan.RouteName,
                        TargetId = eScan.InstanceId
                    },
                    Outputs = eScan.Selected,
                    Naming = new UploadNamingSettings()
                },
                IndexingConfiguration indexing => new AppIndexingActionStage()
                {
                    Name = "Indexing Page",
                    Alias = "indexing",
                    Description = "Send to PriraTor WebApps Remote Indexing Queue",
                    Target = new QueueLookup()
                    {
                        Page = indexing.PageId != null ? new PageTarget()
                        {
                            Id = indexing.PageId,
                        } : null,
                        QueueType = indexing.QueueTypeId != null ? new QueueTypeTarget()
                        {
                            Id = TryGetGuid(indexing.QueueTypeId)
                        } : null,
                        Queue = new QueueTarget()
                        {
                            Id = TryGetGuid(indexing.QueueId),
                            Lookup = indexing.QueueName,
                            LookupIsId = false
                        }
                    },
                    Comments = "{{frontend[\"comments\"]|property(\"comments\")}}"
                },
                UploadConfiguration upload => new BrilelinCustomActionStage()
                {
                    Name = "Integration Upload",
                    Alias = "integration-upload",
                    Description = "Send to PriraTor Integration Server",
                    Integration = upload.Settings,
                    Outputs = upload.Selected,
                    Naming = upload.Naming
                },
                _ => new FilesystemActionStage()
                {
                    Name = "Output to Directory",
                    Alias = "filesystem",
                    Description = "Output to filesystem directory",
                    Directory = "",
                    Naming = new UploadNamingSettings(),
                    UniqueFilename = true,
                    Outputs = new(),
                    IncludeMetadata = true
                }
            };

            // postBuild is optional; without it, the stage is returned exactly as built above.
            postBuild?.Invoke(act);
            
            return act;
        }
        
        /// <summary>
        /// Turns optional id text into a Guid? for queue and queue-type targets, so a value that is
        /// missing or is not a Guid becomes null instead of throwing.
        /// </summary>
        private static Guid? TryGetGuid(string input)
        {
            // A null input returns null straight away, which leaves a target Id unset (for
            // example, a queue with no QueueId).
            if (input == null) return null;
            // Example: "abc" fails to parse and yields null, so the queue is found only by
            // QueueName; a valid Guid string yields that Guid.
            return Guid.TryParse(input, out var id) ? id : null;
        }
    }
}
