/*
 * Data passed when a document completes: output path, page count, KfiIndexFiles and
 * KfiZoneErrorsCount.
 */
namespace PriraTor.Desktop.Jobs.Managers
{
    class DocumentCompletedEventOptions
    {
        public string OutputFilePath { get; set; }
        public int OutputPageCount { get; set; }
        public string[] KfiIndexFiles { get; set; }
        public int KfiZoneErrorsCount { get; set; }
    }
}
