// Stand-in for the classification app's service (namespace PriraTor.WebApps.App.Classification, which no
// part ships): the document classification engine and the models it trains were not shipped, so there is no
// trained model to reset and none to train. Only the members the administration API (016) and 089's training job call
// are here.
namespace PriraTor.WebApps.App.Classification;

public class ClassificationService
{
    /// <summary>
    /// Marks the classification page's model as needing training again (its categories changed). With no
    /// engine, no page has a trained model, so there is nothing to clear.
    /// </summary>
    public Task ResetTrainingStatus(string pageId) => Task.CompletedTask;

    /// <summary>
    /// Builds and trains the page's classification model (089's scheduled training job). The engine that trains
    /// it was not shipped, so training is refused; the job logs the refusal for the page.
    /// </summary>
    public Task BuildAndTrainModel(string pageId) =>
        throw new NotSupportedException("The document classification engine was not shipped; no model can be trained");
}
