/*
 * Names the ways a form can be placed when it first opens.
 */
namespace PriraTor.Desktop.Common
{
  internal enum FormStartPositions
  {
    NotDefined,
    StaggeredParent,
    CenterParent,
    CenterScreen,
    Manual
  }
}
