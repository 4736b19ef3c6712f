namespace PriraTor.Toolkits.Aspose.Rendering;
public sealed class LayoutReference
{
   /// <summary>
   /// Name finds layouts in DWG and DXF; Index finds pages in DWF.
   /// </summary>
   public required string Name { get; init; }

   public required int Index { get; init; }
}
