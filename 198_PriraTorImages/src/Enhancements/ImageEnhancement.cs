/*
 * Pairs an enhancement with the condition that decides whether it runs; both must be set at
 * creation.
 */
namespace PriraTor.Images.Enhancements;

public class ImageEnhancement
{
  public required IEnhancementCondition Condition { get; init; }
  public required IEnhancementBase Enhancement { get; init; }
}
