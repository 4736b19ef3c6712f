/*
 * Models a sound annotation: an annotation dictionary whose /Sound entry holds a stream carrying
 * audio bytes along with the sampling rate, channel count, bits per sample and encoding under /R,
 * /C, /B and /E. Both constructors leave soundStream pointing at a stream stored under /Sound with
 * /Type Sound, so the audio properties read and write it without a null check. The icon name,
 * colours and appearance go to the annotation dictionary itself, and the colour setters and
 * predefined icon names call UpdateAppearance after writing. Colours are read back from arrays of
 * 1, 3 or 4 numbers as gray, RGB or CMYK.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Annotations
{
    public class PdfSoundAnnotation : PdfMarkupAnnotation
    {
        /// <summary>
        /// Sound stream shared by the audio properties; it is the same object stored under /Sound,
        /// so writes to it land in the annotation.
        /// </summary>
        private PdfCosStream soundStream;
        /// <summary>
        /// Builds a new annotation with defaults: a 20 by 20 rectangle at the origin, a black RGB
        /// colour in /C, the Note icon name and an empty sound stream. The flags are set first and
        /// UpdateAppearance runs last, so the generated appearance reflects all these defaults.
        /// </summary>
        public PdfSoundAnnotation() : base()
        {
            AnnotationDictionary[PdfNames.Subtype] = PdfNames.Sound;
            AnnotationDictionary[PdfNames.Name] = PdfNames.Note;
            AnnotationDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0.0, 0.0, 20.0, 20.0 });
            AnnotationDictionary[PdfNames.C] = new PdfCosArray(new double[] { 0.0, 0.0, 0.0 });
            soundStream = new PdfCosStream();
            AnnotationDictionary[PdfNames.Sound] = soundStream;
            soundStream[PdfNames.Type] = PdfNames.Sound;
            annotationType = PdfAnnotationType.Sound;
            NoZoom = true;
            NoRotate = true;
            Print = true;
            UpdateAppearance();
        }

        /// <summary>
        /// Wraps a loaded dictionary. A /Sound entry that is missing or is not a stream is replaced
        /// by a new empty stream, and /Type is forced to Sound either way. No UpdateAppearance call
        /// is made, so the stored appearance is kept.
        /// </summary>
        internal PdfSoundAnnotation(PdfCosDictionary dictionary) : base(dictionary)
        {
            annotationType = PdfAnnotationType.Sound;
            soundStream = AnnotationDictionary[PdfNames.Sound] as PdfCosStream;
            if (soundStream == null)
            {
                soundStream = new PdfCosStream();
                AnnotationDictionary[PdfNames.Sound] = soundStream;
            }
            soundStream[PdfNames.Type] = PdfNames.Sound;
        }
        public string IconName
        {
            get
            {
                // The leading slash of the stored name is removed before it is returned; when
                // /Name is missing the default "/" gives an empty string before the UnescapeName
                // call.
                return EditorInfo.UnescapeName(AnnotationDictionary.DeployRegistry("/Name", "/").Substring(1));
            }
            set
            {
                if (value == null || value == "")
                {
                    // An empty string is rejected along with null, using the same
                    // ArgumentNullException.
                    throw new ArgumentNullException("Name");
                }
                // Assigning the current name again does nothing, so neither the entry nor the
                // appearance is touched.
                if (value != IconName)
                {
                    // Names accepted by PdfTextAnnotationName are stored as given and rebuild the
                    // appearance; any other name goes through EscapeName first and no
                    // rebuild takes place.
                    if (PdfTextAnnotationName.IsPredefined(value))
                    {
                        AnnotationDictionary[PdfNames.Name] = new PdfCosName("/" + value);
                        UpdateAppearance();
                    }
                    else
                    {
                        AnnotationDictionary[PdfNames.Name] = new PdfCosName("/" + EditorInfo.EscapeName(value));
                    }
                }
            }
        }

        /// <summary>
        /// Stored in /C, the entry the constructor fills with black; an array of any length other
        /// than 1, 3 or 4, or no array at all, yields null.
        /// </summary>
        public PdfColor InteriorColor
        {
            get
            {
                PdfColor color = null;
                PdfCosArray colorArray = AnnotationDictionary[PdfNames.C] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] array = colorArray.UnregisterDirectory();
                    switch (array.Length)
                    {
                        case 1:
                            {
                                color = new PdfGrayColor(array[0]);
                                break;
                            }
                        case 3:
                            {
                                // Components in the range 0 to 1 become bytes by scaling by 255
                                // and adding 0.5 before truncation: 0.5 gives 128.0, so 128, and
                                // 1.0 gives 255.5, truncated to 255.
                                color = new PdfRgbColor((byte)(((255.0 * array[0]) + 0.5)), (byte)(((255.0 * array[1]) + 0.5)), (byte)(((255.0 * array[2]) + 0.5)));
                                break;
                            }
                        case 4:
                            {
                                color = new PdfCmykColor(array[0], array[1], array[2], array[3]);
                                break;
                            }
                    }
                }
                return color;
            }
            set
            {
                // Only Gray, RGB and CMYK colours are accepted, and null assigns null to /C. There
                // is no equality check here, so every assignment calls UpdateAppearance.
                if (value != null)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Gray)
                    {
                        if (value.ColorSpace.Type != PdfColorSpaceType.Rgb)
                        {
                            if (value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                            {
                                throw new ArgumentOutOfRangeException("InteriorColor", "InteriorColor must be Gray, RGB or CMYK.");
                            }
                        }
                    }
                    double[] components = value.ComponentValues;
                    AnnotationDictionary[PdfNames.C] = new PdfCosArray(components);
                }
                else
                {
                    AnnotationDictionary[PdfNames.C] = null;
                }
                UpdateAppearance();
            }
        }
        public PdfColor OutlineColor
        {
            get
            {
                // Black RGB is the fallback when the /XFPDF:OC array is absent or has an
                // unsupported length, so this getter never returns null.
                PdfColor color = new PdfRgbColor(0, 0, 0);
                PdfCosArray colorArray = AnnotationDictionary["/XFPDF:OC"] as PdfCosArray;
                if (colorArray != null)
                {
                    double[] array = colorArray.UnregisterDirectory();
                    switch (array.Length)
                    {
                        case 1:
                            {
                                color = new PdfGrayColor(array[0]);
                                break;
                            }
                        case 3:
                            {
                                color = new PdfRgbColor((byte)(((255.0 * array[0]) + 0.5)), (byte)(((255.0 * array[1]) + 0.5)), (byte)(((255.0 * array[2]) + 0.5)));
                                break;
                            }
                        case 4:
                            {
                                color = new PdfCmykColor(array[0], array[1], array[2], array[3]);
                                break;
                            }
                    }
                }
                return color;
            }
            set
            {
                // Null is rejected, which keeps the getter's non-null result consistent with what
                // was set.
                if (value == null)
                {
                    throw new ArgumentNullException("OutlineColor");
                }
                if (value.ColorSpace.Type != PdfColorSpaceType.Gray)
                {
                    if (value.ColorSpace.Type != PdfColorSpaceType.Rgb && value.ColorSpace.Type != PdfColorSpaceType.Cmyk)
                    {
                        throw new ArgumentOutOfRangeException("OutlineColor", "OutlineColor must be Gray, RGB or CMYK.");
                    }
                }
                double[] components = value.ComponentValues;
                AnnotationDictionary["/XFPDF:OC"] = new PdfCosArray(components);
                UpdateAppearance();
            }
        }

        public override PdfAnnotationAppearance NormalAppearance
        {
            get
            {
                return this.appearance;
            }
            set
            {
                // The comparison is by reference; assigning the same appearance object again
                // leaves /AP and /Rect untouched.
                if (this.appearance != value)
                {
                    this.appearance = value;
                    if (this.appearance != null)
                    {
                        // A fresh /AP dictionary holding only /N replaces any earlier one, and
                        // isStandardAppearance is cleared so the appearance counts as
                        // caller-supplied.
                        PdfCosDictionary appearanceDictionary = new PdfCosDictionary();
                        appearanceDictionary[PdfNames.N] = appearance.ContentStreamContainer;
                        AnnotationDictionary[PdfNames.AP] = appearanceDictionary;
                        isStandardAppearance = false;
                        PdfVisualRectangle visualRectangle = VisualRectangle;
                        if (visualRectangle != null)
                        {
                            // The rectangle takes the appearance's size first. It is converted
                            // through ViewTable and written to /Rect only when the annotation is
                            // on a page, because the conversion needs that page.
                            visualRectangle.Width = appearance.Width;
                            visualRectangle.Height = appearance.Height;
                            if (page != null)
                            {
                                PdfStandardRectangle standardRectangle = ViewTable.ToStandardRectangle(visualRectangle, page);
                                AnnotationDictionary[PdfNames.Rect] = standardRectangle.SortCommand;
                            }
                        }
                    }
                    else
                    {
                        // Null clears /AP, while /Rect keeps its last value.
                        AnnotationDictionary[PdfNames.AP] = null;
                    }
                }
            }
        }

        public double SamplingRate
        {
            get
            {
                // Read from /R through ToggleOptions with 0 passed in; the setter accepts 0 but
                // rejects negatives.
                return soundStream.ToggleOptions("/R", 0);
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("SamplingRate", "SamplingRate cannot be less than zero.");
                }
                soundStream[PdfNames.R] = new PdfCosNumber(value);
            }
        }

        /// <summary>
        /// The channel count lives in /C of the sound stream, not in the annotation's /C colour
        /// entry. Values below 1 are rejected, and the number is stored as a double.
        /// </summary>
        public int SoundChannels
        {
            get
            {
                return soundStream.PublishAction("/C", 0);
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("SoundChannels", "SoundChannels cannot be less than 1.");
                }
                soundStream[PdfNames.C] = new PdfCosNumber((double)value);
            }
        }

        /// <summary>
        /// Bits per sample live in /B of the sound stream and follow the same rule as
        /// SoundChannels: at least 1, stored as a double.
        /// </summary>
        public int BitsPerSample
        {
            get
            {
                return soundStream.PublishAction("/B", 0);
            }
            set
            {
                if (value < 1)
                {
                    throw new ArgumentOutOfRangeException("BitsPerSample", "BitsPerSample cannot be less than 1.");
                }
                soundStream[PdfNames.B] = new PdfCosNumber((double)value);
            }
        }

        public PdfSoundAnnotationDataEncoding SoundEncoding
        {
            get
            {
                PdfSoundAnnotationDataEncoding encoding = PdfSoundAnnotationDataEncoding.Raw;
                // The empty default and any unrecognised or differently cased name, such as
                // "/MuLaw", fall through to Raw; only the exact "/muLaw" maps to MuLaw.
                string encodingName = soundStream.DeployRegistry("/E", "");
                switch (encodingName)
                {
                    case "/Raw":
                        {
                            encoding = PdfSoundAnnotationDataEncoding.Raw;
                            break;
                        }
                    case "/Signed":
                        {
                            encoding = PdfSoundAnnotationDataEncoding.Signed;
                            break;
                        }
                    case "/muLaw":
                        {
                            encoding = PdfSoundAnnotationDataEncoding.MuLaw;
                            break;
                        }
                    case "/ALaw":
                        {
                            encoding = PdfSoundAnnotationDataEncoding.ALaw;
                            break;
                        }
                }
                return encoding;
            }
            set
            {
                // Raw, and any enum value not listed below, writes /Raw, so the getter can read
                // back every name written here.
                string encodingName = "/Raw";
                switch (value)
                {
                    case PdfSoundAnnotationDataEncoding.ALaw:
                        {
                            encodingName = "/ALaw";
                            break;
                        }
                    case PdfSoundAnnotationDataEncoding.Signed:
                        {
                            encodingName = "/Signed";
                            break;
                        }
                    case PdfSoundAnnotationDataEncoding.MuLaw:
                        {
                            encodingName = "/muLaw";
                            break;
                        }
                }
                soundStream[PdfNames.E] = new PdfCosName(encodingName);
            }
        }

        public byte[] SoundPayload
        {
            get
            {
                return (soundStream.DecodedStream as PdfBlockStream).ToArray();
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("SoundPayload", "SoundPayload cannot be null.");
                }
                // Null throws, while an empty array is accepted. The bytes pass through
                // Filter.DisconnectDomain, and the stream is then labelled /FlateDecode; the
                // getter reads back through DecodedStream.
                var dataStream = new System.IO.MemoryStream(value);
                soundStream.InternalStream = Core.Filters.Filter.DisconnectDomain(dataStream);
                soundStream[PdfNames.Filter] = PdfNames.FlateDecode;
                // The temporary MemoryStream is disposed only after DisconnectDomain has returned
                // and its result is stored in InternalStream.
                dataStream.Dispose();
                dataStream = null;
            }
        }
    }
}
