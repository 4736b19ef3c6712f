using System;
using Drarivan.ImagXpressSdk;
using PriraTor.Desktop.Common;

namespace PriraTor.Desktop.UI.WinForms
{
    // Applies colour and brightness changes to the secondary viewer's current image, and holds an image copy that can be used
    // to undo the changes
    internal class SecondaryViewer_ColourAndBrightnessChanger : IColourAndBrightnessListener, IDisposable
    {
        private readonly SecondaryViewer_Form _parentForm;
        private ImageX _undoImage;
        private ColourAndBrightness _currentColourAndBrightness;
        private bool _isDisposed;

        public SecondaryViewer_ColourAndBrightnessChanger(SecondaryViewer_Form parent_form, ColourAndBrightness colour_and_brightness)
        {
            _parentForm = parent_form;
            _currentColourAndBrightness = colour_and_brightness;
        }

        public void ColourOrBrightnessChanged(ColourAndBrightness colour_and_brightness)
        {
            // Repeating the same settings does nothing, so the image is not reprocessed and the
            // undo copy stays as it is.
            if (!_currentColourAndBrightness.HasTheSameValueAs(colour_and_brightness))
            {
                // If the new colour and brightness settings are different from any we've applied before,
                // first undo any changes, since the processing we're about to do uses the current image data.
                UndoChanges();
                
                // When both colour and brightness are cleared, the undo above has already restored
                // the original image and nothing more is applied.
                if (colour_and_brightness.ColourIsSet || colour_and_brightness.BrightnessIsSet)
                {
                    // If we're making any change, however small, save a copy of the current image so we can
                    // undo if we need to.
                    _undoImage = _undoImage ?? _parentForm.Viewer_ImageXView.Image.Copy();

                    using (var file_processor = new Processor(_parentForm.ImagXpress_Control, _parentForm.Viewer_ImageXView.Image))
                    {
                        if (colour_and_brightness.ColourIsSet)
                        {
                            file_processor.AdjustRGB(AdjustType.Color, colour_and_brightness.Red, colour_and_brightness.Green, colour_and_brightness.Blue);
                        }

                        if (colour_and_brightness.BrightnessIsSet)
                        {
                            // Throws OverflowException if the brightness value is outside the
                            // Int16 range.
                            file_processor.Brightness(Convert.ToInt16(colour_and_brightness.Brightness));
                        }
                    }
                }

                _currentColourAndBrightness = colour_and_brightness;
            }
        }
        
        // Undo any colour and brightness changes we've made by restoring a copy of the undo image
        public void UndoChanges()
        {
            // The view is given a fresh copy, never the undo image itself, so later processing
            // cannot change the saved original.
            if (_undoImage != null && _parentForm.Viewer_ImageXView.Image != _undoImage)
            {
                CloseViewedImage(_parentForm.Viewer_ImageXView);
                _parentForm.Viewer_ImageXView.Image = _undoImage.Copy();
            }
        }

        private static void CloseViewedImage(ImageXView image_control)
        {
            if (image_control?.Image != null)
            {
                image_control.Image.Dispose();
                image_control.Image = null;
            }
        }
        
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // If the view is showing the undo image itself it is not disposed here, so the
                    // view is not left with a disposed image.
                    if (_parentForm.Viewer_ImageXView.Image != _undoImage)
                    {
                        _undoImage?.Dispose();
                    }
                    
                    _undoImage = null;
                }
                
                _isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }
    }
}
