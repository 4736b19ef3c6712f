/*
 * Splits a combined justification flags value into its horizontal and vertical parts by masking.
 */
using PriraTor.Configuration.Models;

namespace PriraTor.Core.Settings.Models.Extensions;

public static class JustificationPositionsExtensions
{
  /// <summary>
  /// Center is in both masks, so Center|Top gives Center here and Center|Top from the vertical
  /// mask.
  /// </summary>
  public static JustificationPositions GetHorizontalJustification( this JustificationPositions justification_positions )
    => justification_positions & ( JustificationPositions.Left | JustificationPositions.Center | JustificationPositions.Right );

  public static JustificationPositions GetVerticalJustification( this JustificationPositions justification_positions )
    => justification_positions & ( JustificationPositions.Top | JustificationPositions.Center | JustificationPositions.Bottom );
}
