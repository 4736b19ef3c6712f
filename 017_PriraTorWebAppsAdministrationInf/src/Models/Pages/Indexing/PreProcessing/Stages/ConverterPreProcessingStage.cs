/*
 * Processor settings for format conversion. Every per-format Convert flag starts true, so a new
 * stage has all listed formats enabled until flags are cleared, while Recursive starts false.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing.PreProcessing.Stages
{
    public class ConverterPreProcessingStage : StageProcessor
    {
        public bool Recursive { get; set; }
        public bool ConvertEmail { get; set; } = true;
        public bool ConvertWord { get; set; } = true;
        public bool ConvertExcel { get; set; } = true;
        public bool ConvertCsv { get; set; } = true;
        public bool ConvertPowerPoint { get; set; } = true;
        public bool ConvertTiff { get; set; } = true;
        public bool ConvertImages { get; set; } = true;
    }
}
