/*
 * Gives a file-conversion run its FileConversionStage and lets it create named attachments and
 * artefacts by file extension.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Indexing.Processing.PreProcessing.Executors.FileConversion;

public interface IConversionContext
{
    IAttachment CreateAttachment(string name);

    IArtefact CreateArtefact(string extension);

    FileConversionStage Stage { get; }
}
