/*
 * Holds the colour-range replacements for advanced binarisation; it counts as empty when the list
 * has none.
 */
namespace PriraTor.Images.Enhancements;

public class AdvancedBinariseOptions
{
  public bool IsEmpty()
  {
    return ReplaceColourRanges.Count == 0;
  }

  public List<ReplaceColourRangeOptions> ReplaceColourRanges { get; } = new List<ReplaceColourRangeOptions>();
}
