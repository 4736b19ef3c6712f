/*
 * Frontend subtype for queue selection: Required starts true, while RestrictedPageIds, DefaultPage
 * and the nullable SpecificGroupId stay null until set.
 */
using System;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.Frontends;

public class QueueSelectionFrontend : CustomActionFrontend
{
    public bool Required { get; set; } = true;
    public QueueSelectionType SelectionType { get; set; }
    public string[] RestrictedPageIds { get; set; }
    public string DefaultPage { get; set; }
    public bool FriendlyPersonalQueueNames { get; set; }
    public Guid? SpecificGroupId { get; set; }
}
