/*
 * Base for overlays that hook into an image view. Attach and Detach wrap the subclass hooks and
 * track whether the overlay is live, and the collection is a plain list of handlers.
 */
namespace PriraTor.Desktop.UI.Wpf.Controls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Input;

    using Drarivan.ImagXpressSdk;

    internal abstract class ImageOverlayHandler : DependencyObject
    {
        public string Name { get; protected set; } = string.Empty;

        public bool IsAttached { get; private set; } = false;

        protected abstract void OnAttach(ImageXView imagexview, byte[] annotation_data);

        protected abstract void OnDetach();

        public virtual void OnKeyDown(KeyEventArgs e) { }

        public void Attach(ImageXView imagexview, byte[] annotation_data)
        {
            OnAttach(imagexview, annotation_data);
            // The flag is set only after OnAttach returns, so if OnAttach throws it stays false.
            IsAttached = true;
        }

        public void Detach()
        {
            OnDetach();
            IsAttached = false;
        }
    }

    internal class ImageOverlayHandlerCollection : List<ImageOverlayHandler> { }
}
