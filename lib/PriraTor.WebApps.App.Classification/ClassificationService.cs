// Stand-in for the classification app's service (namespace PriraTor.WebApps.App.Classification, which no
// part ships): the document classification engine and the models it trains were not shipped, so there is no
// trained model to reset. Only the member the administration API (016) calls is here.
namespace PriraTor.WebApps.App.Classification;

public class ClassificationService
{
    /// <summary>
    /// Marks the classification page's model as needing training again (its categories changed). With no
    /// engine, no page has a trained model, so there is nothing to clear.
    /// </summary>
    public Task ResetTrainingStatus(string pageId) => Task.CompletedTask;
}
