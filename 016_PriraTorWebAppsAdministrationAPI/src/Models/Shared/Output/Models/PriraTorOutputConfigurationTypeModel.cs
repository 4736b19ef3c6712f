/*
 * Where output is sent: a route or a document queue.
 */
namespace PriraTor.WebApps.Administration.API.Models.Shared.Output.Models;

public enum PriraTorOutputConfigurationTypeModel
{
    Route,
    DocumentQueue
}
