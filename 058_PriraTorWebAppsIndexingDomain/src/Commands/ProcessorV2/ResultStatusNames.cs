namespace PriraTor.WebApps.Indexing.Domain.Commands.ProcessorV2;

/// <summary>
/// Other versions' names for result states that no switch needs as constants; kept off the enum, whose
/// names are written out (logs).
/// </summary>
public static class ResultStatusNames
{
    extension(ResultStatus)
    {
        /// <summary>
        /// The SMTP stage's (056) name for a stage that ends the processor with its item sent for indexing
        /// (the stage-result handler's QuitInstance).
        /// </summary>
        public static ResultStatus Halt => ResultStatus.Index;
    }
}
