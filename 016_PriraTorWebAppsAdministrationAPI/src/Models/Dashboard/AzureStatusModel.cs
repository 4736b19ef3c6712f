/*
 * Names the blob and storage account shown in the dashboard's Azure status.
 */
namespace PriraTor.WebApps.Administration.API.Models.Dashboard;

public class AzureStatusModel
{
    public string BlobName { get; set; }
    public string AccountName { get; set; }
}
