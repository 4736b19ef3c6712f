/*
 * Upload settings giving the upload type, a target id, a route by id and name, and an optional
 * document queue id. TargetId and RouteId are Guid.Empty when unset.
 */
using System;
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;

public class PriraTorServerUploadConfiguration
{
    public PriraTorServerUploadType Type { get; set; }
 
    public Guid TargetId { get; set; }

    public Guid RouteId { get; set; }
    public string RouteName { get; set; }
    public Guid? DocumentQueueId { get; set; }

}
