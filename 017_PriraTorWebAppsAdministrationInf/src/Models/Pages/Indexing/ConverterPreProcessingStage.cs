/*
 * Pre-processing flags, one per source format and all on by default, plus Recursive, which is off;
 * XML lacking these elements keeps the defaults.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class ConverterPreProcessingStage : StageProcessor
    {
        public bool ConvertEmail { get; set; } = true;

        public bool ConvertWord { get; set; } = true;

        public bool ConvertExcel { get; set; } = true;

        public bool ConvertCsv { get; set; } = true;

        public bool ConvertPowerPoint { get; set; } = true;

        public bool ConvertTiff { get; set; } = true;

        public bool Recursive { get; set; } = false;
    }
}
