/*
 * Holds the settings for moving large files and high page count batches, with both switches off by
 * default. DeepClone is a MemberwiseClone, so the copy gets its own bool, int, enum and string
 * values but shares the MoveLargeFilesTo PathSetting instance.
 */
namespace PriraTor.Configuration.Models
{
    public class LargeDocumentHandlingConfiguration
    {       

        public LargeDocumentHandlingConfiguration DeepClone()
        {
            LargeDocumentHandlingConfiguration clone = (LargeDocumentHandlingConfiguration)MemberwiseClone();

            return clone;
        }

        public bool MoveLargeFiles { get; set; } = false;
        public bool MoveBatchesWithHighPageCount { get; set; } = false;
       
        public MoveLargeFilesTarget MoveLargeFilesTarget { get; set; } = MoveLargeFilesTarget.Folder;

        public PathSetting MoveLargeFilesTo { get; set; } = PathSetting.Empty;

        public string MoveLargeFilesUsingRule { get; set; } = string.Empty;

        public int MoveFilesLargerThanSizeInKB { get; set; } = 1000;

        public int MoveBatchesWithPageCountLargerThan { get; set; } = 100;

    }
}
