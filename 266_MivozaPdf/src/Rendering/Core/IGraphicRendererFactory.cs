namespace Mivoza.Pdf.Rendering.Core
{
    /// <summary>
    /// Not to be publicly used.
    /// </summary>
    public interface IGraphicRendererFactory
    {
        /// <summary>
        /// Not to be publicly used.
        /// </summary>
        IGraphicRenderer CreateRenderer();
    }
}
