// Written for the build: the classification stage's executor was not shipped (nor the classification engine
// it would call, see lib/PriraTor.WebApps.App.Classification). The duplicate-item stage, written from it, logs
// under its name, so only the name is here; no executor is registered for the classification stage.
namespace PriraTor.WebApps.Indexing.Processing.ProcessingV2.Executors;

public class ClassificationProcessorStageV2Executor;
