/*
 * A condition that treats every image as needing enhancement, shared through one static instance;
 * the image info passed in is never read.
 */
namespace PriraTor.Images.Enhancements;

public sealed class AlwaysEnhanceCondition : IEnhancementCondition
{
  public static AlwaysEnhanceCondition Instance { get; } = new AlwaysEnhanceCondition();

  public string Name => "Always Enhance";

  public bool EnhancementRequired(ImageInfo image_info)
  {
    return true;
  }
}
