/*
 * Converts an input stream within an IConversionContext, returning an IConversionResult
 * asynchronously.
 */
namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion
{
    public interface IFileConversionRunner
    {
        Task<IConversionResult> Convert(Stream input, IConversionContext context, CancellationToken cancellationToken);
    }
}
