/*
 * Holds the settings of one pre-processing stage as an on/off switch for each kind of file plus
 * Recursive, with Worker fixed to WorkerName.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing.PreProcessing;

public class FileConversionStage : IPreProcessorStage
{
    public const string WorkerName = "PriraTor.WebApps.FileConversion";

    /// <summary>
    /// Each Convert switch, ConvertImages included, starts true on a new instance, while Recursive
    /// starts false.
    /// </summary>
    public bool ConvertEmail { get; set; } = true;
    public bool ConvertWord { get; set; } = true;
    public bool ConvertExcel { get; set; } = true;
    public bool ConvertCsv { get; set; } = true;
    public bool ConvertPowerPoint { get; set; } = true;
    public bool ConvertTiff { get; set; } = true;

    public bool Recursive { get; set; } = false;

    public FileConversionStage(Guid id)
    {
        Id = id;
    }

    public Guid Id { get; private set; }

    public string Worker => WorkerName;

    /// <summary>
    /// Has no initializer, so a new stage starts disabled until Enabled is set.
    /// </summary>
    public bool Enabled { get; set; }

    public string ShortName { get; set; }

    public string? Name { get; set; }

    public bool SkipOnFailure { get; set; }

    public bool ConvertImages { get; set; } = true;
}
