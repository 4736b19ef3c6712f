/*
 * Item processing states pinned to explicit values from 0 to 3, with Running as 0.
 */
namespace PriraTor.WebApps.Administration.API.Models.Indexing.Processor;
public enum AdministrationItemProcessingStatus
{
    Running = 0,

    Failed = 1,

    Successful = 2,
    
    Cancelled = 3
}
