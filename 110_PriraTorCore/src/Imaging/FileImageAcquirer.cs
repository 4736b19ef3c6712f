using System;
using Drarivan.ImagXpressSdk;
using PriraTor.Core.Common;
using PriraTor.Documents.Abstractions;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Imaging
{
    /// <summary>
    /// Loads the page image, and the ImagXpress instance, lazily on first use; disposing releases
    /// whichever of the two were created.
    /// </summary>
    public class FileImageAcquirer : IImageAcquirer, IDisposable
    {
        private readonly ILogger _logger;
        private ImagXpress? _imagXpress;
        private ImageX? _image;
        private ImageInfo? _imageInfo;
        private bool _isDisposed;

        public FileImageAcquirer(IFilePageReference page_reference, ILogger logger)
        {
            PageReference = page_reference;
            _logger = logger;
        }

        /// <summary>
        /// Created on first access only, so a page whose details come from an already set image
        /// never needs a licensed instance.
        /// </summary>
        public ImagXpress ImagXpress => _imagXpress ??= new ImagXpressFactory(ExternalLicensingProxy.Instance).Create();

        public IFilePageReference PageReference { get; }

        public LoadOptions? LoadOptions { get; set; }

        public ImageX Image
        {
            get => _image ??= LoadImage();
            // Replacing the image does not dispose the previous one; the caller stays responsible
            // for it.
            set => _image = value ?? throw new ArgumentNullException("Image can not be set to null");
        }

        private ImageX LoadImage()
        {
            // no load options, we can load it from file directly
            if (LoadOptions == null)
            {
                return ImageX.FromFile(ImagXpress, PageReference.Path, PageReference.PageNumber);
            }

            // full load options required, load the image from file with options
            return ImageX.FromFile(ImagXpress, PageReference.Path, PageReference.PageNumber, LoadOptions);
        }

        public ImageInfo ImageInfo
        {
            get
            {
                // the image is loaded, or we are using load options, which could change the colour depth or size, load from the image
                if (_image != null || LoadOptions != null)
                {
                    // Not cached here, because the loaded or replaced image can differ in size or
                    // colour depth from what the file itself reports.
                    return Images.ImageInfoQuery.GetImageInfo(Image, _logger);
                }

                // otherwise, the specification may not be fully loaded, get it from file
                return _imageInfo ??= Images.ImageInfoQuery.GetImageInfo(ImagXpress, PageReference, _logger);
            }
        }

        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Only the objects that were actually created are disposed; a second call does
                // nothing because of the flag.
                _image?.Dispose();
                _imagXpress?.Dispose();
            }

            _isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(disposing: true);
        }

        #endregion
    }
}
