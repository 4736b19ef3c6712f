/*
 * Names one pre-processor stage by its id among the stages of a set of instructions.
 */
namespace PriraTor.WebApps.Indexing.Domain.PreProcessor;

public class StageInstruction
{
    public Guid Id { get; set; }
}
