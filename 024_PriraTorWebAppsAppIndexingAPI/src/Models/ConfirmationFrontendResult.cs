/*
 * Frontend result whose nullable Accepted flag stays null until a value is given.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class ConfirmationFrontendResult : FrontendResult
{
    public bool? Accepted { get; set; }
}
