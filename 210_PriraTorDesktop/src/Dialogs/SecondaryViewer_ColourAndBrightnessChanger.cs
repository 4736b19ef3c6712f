/*
 * Applies colour and brightness settings from a listener callback to the image shown in a
 * secondary viewer form, keeping an unadjusted copy so each new setting replaces the previous one
 * rather than adding to it. ColourOrBrightnessChanged first restores that copy through
 * UndoChanges, then edits the viewed image in place, and records the settings it applied. The copy
 * is taken on the first adjustment and released in Dispose.
 */
using System;
using Drarivan.ImagXpressSdk;
using PriraTor.Desktop.Common;


namespace PriraTor.Desktop.Dialogs
{
    internal class SecondaryViewer_ColourAndBrightnessChanger
        : IColourAndBrightnessListener, IDisposable
    {
        #region Fields

        private readonly SecondaryViewer_Form _parentForm;

        /// <summary>
        /// Copy of the viewer image taken before the first adjustment; stays null until colour or
        /// brightness is first set, and is only ever copied into the viewer, never shown itself.
        /// </summary>
        private ImageX _undoImage;

        /// <summary>
        /// Settings last applied; each incoming value is compared with this, so repeated
        /// notifications with equal values do nothing.
        /// </summary>
        private ColourAndBrightness _currentColourAndBrightness;

        private bool _isDisposed;

        #endregion Fields


        #region Constructors	

        public SecondaryViewer_ColourAndBrightnessChanger(SecondaryViewer_Form parent_form,
                                                                    ColourAndBrightness colour_and_brightness)
        {
            _parentForm = parent_form;

            _currentColourAndBrightness = colour_and_brightness;
        }

        #endregion Constructors

        #region IColourAndBrightnessListener Members

        public void ColourOrBrightnessChanged(ColourAndBrightness colour_and_brightness)
        {
            if (!_currentColourAndBrightness.HasTheSameValueAs(colour_and_brightness))
            {
                // Undo the previously applied colour and brightness change
                UndoChanges();

                if (colour_and_brightness.ColourIsSet
                    || colour_and_brightness.BrightnessIsSet)
                {
                    // The ?? keeps the first snapshot: after UndoChanges the viewed image is a
                    // fresh copy of it, so an adjusted image never replaces it. Example:
                    // brightness 10 then 20 yields the original plus 20, not plus 30.
                    _undoImage = _undoImage ?? _parentForm.Viewer_ImageXView.Image.Copy();

                    using (var image_processor = new Processor(_parentForm.ImagXpress_Control,
                                                                _parentForm.Viewer_ImageXView.Image))
                    {
                        // Colour is adjusted before brightness, both on the viewed image itself;
                        // Convert.ToInt16 throws if the brightness is outside the Int16 range.
                        if (colour_and_brightness.ColourIsSet)
                            image_processor.AdjustRGB(AdjustType.Proportional,
                                                        colour_and_brightness.Red,
                                                        colour_and_brightness.Green,
                                                        colour_and_brightness.Blue);

                        if (colour_and_brightness.BrightnessIsSet)
                            image_processor.Brightness(Convert.ToInt16(colour_and_brightness.Brightness));
                    }
                }

                // Recorded even when neither colour nor brightness is set, so clearing both leaves
                // the restored original on screen and later equal values are ignored.
                _currentColourAndBrightness = colour_and_brightness;
            }
        }

        #endregion IColourAndBrightnessListener Members

        #region Non-public Methods

        public void UndoChanges()
        {
            if (_undoImage != null
                && _parentForm.Viewer_ImageXView.Image != _undoImage)
            {
                // The shown image is disposed and swapped for a new copy, so _undoImage stays
                // owned here and can serve every later undo.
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

        #endregion Non-public Methods


        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Only the snapshot is released here; the image in the viewer is left to the
                    // form.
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
            Dispose(true);
        }

        #endregion
    }
}
