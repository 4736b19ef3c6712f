/*
 * Rewrites each page's operators and offers every image XObject drawing operator to ReplaceImage
 * subscribers. The handler gets the old image, decoded only when DecodeOldImage is true, along
 * with its ID. A changed result with a new image stores the image's stream in the resource XObject
 * dictionary and draws it under NewImageID. A changed result without a new image drops both the
 * operator and the old entry. All other operators pass through unchanged.
 */
using System;
using System.Collections.Generic;

using Mivoza.Pdf.Content;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics.Operators;
using Mivoza.Pdf.Imaging;

namespace Mivoza.Pdf.Transforms
{
    /// <summary>
    /// Represents PDF transformer, which replaces or reencodes images, used on pages in PDF document.
    /// </summary>
    public class PdfReplaceImageTransform : PdfPageTransform
    {
        #region Private members

        /// <summary>
        /// Backing delegate for ReplaceImage, updated only through compare-and-swap in the
        /// accessors.
        /// </summary>
        private EventHandler<PdfReplaceImageEventArgs> _replaceImage;
        private bool _decodeOldImage;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfReplaceImageTransform"/> class.
        /// </summary>
        public PdfReplaceImageTransform() : base()
        {
            _decodeOldImage = false;
        }

        #endregion

        #region Public members

        /// <summary>
        /// Occurs when current image must be replaced.
        /// </summary>
        public event EventHandler<PdfReplaceImageEventArgs> ReplaceImage
        {
            add
            {
                EventHandler<PdfReplaceImageEventArgs> originalDelegate;
                EventHandler<PdfReplaceImageEventArgs> captureDelegate = _replaceImage;
                // Lock-free update: combine with the snapshot, then swap only if the field still
                // holds that snapshot. If another thread changed the field meanwhile, retry with
                // the value just read.
                do
                {
                    originalDelegate = captureDelegate;
                    captureDelegate = System.Threading.Interlocked.CompareExchange(ref _replaceImage,
                        (EventHandler<PdfReplaceImageEventArgs>)Delegate.Combine(originalDelegate, value), originalDelegate);
                } while (captureDelegate != originalDelegate);
            }
            // Same retry loop as add, using Delegate.Remove.
            remove
            {
                EventHandler<PdfReplaceImageEventArgs> originalDelegate;
                EventHandler<PdfReplaceImageEventArgs> captureDelegate = _replaceImage;
                do
                {
                    originalDelegate = captureDelegate;
                    captureDelegate = System.Threading.Interlocked.CompareExchange(ref _replaceImage,
                        (EventHandler<PdfReplaceImageEventArgs>)Delegate.Remove(originalDelegate, value), originalDelegate);
                } while (captureDelegate != originalDelegate);
            }
        }

        /// <summary>
        /// Gets or sets whether current image must be decoded, parsed and passed to ReplaceImage event.
        /// By default decodeOldImage is false.
        /// </summary>
        public bool DecodeOldImage
        {
            get { return _decodeOldImage; }
            set { _decodeOldImage = value; }
        }

        #endregion

        #region Private\Protected methods

        /// <summary>
        /// Perform PDF page transform for operator.
        /// </summary>
        /// <param name="input">Input operator of a page.</param>
        /// <param name="output">Returns list of resulting operators.</param>
        protected override void TransformOperator(PdfContentStreamOperator input, List<PdfContentStreamOperator> output)
        {
            PdfDisplayImageXObjectOperator displayOp = input as PdfDisplayImageXObjectOperator;
            if (displayOp != null)
            {
                PdfCosDictionary resourceDictionary = Context.ContentStreamContainer[PdfNames.Resources] as PdfCosDictionary;
                if (resourceDictionary != null)
                {
                    PdfCosDictionary xObjectDictionary = resourceDictionary[PdfNames.XObject] as PdfCosDictionary;
                    if (xObjectDictionary != null)
                    {
                        // A missing image entry drops the operator unless a handler supplies a new
                        // image below.
                        PdfCosStream imageObject = xObjectDictionary[displayOp.ImageID] as PdfCosStream;
                        if (imageObject == null)
                        {
                            input = null;
                        }
                        // Decoding happens only when an image stream exists and DecodeOldImage is
                        // true; otherwise handlers receive null.
                        PdfVisualImage image = imageObject != null ? _decodeOldImage ? PdfImageDecoder.AllocatePath(imageObject) : null : null;
                        if (_replaceImage != null)
                        {
                            PdfReplaceImageEventArgs args = new PdfReplaceImageEventArgs(image, displayOp.ImageID);
                            _replaceImage.Invoke(this, args);
                            // Changed means a setter ran, even if it stored the value that was
                            // already there.
                            if (args.IsChanged)
                            {
                                if (args.NewImage != null)
                                {
                                    // Written under NewImageID, which defaults to the old ID.
                                    // Without a new ID the old stream is overwritten; with a new
                                    // ID the old entry stays.
                                    xObjectDictionary[args.NewImageID] = args.NewImage.ImageStream;
                                    input = new PdfDisplayImageXObjectOperator(args.NewImageID);
                                }
                                else
                                {
                                    // When a change is flagged but NewImage is null, the drawing
                                    // operator is removed and the old ID's entry is set to null.
                                    // For example, setting only NewImageID removes the image.
                                    input = null;
                                    xObjectDictionary[displayOp.ImageID] = null;
                                }
                            }
                        }
                    }
                }
            }
            // Operators whose resource or XObject dictionary cannot be found reach here unchanged.
            if (input != null)
            {
                output.Add(input);
            }
        }
        #endregion
    }
}
