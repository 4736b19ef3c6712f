/*
 * Settings for a duplicate-item preprocessing stage whose optional Target is a QueueLookup from
 * the Jobs pages. Id is set by the constructor, and Worker always returns WorkerName.
 */
using PriraTor.WebApps.Administration.Pages.Jobs;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class DuplicateItemStage : IPreProcessorStage
{
    public bool Enabled { get; set; }

	public DuplicateItemStage(Guid id)
	{
		Id = id;
	}

	public Guid Id { get; private set; }
	public string Worker => WorkerName;

	public const string WorkerName = "PriraTor.WebApps.DuplicateItemStage";
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public QueueLookup? Target { get; set; }
    public bool SkipOnFailure { get; set; }
}
