namespace PriraTor.Toolkits.Aspose.Rendering;

public interface ICadRenderer : IDisposable
{
   IReadOnlyList<LayoutReference> GetLayouts();

   /// <summary>
   /// Each call writes one layout as PDF to the caller's stream.
   /// </summary>
   void RenderLayoutToPdf(Stream stream, LayoutReference layout, CancellationToken cancellation_token);
}
