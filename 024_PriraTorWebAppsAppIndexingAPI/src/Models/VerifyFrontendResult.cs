/*
 * Verify step result with no fields beyond FrontendResult.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class VerifyFrontendResult : FrontendResult
    {
    }
}
