/*
 * Carries one image-replacement request from PdfReplaceImageTransform to its handlers and back.
 * The old image and ID are read-only, while setting NewImage or NewImageID marks the request as
 * changed so the transform acts on it.
 */
using System;

using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.Transforms
{
    /// <summary>
    /// Provides data for <see cref="PdfReplaceImageTransform"/> replace image event.
    /// </summary>
    public class PdfReplaceImageEventArgs : EventArgs
    {
        #region Fields
        private PdfVisualImage _oldImage;
        private PdfCosName _oldImageID;
        private bool _isChanged;
        private PdfImage _newImage;
        private PdfCosName _newImageID;

        #endregion

        #region Constructors

        /// <summary>
        /// NewImageID starts as the old ID, so a handler can set only NewImage and keep the name;
        /// nothing counts as changed until a setter runs.
        /// </summary>
        internal PdfReplaceImageEventArgs(PdfVisualImage oldImage, PdfCosName oldImageID)
        {
            _oldImage = oldImage;
            _oldImageID = oldImageID;
            _newImageID = oldImageID;
            _isChanged = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets old image.
        /// </summary>
        public PdfVisualImage OldImage
        {
            get { return _oldImage; }
        }

        /// <summary>
        /// Gets old image ID.
        /// </summary>
        public PdfCosName OldImageID
        {
            get { return _oldImageID; }
        }

        internal bool IsChanged
        {
            get { return _isChanged; }
            set { _isChanged = value; }
        }

        /// <summary>
        /// Gets or sets new image.
        /// </summary>
        public PdfImage NewImage
        {
            get { return _newImage; }
            set
            {
                // Any assignment, null included, flags a change; the transform treats a changed
                // request that has no new image as a removal.
                _newImage = value;
                _isChanged = true;
            }
        }

        /// <summary>
        /// Gets or sets new image ID.
        /// </summary>
        public PdfCosName NewImageID
        {
            get { return _newImageID; }
            set
            {
                // Rejected before the change is flagged, so NewImageID is never null when the
                // transform uses it as a dictionary key.
                if (value == null)
                {
                    throw new ArgumentNullException("NewImageID");
                }

                _newImageID = value;
                _isChanged = true;
            }
        }

        #endregion
    }
}
