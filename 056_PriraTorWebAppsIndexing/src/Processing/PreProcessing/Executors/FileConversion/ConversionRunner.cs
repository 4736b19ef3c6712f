// Written for the build: not shipped; written from the file conversion stage and its runners, which use it.
namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion;

/// <summary>
/// A runner rule of the file conversion stage: the extensions it takes and the runner type that the
/// stage resolves from the container for them.
/// </summary>
public abstract class ConversionRunner
{
    protected ConversionRunner(Extension extension)
    {
        Extension = extension;
    }

    public Extension Extension { get; }

    public abstract Type Type { get; }
}

public class ConversionRunner<TRunner> : ConversionRunner
    where TRunner : IFileConversionRunner
{
    public ConversionRunner(Extension extension) : base(extension)
    {
    }

    public override Type Type => typeof(TRunner);
}
