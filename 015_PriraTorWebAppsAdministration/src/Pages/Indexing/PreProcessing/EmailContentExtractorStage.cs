/*
 * Settings for an email content extraction preprocessing stage with an optional ExtractDataType
 * choice, where null means none was picked. Id is set by the constructor, and Worker always
 * returns WorkerName.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class EmailContentExtractorStage : IPreProcessorStage
{
    public bool Enabled { get; set; }

	public EmailContentExtractorStage(Guid id)
	{
		Id = id;
	}

	public Guid Id { get; private set; }
	public string Worker => WorkerName;

	public const string WorkerName = "PriraTor.WebApps.EmailContentExtractorStage";
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public ExtractDataType? ExtractionType { get; set; }
    public bool SkipOnFailure { get; set; }
}
