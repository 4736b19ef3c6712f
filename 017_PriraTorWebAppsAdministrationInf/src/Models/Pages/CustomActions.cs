/*
 * Defines the serializable configuration of a custom action: its identity, permission settings,
 * display options, behaviour flags, and the polymorphic frontends and stages it contains. Every
 * property has a public getter and setter, and defaults come from initializers. An XmlSerializer
 * constructs the object and then fills only the elements present, so missing settings keep these
 * defaults. CustomActionFrontend is abstract and lists its concrete subtypes with XmlInclude, so
 * arrays typed as the base can round-trip.
 */
using System;
using System.Xml.Serialization;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Frontends;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Frontends;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages
{
    public class CustomAction
    {
        /// <summary>
        /// Starts as Guid.Empty, unlike stages which generate a new Guid, so a freshly constructed
        /// action has no distinct identity until one is assigned.
        /// </summary>
        public Guid Id { get; set; } = Guid.Empty;

        public string Name { get; set; }
        public string Alias { get; set; }

        public string Description { get; set; }

        public CustomActionPermissions Permissions { get; set; } = new CustomActionPermissions();

        public CustomActionRedirect Redirect { get; set; }

        public bool RequireValidation { get; set; } = true;

        public CustomActionDisplay Display { get; set; } = new CustomActionDisplay();

        public bool RunPreProcessors { get; set; }

        /// <summary>
        /// Frontends and Stages start as empty arrays rather than null, so a new action can be
        /// enumerated directly.
        /// </summary>
        public CustomActionFrontend[] Frontends { get; set; } = Array.Empty<CustomActionFrontend>();

        public CustomActionStage[] Stages { get; set; } = Array.Empty<CustomActionStage>();

        public CustomActionHooks Hooks { get; set; } = new CustomActionHooks();

        public bool AutomaticallyFault { get; set; }  = false;

        public bool RemoveTemporaryNotes { get; set; } = false;

        public bool Enabled { get; set; } = true;

        public bool Hidden { get; set; } = false;

        public bool BulkAction { get; set; } = false;
    }

    public class CustomActionDisplay
    {
        public string Name { get; set; } = null;

        public string Variant { get; set; } = "primary";

        public string Icon { get; set; } = "play";

        public bool Outline { get; set; } = false;
    }

    [XmlInclude(typeof(ConfirmationFrontend))]
    [XmlInclude(typeof(CaptureFrontend))]
    [XmlInclude(typeof(QueueSelectionFrontend))]
    [XmlInclude(typeof(AttachmentSelectionFrontend))]
    public abstract class CustomActionFrontend
    {
        public Guid Id { get; set; }
        public string Name { get; set; }

        public string Alias { get; set; }

        public string Description { get; set; }
    }
}

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class CustomActionPermissions
    {
        /// <summary>
        /// All three access settings are plain strings with no validation here, so any value is
        /// accepted and the initial values only fill in when nothing else is set.
        /// </summary>
        public string ActionPermissionMode { get; set; } = "simple";

        public string ActionAccess { get; set; } = "users";

        public string BulkActionAccess { get; set; } = "administrators";

        public PermissionModel ActionPermissions { get; set; } = new PermissionModel();

        public PermissionModel BulkActionPermissions { get; set; } = new PermissionModel();
    }
}
