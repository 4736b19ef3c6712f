// Stand-in part of the classification app (see ClassificationService.cs): 089's ClassificationModule registers the
// factory and every IExtractionRunner of this assembly. The extraction runners belonged to the engine that was not
// shipped, so there are none; the factory hands out the runners the container holds.
namespace PriraTor.WebApps.App.Classification.Extraction;

/// <summary>
/// A step that extracts a page's classification data from a document.
/// </summary>
public interface IExtractionRunner
{
}

public class ExtractionRunnerFactory
{
    private readonly IEnumerable<IExtractionRunner> _runners;

    public ExtractionRunnerFactory(IEnumerable<IExtractionRunner> runners)
    {
        _runners = runners;
    }

    public IReadOnlyList<IExtractionRunner> Runners => _runners.ToList();
}
