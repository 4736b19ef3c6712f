using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Images;
using PriraTor.Images;
using PriraTor.Images.Drarivan;
using PriraTor.Images.Enhancements;
using PriraTor.Images.Enhancements.Drarivan;
using PriraTor.Primitives.Extensions;
using System;
using Microsoft.Extensions.Logging;
using Acc = Drarivan.ImagXpressSdk;
using Acc2 = Drarivan.ScanFixXpressSdk;

namespace PriraTor.Core.Imaging
{
    public class ImageProcessor_Class : IDisposable
    {
        private readonly ILogger _logger;

        private Acc.ImagXpress _imagXpress;
        private Acc.Processor _processor;
        private Acc2.ScanFix _scanFix;
        private Acc.ImageX _image;


        private bool _isDisposed;

        #region Initialise Class

        private Acc2.ScanFix ScanFixControl
        {
            // ScanFix is created on first use only, so processing that stays on the processor
            // never creates it.
            get { return _scanFix ?? (_scanFix = ScanFixFactory.Create()); }    // Only Initialise when required
        }
        internal Acc.ImagXpress ImagXpressControl
        {
            get
            {
                // The ImagXpress instance is created and unlocked on first use; when one was
                // passed to the constructor it is used as given and not unlocked here.
                if (_imagXpress is null)
                {
                    _imagXpress = new Acc.ImagXpress();
                    ((IImagXpressLicensing)Common.ExternalLicensingProxy.Instance).Unlock(_imagXpress);
                }
                return _imagXpress;
            }
        }
        private Acc.Processor ImageProcessor
        {
            get
            {
                if (_processor is null)
                {
                    // The processor is bound to the same ImagXpress instance as the images, which
                    // is needed for images to move between them.
                    _processor = new Acc.Processor(ImagXpressControl);
                }
                return _processor;
            }
        }

        /// <summary>
        /// Ownership flag: true only when this class creates ImagXpress itself, so a shared
        /// instance passed in is never disposed here.
        /// </summary>
        private readonly bool _ownImagXpress = true;
        #endregion

        #region Constructors and Methods

        /// <summary>
        /// Constructor for Image Processing Class - Imagxpress library created inside class
        /// </summary>
        /// <param name="logger">Logger Object</param>
        public ImageProcessor_Class(ILogger logger)
        {
            _logger = logger;
            _logger.LogDebug("Initialising ImageProcessor_Class");
        }

        /// <summary>
        /// Constructor for Image Processing Class - Imagxpress library passed from external class
        /// </summary>
        /// <param name="imagxpress">Existing Imagxpress object</param>
        /// <param name="logger">Logger Object</param>
        public ImageProcessor_Class(Acc.ImagXpress imagxpress, ILogger logger)
        {
            _logger = logger;
            _logger.LogDebug("Initialising ImageProcessor_Class with existing imagxpress");
            _imagXpress = imagxpress;
            _ownImagXpress = false;         // Using external library so dont dispose of object
        }

        /// <summary>
        /// Dispose of internal image object
        /// </summary>
        public void DisposeImage()
        {
            // -1 marks that no file has been loaded; only the file-based loads set a real page
            // count.
            PageCount = -1;
            if (ImageIsAvailable)
            {
                _image?.Dispose();
                _image = null;
            }
        }

        #endregion

        #region Load and Unload Image File from internal Image Object

        /// <summary>
        /// Load Image file into internal image object
        /// </summary>
        /// <param name="image">ImageX object to load</param>
        /// <returns>True for succesful load, false for failure</returns>
        public bool LoadImage(Acc.ImageX image)
        {
            DisposeImage();

            if (image is not null)
            {
                _logger.LogDebug("Loading image from ImageX");
                // The caller's object is held directly and not copied; this class now disposes it
                // on the next load, on DisposeImage and on Dispose. PageCount stays -1 on this
                // path.
                _image = image;      // Direct Copy Into Image Object
                return true;
            }

            _logger.LogWarning("Unable to load image. ImageX is null");
            return false;
        }

        /// <summary>
        /// Load Image file into internal image object
        /// </summary>
        /// <param name="file_name">Image File To Load</param>
        /// <param name="page_number">Page number to load</param>
        /// <returns>True for succesful load, false for failure</returns>
        public bool LoadImage(string file_name, int page_number)
        {
            DisposeImage();

            try
            {
                _logger.LogDebug("Loading image from file");
                // FromFile failures are caught and logged, and a false return leaves _image null
                // because DisposeImage ran first.
                _image = Acc.ImageX.FromFile(ImagXpressControl, file_name, page_number);
                PageCount = _image.PageCount;
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Load Image file into internal image object
        /// </summary>
        /// <param name="file_name">Image File To Load</param>
        /// <param name="page_number">Page number to load</param>
        /// <param name="crop_rectangle">Rectangle to crop image to when loading file, this will crop the image</param>
        /// <returns>True for succesful load, false for failure</returns>
        public bool LoadImage(string file_name, int page_number, System.Drawing.Rectangle crop_rectangle)
        {
            DisposeImage();

            try
            {
                _logger.LogDebug("Loading cropped image from file");
                _image = Acc.ImageX.FromFile(ImagXpressControl, file_name, page_number, new Acc.LoadOptions { CropRectangle = crop_rectangle });
                PageCount = _image.PageCount;
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
                return false;
            }
        }

        /// <summary>
        /// Releases the internal images and returns new ImageX Object (internal copy is cleared after this)
        /// </summary>
        /// <returns>ImageX object</returns>
        public Acc.ImageX ReleaseImage()
        {
            Acc.ImageX new_image = null;
            if (ImageIsAvailable)
            {
                _logger.LogDebug("Releasing current image");

                // Create Exact Copy Of Internal Image
                new_image = new Acc.ImageX(ImagXpressControl);
                System.Drawing.SizeF rsize = _image.Resolution.Dimensions;
                System.Drawing.GraphicsUnit runit = _image.Resolution.Units;

                // TransferTo moves the pixels into a new ImageX created on this class's
                // ImagXpress; resolution units and dimensions are read first and written back
                // after the move so the copy reports the same DPI.
                _image.TransferTo(new_image);
                new_image.Resolution.Units = runit;         // Restore Resolution / Dimensions settings
                new_image.Resolution.Dimensions = rsize;

                // The internal image is disposed after the move and _image is cleared below, so
                // the caller becomes the only owner of the returned image.
                _image.Dispose();
            }
            else
            {
                _logger.LogWarning("Unable to release image. No image is available");
                new_image = null;
            }

            _image = null;
            return new_image;
        }

        /// <summary>
        /// Transfers the internal Image object to the provided target Image object (internal copy is cleared after this)
        /// </summary>
        /// <param name="target_image">The target ImageX object "being copied to"</param>
        public void TransferTo(ref Acc.ImageX target_image)
        {
            _logger.LogDebug("Transfer current image");
            // If the target is already the internal image, it must not be disposed, because that
            // would destroy the image being handed over.
            if (target_image != _image)
            {
                target_image?.Dispose();
                target_image = _image;
            }
            // Ownership passes to target_image, so the internal reference is dropped even when no
            // swap took place.
            _image = null;
        }

        #endregion

        #region Image Enhancement and Information

        internal Acc.ImageX Image => _image;

        [System.Diagnostics.CodeAnalysis.MemberNotNullWhen(true, nameof(Image))]
        internal bool ImageIsAvailable => _image is not null;

        /// <summary>
        /// Returns true when the image is too small for ScanFix; the calling enhancements then
        /// report success without changing the image, so an undersized page does not fail the whole
        /// chain.
        /// </summary>
        internal bool SkipUndersizedScanFixImage(string enhancement_name)
        {
            if (ScanFixImageSizeValidator.IsUndersized(_image))
            {
                _logger.LogInformation($"Skipping {enhancement_name} on undersized image with dimensions {_image.Height} H x {_image.Width} W (must be at least 10 H x 10 W)");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Transfer internal Image object to ScanFix for Image Enhancement
        /// </summary>
        private bool TransferImageToScanFix()
        {
            try
            {
                _logger.LogDebug("Transferring image to scanfix");
                // The validator's result decides whether the depth has to change; when it does,
                // the image goes through the processor to be converted, then comes back to _image
                // before being handed to ScanFix.
                if (!ScanFixColourDepthValidator.IsValid(_image))
                {
                    // Scan Fix Requires Specific Colour Depth
                    // Transfer Image To Processor to Change Colour Depth
                    if (TransferImageToProcessor())
                    {
                        // This works on _processor directly, which is safe only because
                        // TransferImageToProcessor has just created it through the ImageProcessor
                        // property.
                        new ScanFixColourDepthValidator(_processor, _logger).MakeValid();
                        // If the image cannot come back from the processor, _image stays null and
                        // the enhancement is abandoned; the caller sees false and never reaches
                        // ScanFix.
                        if (!TransferImageFromProcessor())
                            return false;   // Return False On Fail
                    }
                    else
                        return false;   // Return False On Fail
                }

                // Transfer Image To Scanfix
                _image.TransferTo(ScanFixControl);

                return true;
            }
            catch (Exception ex)
            {
                ApplicationInstance.Errors.ProcessException(ex);
                _logger.LogWarning("Transfer image to scanfix failed - " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Transfer from ScanFix to internal Image object for Image Enhancement
        /// </summary>
        private bool TransferImageFromScanFix()
        {
            try
            {
                _logger.LogDebug("Transferring image from scanfix");
                // ScanFix writes its result back into the existing _image object, so _image is
                // never null across a ScanFix round trip, unlike the processor path.
                ScanFixControl.TransferTo(_image);
                return true;
            }
            catch (Exception ex)
            {
                ApplicationInstance.Errors.ProcessException(ex);
                _logger.LogWarning("Transfer image from scanfix failed - " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Transfer internal Image object to Processor for Image Enhancement
        /// </summary>
        private bool TransferImageToProcessor()
        {
            try
            {
                _logger.LogDebug("Transferring image to processor");
                TransferImageToProcessor(_image, ImageProcessor);
                // The processor now owns the image, so _image is cleared; every caller must end
                // with TransferImageFromProcessor or the class loses its image.
                _image = null;      // Processor Now Owns Image Pointer
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Transfer image to processor failed - " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Shared helper that attaches an image to a processor, disposing whatever image the
        /// processor held before unless it is the same image. Reattaching the same image leaves it
        /// alone, so it is never disposed while still in use.
        /// </summary>
        internal static void TransferImageToProcessor(Acc.ImageX image, Acc.Processor processor)
        {
            if (processor.Image is null || !processor.Image.Equals(image))
            {
                // Moving processor to another Object, need to dispose of any available object
                if (processor.Image is not null)
                {
                    processor.Image.Dispose();
                    processor.Image = null;
                }
                processor.Image = image;
            }
        }
        /// <summary>
        /// Transfer Processor to internal Image object after Image Enhancement
        /// </summary>
        private bool TransferImageFromProcessor()
        {
            try
            {
                _logger.LogDebug("Transferring image from processor");
                // If the processor somehow holds the same image as _image, it is kept rather than
                // disposed and then reassigned.
                if (_image != ImageProcessor.Image)
                {
                    _image?.Dispose();
                    _image = ImageProcessor.Image;
                }
                // The processor's reference is cleared so a later dispose of the processor or its
                // next image cannot release the image _image now owns.
                ImageProcessor.Image = null;
                return true;
            }
            catch (Exception ex)
            {
                _logger.LogWarning("Transfer image from processor failed - " + ex.Message);
                return false;
            }

        }

        /// <summary>
        /// Crop the image to the rectangle defined
        /// </summary>
        /// <param name="crop_area">Area To Crop As Rectangle</param>
        /// <returns>True for success else false</returns>
        public bool CropImage(System.Drawing.Rectangle crop_area)
        {
            bool result = false;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // Nothing To Crop To
                if (crop_area.IsEmpty)
                    return false;

                // Transfer image to Processor so image enhancement can be done
                if (TransferImageToProcessor())
                {
                    try
                    {
                        _logger.LogDebug("Executing Crop on image");
                        new CropImageX(ImageProcessor, crop_area).Execute();
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From Processor
                    TransferImageFromProcessor();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Shear the image by the specified amount
        /// </summary>
        /// <param name="shear_options">Shear settings containing the angle to shear and the Color to fill any empty padding</param>
        /// <returns>True for success else false</returns>
        public bool ShearImage(ImageShearOptions shear_options)
        {
            bool result = false;

            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // The undersized check runs before any transfer so a skipped image is never moved
                // out of _image.
                if (SkipUndersizedScanFixImage("Shear"))
                    return true;

                // Transfer image to ScanFix so image enhancement can be done
                if (TransferImageToScanFix())
                {
                    try
                    {
                        _logger.LogDebug("Executing Shear on image");
                        // PadColour is an ARGB integer turned into a Color for the fill of the
                        // area the shear exposes.
                        var options = new Acc2.ShearOptions(shear_options.ShearAngle, System.Drawing.Color.FromArgb(shear_options.PadColour));
                        ScanFixControl.Shear(options);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From ScanFix
                    TransferImageFromScanFix();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Invert Image Colours
        /// </summary>
        /// <returns>True for success else false</returns>
        public bool NegateImage()
        {
            bool result = false;

            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // Transfer image to ScanFix so image enhancement can be done
                if (TransferImageToScanFix())
                {
                    try
                    {
                        _logger.LogDebug("Executing Negate on image");
                        ScanFixControl.Negate();
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From ScanFix
                    TransferImageFromScanFix();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Corrects Inverted Text On An Image
        /// </summary>
        /// <returns>True for success else false</returns>
        public bool CorrectInverseText()
        {
            bool result = false;

            // Check Image Is Available
            if (ImageIsAvailable)
            {
                if (SkipUndersizedScanFixImage("Correct Inverse Text"))
                    return true;

                // Transfer image to ScanFix so image enhancement can be done
                if (TransferImageToScanFix())
                {
                    try
                    {
                        _logger.LogDebug("Executing CorrectInverseText on image");
                        ScanFixControl.CorrectInverseText();
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From ScanFix
                    TransferImageFromScanFix();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Convert Image To Bitonal (Black and White)
        /// </summary>
        /// <param name="colour_conversion">Colour conversion filter setting</param>
        /// <returns>True for success else false</returns>
        public bool Binarise(ColourConversions colour_conversion)
        {
            // Only the greyscale and inverted-colour filters map to a binarise option; any other
            // value throws before the image is touched, and the auto threshold is always 0 on this
            // path.
            BinariseOption option = colour_conversion switch
            {
                ColourConversions.GreyscaleFilter => BinariseOption.Greyscale,
                ColourConversions.InvertedColourFilter => BinariseOption.InvertedColour,
                _ => throw new ArgumentException($"Invalid {nameof(ColourConversions)} of {colour_conversion} passed to {nameof(Binarise)}", nameof(colour_conversion)),
            };
            return Binarise(option, 0);
        }

        /// <summary>
        /// Convert Image To Bitonal (Black and White)
        /// </summary>
        /// <param name="options">Binarise option setting</param>
        /// <param name="auto_threshold">Auto Threshold Value</param>
        /// <returns>True for success else false</returns>
        public bool Binarise(BinariseOption options, int auto_threshold)
        {
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // A 1-bit image is already black and white, so success is reported without moving
                // it to the processor.
                if (_image.BitsPerPixel == 1)
                    // Binarise Skipped - Current image is already bitonal and hence black & white!
                    return true;
                // Transfer image to Processor so image enhancement can be done
                if (TransferImageToProcessor())
                {
                    try
                    {
                        new BinariseEnhancement(options, auto_threshold, _logger).Enhance(ImagXpressControl, ImageProcessor);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                    }
                    // Transfer Image Back From Processor
                    finally
                    {
                        // The finally returns the image from the processor on the success return
                        // as well as on failure; without it the early return would leave _image
                        // null.
                        TransferImageFromProcessor();
                    }
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
            }
            return false;
        }

        /// <summary>
        /// Adapts a colour image to a bitonal image
        /// </summary>
        /// <param name="binarise_options">Binarise option setting</param>
        /// <returns>True for success else false</returns>
        public bool BinariseAdvanced(AdvancedBinariseOptions binarise_options)
        {
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                if (_image.BitsPerPixel == 1)
                    // Binarise Skipped - Current image is already bitonal and hence black & white!
                    return true;

                // Empty options fall back to the default set, which maps dark colours to black
                // before the depth reduction.
                if (binarise_options.IsEmpty())
                {
                    _logger.LogDebug("Getting default binarise options");
                    binarise_options = DefaultAdvancedBinariseOptions();
                }

                // Transfer image to Processor so image enhancement can be done
                if (TransferImageToProcessor())
                {
                    try
                    {
                        // Replace certain colours in the image
                        foreach (var replace_option in binarise_options.ReplaceColourRanges)
                        {
                            _logger.LogDebug($"Replacing colour range on image: Range={replace_option.Range}; NewColour={replace_option.NewColour}");
                            ImageProcessor.ReplaceColors(replace_option.Range.Start, replace_option.Range.End, replace_option.NewColour);
                        }

                        // Convert the image to bitonal
                        // Always converted remaining colours to bitonal - even if no replacement colour is found
                        if (ImageProcessor.Image.BitsPerPixel > 1)
                        {
                            _logger.LogDebug("Reducing image colour depth to 1-bpp (bitonal)");
                            ImageProcessor.ColorDepth(1, Acc.PaletteType.OptimizedPalette, Acc.DitherType.FloydSteinberg);
                        }

                        return true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                    }
                    // Transfer Image Back From Processor
                    finally
                    {
                        TransferImageFromProcessor();
                    }
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
            }
            return false;
        }

        /// <summary>
        /// Counts the number of times the requested colour occurs in the image
        /// </summary>
        /// <param name="colour">The Color to search occurences of</param>
        /// <returns>Number (long) of occurences</returns>
        public long GetColourCount(System.Drawing.Color colour)
        {
            long num_pixels = 0;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // Transfer image to Processor so enhancement can be done
                if (TransferImageToProcessor())
                {
                    try
                    {
                        _logger.LogDebug("Executing ColorCount on image");
                        // A failed count returns 0, which callers cannot tell apart from a colour
                        // that is absent.
                        num_pixels = ImageProcessor.ColorCount(colour);
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        num_pixels = 0;
                    }
                    // Transfer Image Back From Processor
                    TransferImageFromProcessor();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                num_pixels = 0;
            }
            return num_pixels;
        }

        /// <summary>
        /// Despeckle (Remove isolated black dots) Image 
        /// </summary>
        /// <param name="despeckle_options">Information about how to despeckle</param>
        /// <returns>True for success else false</returns>
        public bool DespeckleImage(ImageDespeckleOptions despeckle_options)
        {
            bool result = false;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                if (SkipUndersizedScanFixImage("Despeckle"))
                    return true;

                // Transfer image to ScanFix so image enhancement can be done
                if (TransferImageToScanFix())
                {
                    try
                    {
                        _logger.LogDebug("Executing Despeckle on image");
                        ScanFixControl.Despeckle(new Acc2.DespeckleOptions(despeckle_options.SpeckleWidth, despeckle_options.SpeckleHeight));
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From ScanFix
                    TransferImageFromScanFix();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Apply Median Filter To Image
        /// </summary>
        /// <returns>True for success else false</returns>
        public bool Median()
        {
            bool result = false;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // Transfer image so processor so image enhancement can be done
                if (TransferImageToProcessor())
                {
                    try
                    {
                        _logger.LogDebug("Applying Median filter on image");
                        ImageProcessor.Median();
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From Processor
                    TransferImageFromProcessor();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Deskews the image as per supplied options
        /// </summary>
        /// <param name="deskew_options">Deskew Options</param> 
        /// <param name="confidence">Confidence that skew detected matches the actual skew</param>
        /// <param name="rotation_angle">The amount of rotation that was applied to correct the skew</param>
        /// <returns>True for success else false</returns>
        public bool DeskewImage(ImageDeskewOptions deskew_options, out int confidence, out double rotation_angle)
        {
            bool result = false;

            confidence = 0;
            rotation_angle = 0;

            // Check Image Is Available
            if (ImageIsAvailable)
            {
                if (SkipUndersizedScanFixImage("Deskew"))
                    return true;

                // Transfer image to ScanFix so image enhancement can be done
                if (TransferImageToScanFix())
                {
                    try
                    {
                        var options = new Acc2.DeskewOptions()
                        {
                            MinimumCorrectableAngle = deskew_options.MinimumCorrectableAngle,
                            MinimumConfidence = deskew_options.MinimumConfidence,
                            MaintainOriginalSize = deskew_options.MaintainOriginalSize,
                            Quality = deskew_options.DeskewQuality,
                            PadColor = deskew_options.PadColour
                        };
                        
                        _logger.LogDebug("Executing Deskew on image");
                        Acc2.DeskewResults res = ScanFixControl.Deskew(options);
                        confidence = res.Confidence;
                        rotation_angle = res.RotationAngle;
                        
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From ScanFix
                    TransferImageFromScanFix();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Dilates Black Areas On Image - In documents this has the effect of bolding the black text
        /// </summary>
        /// <param name="dilate_options">Dilation Options</param>
        /// <returns>True for success else false</returns>
        public bool DilateImage(ImageDilateOptions dilate_options)
        {
            bool result = false;

            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // If The Dilate Amount is zero, Skip This Enhancement
                if (dilate_options.Amount == 0)
                    return true;

                if (SkipUndersizedScanFixImage("Dilate"))
                    return true;

                // Transfer image to ScanFix so image enhancement can be done
                if (TransferImageToScanFix())
                {
                    try
                    {
                        var options = new Acc2.DilateOptions();
                        // Determine The Dilate Direction (Comparison is made based on ScanFix settings)
                        options.Amount = dilate_options.Amount;
                        options.OnlyDiagonal = false;
                        // Direction values not listed leave the ScanFix default direction in
                        // place; erode below maps its directions the same way.
                        switch (dilate_options.Direction)
                        {
                            case DilateDirection.All:
                                options.Direction = Acc2.EnhancementDirections.Lrtb_Tlbr_Rltb_Rltb;   // All Directions
                                break;
                            case DilateDirection.Vertical:
                                options.Direction = Acc2.EnhancementDirections.Tlbr_Rltb;   // Top to bottom and Left to right
                                break;
                            case DilateDirection.VerticalDown:
                                options.Direction = Acc2.EnhancementDirections.Tlbr;   // Top to bottom
                                break;
                            case DilateDirection.VerticalUp:
                                options.Direction = Acc2.EnhancementDirections.Lrtb;   // Left to right
                                break;
                            case DilateDirection.DiagonalDown:
                                options.Direction = Acc2.EnhancementDirections.Rltb;   // Bottom to Top and Right to Left
                                break;
                        }

                        _logger.LogDebug("Executing Dilate on image");
                        ScanFixControl.Dilate(options);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From ScanFix
                    TransferImageFromScanFix();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Erase Area (Convert to White) within defined Rectangle
        /// </summary>
        /// <param name="erase_options">Region to erase as a rectangle</param>
        /// <returns>True for success else false</returns>
        public bool EraseArea(EraseAreaOptions erase_options)
        {
            bool result = false;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // Transfer image so processor so image enhancement can be done
                if (TransferImageToProcessor())
                {
                    try
                    {
                        // The area limits ReplaceColors to the erase rectangle; the finally turns
                        // it off so later processor steps act on the whole image again.
                        ImageProcessor.EnableArea = true;       // Enable ImageProcessor "Region of interest" feature
                        ImageProcessor.SetArea(new System.Drawing.RectangleF(erase_options.Left, erase_options.Top, erase_options.Width, erase_options.Height));

                        _logger.LogDebug("Executing ReplaceColors on image");
                        // Now replace all colour in the defined area with White (100% transparent) color.
                        ImageProcessor.ReplaceColors(System.Drawing.Color.FromArgb(0, 0, 0), System.Drawing.Color.FromArgb(254, 254, 254), System.Drawing.Color.FromArgb(255, 255, 255));
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    finally
                    {
                        ImageProcessor.EnableArea = false;     // Disable the region of interest feature
                    }
                    // Transfer Image Back From Processor
                    TransferImageFromProcessor();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Erodes Black Areas On Image - This has the effect of removing dots, and some line joining and reducing shadowing
        /// </summary>
        /// <param name="erode_options">Erosion Options</param>
        /// <returns>True for success else false</returns>
        public bool ErodeImage(ImageErodeOptions erode_options)
        {
            bool result = false;

            // Check Image Is Available
            if (ImageIsAvailable)
            {
                if (SkipUndersizedScanFixImage("Erode"))
                    return true;

                // Transfer image to ScanFix so image enhancement can be done
                if (TransferImageToScanFix())
                {
                    try
                    {
                        var options = new Acc2.ErodeOptions();
                        // Determine The Erode Direction (Comparison is made based on ScanFix settings)
                        options.Amount = erode_options.Amount;
                        options.OnlyDiagonal = false;
                        switch (erode_options.Direction)
                        {
                            case ErodeDirection.All:
                                options.Direction = Acc2.EnhancementDirections.Lrtb_Tlbr_Rltb_Rltb;   // All Directions
                                break;
                            case ErodeDirection.Vertical:
                                options.Direction = Acc2.EnhancementDirections.Tlbr_Rltb;   // Top to bottom and Left to right
                                break;
                            case ErodeDirection.VerticalDown:
                                options.Direction = Acc2.EnhancementDirections.Tlbr;   // Top to bottom
                                break;
                            case ErodeDirection.VerticalUp:
                                options.Direction = Acc2.EnhancementDirections.Lrtb;   // Left to right
                                break;
                            case ErodeDirection.DiagonalDown:
                                options.Direction = Acc2.EnhancementDirections.Rltb;   // Bottom to Top and Right to Left
                                break;
                        }

                        _logger.LogDebug("Executing Erode on image");
                        ScanFixControl.Erode(options);
                        result = true;

                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From ScanFix
                    TransferImageFromScanFix();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Removes Table Combs From Image
        /// </summary>
        /// <param name="comb_removal_options">Comb height, line thickness and spacing settings</param>
        /// <returns>True for success else false</returns>
        public bool RemoveCombsFromImage(ImageCombRemovalOptions comb_removal_options)
        {
            bool result = false;

            // Check Image Is Available
            if (ImageIsAvailable)
            {
                if (SkipUndersizedScanFixImage("Remove Combs"))
                    return true;

                // Transfer image to ScanFix so image enhancement can be done
                if (TransferImageToScanFix())
                {
                    try
                    {
                        var options = new Acc2.CombRemovalOptions();
            
                        // Each value is first capped by the image size, then clamped to the range
                        // ScanFix accepts. Example: a comb height of 2000 on a 600-pixel-high
                        // image gives min(2000, 599) = 599, which lies inside 4 to 1000 and stays
                        // 599; a height of 2 becomes 4.
                        options.CombHeight = Math.Min(comb_removal_options.CombHeight, ScanFixControl.ImageHeight - 1).Clamp(4, 1000);
                        options.HorizontalLineThickness = Math.Min(comb_removal_options.HorizontalLineThickness, ScanFixControl.ImageWidth - 1).Clamp(1, 20);
                        options.VerticalLineThickness = Math.Min(comb_removal_options.VerticalLineThickness, ScanFixControl.ImageHeight - 1).Clamp(1, 20);
                        // Spacing is capped at width minus 2, then clamped to 10 to 1000, so on a
                        // very narrow image the clamp can raise it back above the width.
                        options.CombSpacing = Math.Min(comb_removal_options.CombSpacing, ScanFixControl.ImageWidth - 2).Clamp(10, 1000);

                        _logger.LogDebug($"Executing RemoveCombs on image - Comb Height {options.CombHeight} - H Line Thickness {options.HorizontalLineThickness} - V Line Thickness {options.VerticalLineThickness} - Spacing {options.CombSpacing}");
                        Acc2.CombRemovalResults res = ScanFixControl.RemoveCombs(options);
                        _logger.LogDebug($"RemoveCombs Results - Combs found {res.CountOfCombsFound} - Image Modifed {res.ImageWasModified}");
                        result = true;

                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From ScanFix
                    TransferImageFromScanFix();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Removes Table Lines From Image
        /// </summary>
        /// <param name="line_removal_options">Line removal settings</param>
        /// <returns>True for success else false</returns>
        public bool RemoveLinesFromImage(ImageLineRemovalOptions line_removal_options)
        {
            bool result = false;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                if (SkipUndersizedScanFixImage("Remove Lines"))
                    return true;

                // Transfer image to ScanFix so image enhancement can be done
                if (TransferImageToScanFix())
                {
                    try
                    {
                        var options = new Acc2.LineRemovalOptions();
            
                        // Each line removal setting is clamped to its range; the aspect ratio has
                        // a lower limit of 1 and the others 0. Example: a gap of 35 becomes 20, a
                        // thickness of -5 becomes 0.
                        options.MaximumCharacterRepairSize = Math.Max(Math.Min((line_removal_options.CharacterRepairSize), 100), 0);
                        options.MaximumGap = Math.Max(Math.Min((line_removal_options.MaximumGap), 20), 0);
                        options.MaximumThickness = Math.Max(Math.Min((line_removal_options.MaximumThickness), 50), 0);
                        options.MinimumHorizontalLength = Math.Max(Math.Min((line_removal_options.MinimumHorizontalLength), 2000), 0);
                        options.MinimumVerticalLength = Math.Max(Math.Min((line_removal_options.MinimumVerticalLength), 2000), 0);
                        options.MinimumAspectRatio = Math.Max(Math.Min((line_removal_options.MinimumAspectRatio), 1000), 1);

                        _logger.LogDebug("Executing RemoveLines on image");
                        ScanFixControl.RemoveLines(options);
                        result = true;

                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From ScanFix
                    TransferImageFromScanFix();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Resizes The Image By The Specified Options 
        /// </summary>
        /// <param name="resize_options">Resize AND Resolution Change Options</param>
        /// <returns>True for success else false</returns>
        public bool ResizeImage(ImageResizeOptions resize_options)
        {
            bool result = false;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // Transfer image to Processor so image enhancement can be done
                if (TransferImageToProcessor())
                {
                    // Apply Resize Image
                    try
                    {
                        _logger.LogDebug("Executing Resize on image");
                        // Width and height are used as given, so the aspect ratio changes unless
                        // the caller keeps it.
                        ImageProcessor.Resize(new System.Drawing.Size(resize_options.ImageWidth, resize_options.ImageHeight), Acc.ResizeType.SmartSize);

                        // Apply Resolution If Configured To Do So
                        if (resize_options.UpdateResolution)
                        {
                            System.Drawing.SizeF new_resolution_size = new System.Drawing.SizeF(resize_options.ResolutionX, resize_options.ResolutionY);
                            _logger.LogDebug("Setting image resolution = " + new_resolution_size);
                            // The new resolution is always set in inches, replacing whatever unit
                            // the image had.
                            ImageProcessor.Image.Resolution.Units = System.Drawing.GraphicsUnit.Inch;
                            ImageProcessor.Image.Resolution.Dimensions = new_resolution_size;
                        }
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From Processor
                    TransferImageFromProcessor();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Pad Image With Borders
        /// </summary>
        /// <param name="pad_options">Pad amount for the top, bottom, left and right of the image</param>
        /// <returns>True for success else false</returns>
        public bool PadImage(ImagePadOptions pad_options)
        {
            bool result = false;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // Merge Image Into New Image That Is Created
                try
                {
                    // Prepare New Image Dimensions
                    PriraTor.Images.ImageInfo image_info = GetImageInfo();
                    // Example: a 1000 x 1400 image with 50 left, 50 right, 20 top and 30 bottom
                    // padding gives a 1100 x 1450 canvas.
                    int new_image_width = image_info.ImageWidth + pad_options.Left + pad_options.Right;
                    int new_image_height = image_info.ImageHeight + pad_options.Top + pad_options.Bottom;

                    // Create New Blank Image -  White for ImageProcessor.Merge command API
                    _logger.LogDebug("Creating blank image on processor");
                    // The processor may still hold an image from an earlier step; it is disposed
                    // before the blank canvas replaces it so that image is not left without an
                    // owner.
                    if (ImageProcessor.Image is not null)
                    {
                        ImageProcessor.Image.Dispose();
                        ImageProcessor.Image = null;
                    }
                    // The canvas keeps the source bit depth, and white is the fill that ends up as
                    // the visible padding.
                    ImageProcessor.Image = new Acc.ImageX(ImagXpressControl, new_image_width, new_image_height, image_info.ImageBPP, System.Drawing.Color.White);

                    // Update Blank New Images Resolutions
                    System.Drawing.SizeF blank_resolution_size = new System.Drawing.SizeF((float)image_info.ResolutionX, (float)image_info.ResolutionY);
                    // The canvas is given the source resolution in inches, so the padded image
                    // reports the same DPI as the page it wraps.
                    ImageProcessor.Image.Resolution.Units = System.Drawing.GraphicsUnit.Inch;
                    ImageProcessor.Image.Resolution.Dimensions = blank_resolution_size;

                    // Set The Image Area In Which The Two Images Will Be Merged
                    System.Drawing.RectangleF merge_area = new System.Drawing.RectangleF(pad_options.Left, pad_options.Top, image_info.ImageWidth, image_info.ImageHeight);
                    ImageProcessor.EnableArea = true;
                    ImageProcessor.SetArea(merge_area);

                    // Merge Image Being Enhanced With Newly Created Blank Image
                    _logger.LogDebug("Executing Merge on new image");
                    // The source image is passed by ref and covered onto the white canvas inside
                    // the area set above, so the original pixels land offset by the left and top
                    // padding; afterwards the processor holds the padded image, which the
                    // following transfer swaps into _image in place of the source.
                    ImageProcessor.Merge(ref _image, Acc.MergeSize.NoSizeIncrease, Acc.MergeStyle.Cover, false, System.Drawing.Color.Black, 100);
                    // The area is switched off here for the normal path; the finally below repeats
                    // this so a failed merge does not leave the area limit on for later processor
                    // steps.
                    ImageProcessor.EnableArea = false;
                    // Transfer Post Merge Image Back From Processor
                    TransferImageFromProcessor();
                    result = true;
                }
                catch (Exception ex)
                {
                    ApplicationInstance.Errors.ProcessException(ex);
                    _logger.LogError("{ex}", ex);
                    result = false;
                }
                finally
                {
                    ImageProcessor.EnableArea = false;
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Clockwise rotate the image by the angle specified
        /// </summary>
        /// <param name="rotate_options">Rotate amount in degrees</param>
        /// <returns>True for success else false</returns>
        public bool RotateImage(ImageRotateOptions rotate_options)
        {
            bool result = false;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // Rotate 0.0 degrees is don't bother
                if (rotate_options.RotationAngle == 0)
                    return true;

                // Transfer image to Processor so image enhancement can be done
                if (TransferImageToProcessor())
                {
                    try
                    {
                        _logger.LogDebug("Executing Rotate on image");
                        ImageProcessor.Rotate(rotate_options.RotationAngle);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From Processor
                    TransferImageFromProcessor();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Apply Smoothness To Image (Anti-Aliasing)
        /// </summary>
        /// <returns>True for success else false</returns>
        public bool SmoothImage()
        {
            bool result = false;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // Transfer image to Processor so image enhancement can be done
                if (TransferImageToProcessor())
                {
                    try
                    {
                        _logger.LogDebug("Executing DocumentZoomSmooth on image");
                        ImageProcessor.DocumentZoomSmooth();
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From Processor
                    TransferImageFromProcessor();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Adjusts Image Brightness
        /// </summary>
        /// <param name="intensity">Brightness intensity (between -100 and 100</param>
        /// <returns>True for success else false</returns>
        public bool AdjustBrightness(int intensity)
        {
            bool result = false;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                // Skip No Adjustment To Be Made
                if (intensity == 0)
                    return true;

                // Check Intensity In Valid Range As This Command Does Not Validate Correctly ( Valid Range= -100,+100 )
				if ( intensity < -100 || intensity>100 )
				{
                    _logger.LogWarning("Brightness intensity of {intensity} is outside or tha accepted range of -100 to 100", intensity);
                    // Invalid Enhancement So Report False For This Enhancment
					return false;
				}
                // Transfer image to Processor so image enhancement can be done
                if (TransferImageToProcessor())
                {
                    try
                    {
                        _logger.LogDebug("Executing Adjust Brightness on image");
                        ImageProcessor.Brightness((short)intensity);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From Processor
                    TransferImageFromProcessor();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Adjusts the colour levels for the overall image to improve/reduce the relative colour display
        /// </summary>
        /// <param name="colour_level_intensity">Colour levels for Red, Green, and Blue components</param>
        /// <returns>True for success else false</returns>
        public bool AdjustColourLevels(ColourLevelIntensity colour_level_intensity)
        {
            bool result = false;
            // Check Image Is Available
            if (ImageIsAvailable)
            {
                if (!colour_level_intensity.IsSet)
                    // No Colour Levels Modifications - Skip This Enhancement
                    return true;

                // Transfer image to Processor so image enhancement can be done
                if (TransferImageToProcessor())
                {
                    try
                    {
                        _logger.LogDebug("Executing Adjust Colour on image");
                        // The Add adjust type offsets each channel by the given amounts; when no
                        // level is set this step reports success without touching the image.
                        ImageProcessor.AdjustRGB(Acc.AdjustType.Add, colour_level_intensity.Red, colour_level_intensity.Green, colour_level_intensity.Blue);
                        result = true;
                    }
                    catch (Exception ex)
                    {
                        ApplicationInstance.Errors.ProcessException(ex);
                        _logger.LogError("{ex}", ex);
                        result = false;
                    }
                    // Transfer Image Back From Processor
                    TransferImageFromProcessor();
                }
            }
            else
            {
                _logger.LogWarning("No image is available.");
                result = false;
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Get the ImageInfo for the current image
        /// </summary>
        internal ImageInfo GetImageInfo()
        {
            if (ImageIsAvailable)
            {
                return _image.GetImageInfo(_logger);
            }
            else
            {
                _logger.LogWarning("Unable to get ImageInfo - no image is available.");
                // With no image an empty info object is returned rather than null, so callers can
                // read its fields without a null check.
                return new PriraTor.Images.Drarivan.ImageXInfo();
            }
        }

        /// <summary>
        /// Get/Set the PageCount for the current image
        /// </summary>
        internal int PageCount { get; private set; }

        public static AdvancedBinariseOptions DefaultAdvancedBinariseOptions() =>
            new AdvancedBinariseOptions()
            {
                ReplaceColourRanges =
                {
                    new ReplaceColourRangeOptions()
                    {
                        // Default replacement: every colour from black up to 175,175,175 in each
                        // channel becomes black, so dark greys are kept as text before the 1-bit
                        // reduction.
                        Range = { Start = System.Drawing.Color.FromArgb(255, 0, 0, 0), End = System.Drawing.Color.FromArgb(255, 175, 175, 175) },
                        NewColour = System.Drawing.Color.FromArgb(255, 0, 0, 0),
                    }
                },
            };

        #region IDisposable Region

        protected virtual void Dispose(bool disposing)
        {
            // The guard lets Dispose be called more than once without disposing the same objects
            // twice.
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _logger.LogDebug("Disposing ImageProcessor_Class");
                    _image?.Dispose();
                    _image = null;

                    _processor?.Dispose();
                    _processor = null;
                }

                // A shared ImagXpress is left to its owner; the field is cleared in both cases.
                if (_ownImagXpress)
                    _imagXpress?.Dispose();
                _imagXpress = null;

                // ScanFix is released whether or not disposing is true, and only if it was ever
                // created.
                _scanFix?.Dispose();
                _scanFix = null;
            }

            _isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
