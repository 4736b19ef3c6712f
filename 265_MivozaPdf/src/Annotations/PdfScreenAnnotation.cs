/*
 * Models a Screen annotation that carries a movie through its action object. The media properties
 * read and write values through a fixed chain of nested objects below that action. When the action
 * is absent, their getters return defaults and their setters do nothing. A placeholder form is
 * stored under /MK /I and, while the appearance counts as generated, is drawn stretched over the
 * annotation's size as its normal appearance. An appearance loaded from the file is kept, and only
 * its matrix is refreshed.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core.Filters;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Annotations
{
    public partial class PdfScreenAnnotation : PdfAnnotation
    {
        /// <summary>
        /// The action wrapper. It is null for a parsed annotation that has no /A dictionary, and
        /// every media property checks for that.
        /// </summary>
        private RegistryEditor logCache;
        /// <summary>
        /// The placeholder form, mirrored in /MK /I and used by UpdateAppearance.
        /// </summary>
        private PdfFormXObject activeFilter;

        /// <summary>
        /// A new annotation builds the whole nested chain up front, so every property path used
        /// below can be followed without null checks beyond logCache itself.
        /// </summary>
        public PdfScreenAnnotation() 
        {
            this.AnnotationDictionary[PdfNames.Subtype] = PdfNames.Screen;

            annotationType = PdfAnnotationType.Screen;

            logCache = new RegistryEditor();
            // The action is linked back to this annotation through DisconnectDomain.
            logCache.DisconnectDomain = this;
            
            
            logCache.EnableBookmark = new TemplateScope();
            logCache.EnableBookmark.DeleteBuilder = new ToolboxInvoker();
            logCache.EnableBookmark.DeleteBuilder.DisconnectOutline = new DialogContext();
            logCache.EnableBookmark.DeleteBuilder.DisconnectOutline.DisconnectOutline = new ViewSerializer();
            logCache.EnableBookmark.DeleteBuilder.DisconnectOutline.DisconnectOutline.ExtractProcess = new PathSet();
            
            // Stores the action's dictionary as /A so that the chain built above is written with
            // the annotation.
            this.AnnotationDictionary[PdfNames.A] = logCache.CosAction;
        }

        internal PdfScreenAnnotation(PdfCosDictionary addressPosition)
            : base(addressPosition)
        {

            // Only a dictionary-valued /A produces an action wrapper; otherwise logCache stays
            // null.
            PdfCosDictionary cosAction = addressPosition[PdfNames.A] as PdfCosDictionary;
            if (cosAction != null)
            {
                logCache = new RegistryEditor(cosAction);
                logCache.DisconnectDomain = this;
            }

            PdfCosDictionary mkEntry = addressPosition[PdfNames.MK] as PdfCosDictionary;
            if (mkEntry != null)
            {
                PdfCosStream cosStream = mkEntry[PdfNames.I] as PdfCosStream;
                if (cosStream != null)
                {
                    // A stream found at /MK /I becomes the placeholder, so reading Placeholder
                    // returns it without regenerating anything.
                    activeFilter = new PdfFormXObject(cosStream);
                }
            }

            if (this.appearance != null)
            {
                // A stored appearance is treated as not generated, so UpdateAppearance only
                // adjusts its matrix instead of redrawing it.
                this.isStandardAppearance = false;
            }
        }

        public string Title
        {
            get
            {
                return this.AnnotationDictionary.DeployRegistry("/T", "");
            }

            set
            {
                if (value != null)
                {
                    this.AnnotationDictionary[PdfNames.T] = new PdfCosString(value);
                }
                else
                {
                    // Assigning null removes /T rather than storing an empty string.
                    this.AnnotationDictionary[PdfNames.T] = null;
                }
            }
        }

        public byte[] MoviePayload
        {
            get
            {
                byte[] data = null;
                if (logCache != null)
                {
                    data = logCache.EnableBookmark.DeleteBuilder.DisconnectOutline.DisconnectOutline.ExtractProcess.BatchBuildIcon;
                }

                return data;
            }

            set
            {
                if (value == null)
                {
                    // Null is rejected even when there is no action, in which case a non-null
                    // value is simply ignored.
                    throw new ArgumentNullException("MoviePayload", "MoviePayload cannot be null.");
                }

                if (logCache != null)
                {
                    logCache.EnableBookmark.DeleteBuilder.DisconnectOutline.DisconnectOutline.ExtractProcess.BatchBuildIcon = value;
                }
            }
        }

        public string MovieFile
        {
            get
            {
                string filePath = "";
                if (logCache != null)
                {
                    filePath = logCache.EnableBookmark.DeleteBuilder.DisconnectOutline.ExtractProcess;
                }

                return filePath;
            }

            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("MovieFile", "MovieFile cannot be null or empty.");
                }

                if (logCache != null)
                {
                    // Only the file name is kept, so "C:\media\clip.mp4" is stored as "clip.mp4".
                    string fileName = System.IO.Path.GetFileName(value);
                    // The same name is written to three places in the chain, while the getter
                    // reads back only this first one.
                    logCache.EnableBookmark.DeleteBuilder.DisconnectOutline.ExtractProcess = fileName;
                    logCache.EnableBookmark.ExtractProcess = fileName;
                    logCache.EnableBookmark.DeleteBuilder.ExtractProcess = fileName;
                }
            }
        }

        public string MimeType
        {
            get
            {
                string mime = null;
                if (logCache != null)
                {
                    mime = logCache.EnableBookmark.DeleteBuilder.DisconnectOutline.DisconnectOutline.ExtractProcess.ExtractProcess;
                }

                return mime;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("MimeType", "MimeType cannot be null or empty.");
                }

                if (logCache != null)
                {
                    // The type is written to two places in the chain, and the getter reads only
                    // the deeper one.
                    logCache.EnableBookmark.DeleteBuilder.DeleteBuilder = value;
                    logCache.EnableBookmark.DeleteBuilder.DisconnectOutline.DisconnectOutline.ExtractProcess.ExtractProcess = value;
                }
            }
        }

        public PdfFormXObject Placeholder
        {
            get
            {
                return activeFilter;
            }

            set
            {
                // Only a different reference is acted on, so assigning the same form again does
                // not trigger regeneration.
                if (activeFilter != value)
                {
                    activeFilter = value;

                    if (activeFilter != null)
                    {
                        PdfCosDictionary mkEntry = this.AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                        if (mkEntry == null)
                        {
                            // /MK is created on demand when the first placeholder is set.
                            mkEntry = new PdfCosDictionary();
                            this.AnnotationDictionary[PdfNames.MK] = mkEntry;
                        }

                        mkEntry[PdfNames.I] = activeFilter.ContentStreamContainer;
                    }
                    else
                    {
                        PdfCosDictionary mkEntry = this.AnnotationDictionary[PdfNames.MK] as PdfCosDictionary;
                        if (mkEntry != null)
                        {
                            mkEntry[PdfNames.I] = null;
                            if (mkEntry.Count == 0)
                            {
                                // An /MK left empty after /I is removed is dropped altogether.
                                this.AnnotationDictionary[PdfNames.MK] = null;
                            }
                        }
                    }

                    // Setting a placeholder, or clearing it, replaces any loaded appearance with a
                    // generated one on this and every later update.
                    isStandardAppearance = true;
                    this.UpdateAppearance();
                }

            }
        }

        public bool ShowMoviePlayerUserInterface
        {
            get
            {
                bool show = false;
                if (logCache != null)
                {
                    show = logCache.EnableBookmark.DisconnectOutline;
                }

                return show;
            }

            set
            {
                if (logCache != null)
                {
                    logCache.EnableBookmark.DisconnectOutline = value;
                }
            }
        }

        public double Duration
        {
            get
            {
                // The value -1 is returned when there is no action to read from.
                double duration = -1;
                if (logCache != null)
                {
                    duration = logCache.EnableBookmark.SortGroup;
                }

                return duration;
            }

            set
            {
                if (logCache != null)
                {
                    logCache.EnableBookmark.SortGroup = value;
                }
            }
        }

        internal override void UpdateAppearance()
        {
            if (isStandardAppearance)
            {
                if (activeFilter != null)
                {
                    double width = 0;
                    double height = 0;

                    // The appearance size comes from DisableComponent, then from VisualRectangle,
                    // and is 0×0 if both are null.
                    if (this.DisableComponent != null)
                    {
                        width = this.DisableComponent.Width;
                        height = this.DisableComponent.Height;
                    }
                    else if (this.VisualRectangle != null)
                    {
                        width = this.VisualRectangle.Width;
                        height = this.VisualRectangle.Height;
                    }

                    PdfAnnotationAppearance appearance = new PdfAnnotationAppearance(width, height);
                    // The placeholder is stretched to the full appearance size, so its aspect
                    // ratio is not kept.
                    appearance.Graphics.DrawFormXObject(activeFilter, 0, 0, appearance.Width, appearance.Height);

                    this.NormalAppearance = appearance;
                }
                else  
                {
                    // Without a placeholder, a generated appearance is cleared rather than left
                    // stale.
                    this.NormalAppearance = null;
                }
            }
            else
            {
                // A loaded appearance keeps its content, and only its /Matrix is replaced with the
                // value from DisposeActivity.
                PdfCosArray matrix = this.DisposeActivity();
                this.appearance.ContentStreamContainer[PdfNames.Matrix] = matrix;
            }
        }
    }
}
