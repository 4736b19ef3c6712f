/*
 * Settings for a preprocessing stage that carries note fields: a title, an icon, a message, a
 * priority and a sticky flag. Id is fixed by the constructor, and Worker always returns the
 * WorkerName constant.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.Processing;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class AddNoteStage : IPreProcessorStage
{
    public AddNoteStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

	public const string WorkerName = "PriraTor.WebApps.AddNoteStage";
    public string Worker => WorkerName;
    public bool Enabled { get; set; }
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public string? Title { get; set; }
    public string? Icon { get; set; }
    public string? Message { get; set; }
    public bool Sticky { get; set; }
    public string? Priority { get; set; }
    public bool SkipOnFailure { get; set; }
}
