/*
 * Settings for a page-move preprocessing stage: a list of MovePageConfiguration entries, each
 * pairing a source MovePage with a destination MovePage. Id comes from the constructor, and Worker
 * always returns WorkerName.
 */
using PriraTor.WebApps.Administration.Pages.Indexing.MovePages;

namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class MovePageStage : IPreProcessorStage
{
    public List<MovePageConfiguration> Configurations { get; set; }= new();

    public MovePageStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

	public const string WorkerName = "PriraTor.WebApps.MovePage";
    public string Worker => WorkerName;
    public bool Enabled { get; set; }
    public string? ShortName { get; set; }
    public string? Name { get; set; }
    public bool SkipOnFailure { get; set; }
}
