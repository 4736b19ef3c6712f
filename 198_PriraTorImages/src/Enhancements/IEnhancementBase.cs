/*
 * The name and undo requirement that every enhancement exposes.
 */
namespace PriraTor.Images.Enhancements;

public interface IEnhancementBase
{
  string Name { get; }
  bool RequiresUndo { get; }
}
