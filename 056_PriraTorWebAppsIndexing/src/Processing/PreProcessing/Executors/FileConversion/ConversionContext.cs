// Written for the build: not shipped; written from the file conversion stage and its runners, which use it.
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion;

/// <summary>
/// The stage's settings and where a runner puts what it makes: the stage hands in how an attachment
/// is created from its name and an artefact from its extension.
/// </summary>
public class ConversionContext : IConversionContext
{
    private readonly Func<string, IAttachment> _createAttachment;
    private readonly Func<string, IArtefact> _createArtefact;

    public ConversionContext(FileConversionStage stage, Func<string, IAttachment> createAttachment, Func<string, IArtefact> createArtefact)
    {
        Stage = stage;
        _createAttachment = createAttachment;
        _createArtefact = createArtefact;
    }

    public FileConversionStage Stage { get; }

    public IAttachment CreateAttachment(string name) => _createAttachment(name);

    public IArtefact CreateArtefact(string extension) => _createArtefact(extension);
}
