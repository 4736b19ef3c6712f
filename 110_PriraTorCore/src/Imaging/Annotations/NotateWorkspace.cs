using Drarivan.ImagXpressSdk;
using Drarivan.NotateXpressSdk;

namespace PriraTor.Core.Imaging.Annotations;

/// <summary>
/// Owns a hidden image view with a NotateXpress instance bound to its window handle, so annotations
/// can be edited and saved without showing a form. Dispose releases the view and annotator, and the
/// ImagXpress instance only when OwnsImagXpress is set.
/// </summary>
public class NotateWorkspace : IDisposable
{
    private bool _isDisposed;

    /// <summary>
    /// Returns a new instance , with no initial image loaded, but with licensing and error handling applied.
    /// </summary>
    public NotateWorkspace()
    {
        ImagXpress = new PriraTor.Images.Drarivan.ImagXpressFactory(Common.ExternalLicensingProxy.Instance).Create();
        OwnsImagXpress = true;

        // The view is created before NotateXpress because its handle becomes the annotation client
        // window.
        ImageXView = new ImageXView(ImagXpress) { Visible = false };
        NotateXpress = new NotateXpress
        {
            ClientWindow = ImageXView.Handle
        };
    }

    /// <summary>
    /// Returns a new instance, with no initial image loaded, but with licensing and error handling applied.
    /// </summary>
    public NotateWorkspace(ImagXpress imagxpress , bool owns_imagxpress = false)
    {
        ImagXpress = imagxpress ??
                     throw new ArgumentNullException(nameof(imagxpress));
        OwnsImagXpress = owns_imagxpress;

        // The caller keeps ownership of the ImagXpress instance unless owns_imagxpress is true.
        ImageXView = new ImageXView(ImagXpress) { Visible = false };
        NotateXpress = new NotateXpress
        {
            ClientWindow = ImageXView.Handle
        };
    }

    public ImagXpress ImagXpress { get; }
    public bool OwnsImagXpress { get; }
    public ImageXView ImageXView { get; }
    public NotateXpress NotateXpress { get; }

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                // NotateXpress is disposed first because it is attached to the view's window
                // handle.
                NotateXpress.Dispose();
                ImageXView.Dispose();
                // A shared ImagXpress instance passed in by a caller is left alive for its other
                // users.
                if (OwnsImagXpress)
                {
                    ImagXpress.Dispose();
                }
            }

            _isDisposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
