/*
 * Carries one optional batch-level value, a prompted index base name, which may be null.
 */
namespace PriraTor.Kfis.Documents.Models;

public class BatchPropertiesForKfi
{
	public string? PromptedIndexBaseName { get; set; }
}
