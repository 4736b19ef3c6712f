namespace PriraTor.Documents
{

    /// <summary>Result object which is returned by the Input Processor, for a single Output Document.</summary>
    public class OutputDocumentResult
    {
        /// <summary>Indicates whether the Output Document was successfully generated and placed.</summary>
        public bool Success { get; init; }

        /// <summary>Indicates whether the Output Document generation failed as a result of a user cancellation event.</summary>
        public bool UserCancelled { get; init; }

        ///<summary>If an error was encountered during Output Processing, contains a message describing it.</summary>
        public string ErrorMessage { get; init; }

        /// <summary>The base folder path for the file saved, before any Value Overrides were applied to it.</summary>
        public string BaseFolderPath { get; init; }

        /// <summary>The name of the file saved.</summary>
        public string OutputFile { get; init; }

        /// <summary>The number of pages saved into the document.</summary>
        public int OutputPageCount { get; init; }

        /// <summary>The file size of the document saved.</summary>
        public long OutputFileSize { get; init; }
    }
}
