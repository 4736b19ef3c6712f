/*
 * Decides from an image's info whether an enhancement should run.
 */
namespace PriraTor.Images.Enhancements;

public interface IEnhancementCondition
{
  string Name { get; }
  bool EnhancementRequired(ImageInfo image_info);
}
