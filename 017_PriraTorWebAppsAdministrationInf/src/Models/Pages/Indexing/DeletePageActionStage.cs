/*
 * Action stage holding delete-page configurations; the list starts empty, so a new stage has no
 * configurations rather than a null list.
 */
using System.Collections.Generic;
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.CustomActions;
using PriraTor.WebApps.Administration.Pages.Indexing.DeletePages;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;

public class DeletePageActionStage : CustomActionStage
{
    public List<DeletePageConfiguration> Configurations { get; set; } = new List<DeletePageConfiguration>();
}
