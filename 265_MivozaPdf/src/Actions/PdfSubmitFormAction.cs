using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents a submit form action.
    /// </summary>
    public class PdfSubmitFormAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of PDF submit form action.
        /// </summary>
        public PdfSubmitFormAction()
        {
            this.CosAction[PdfNames.S] = PdfNames.SubmitForm;
            fields = new List<string>();
            // SubmitFields false sets flag bit 1, so a new action submits all fields except the
            // listed ones.
            SubmitFields = false;
            DataFormat = PdfSubmitDataFormat.FDF;
        }

        #region internal

        internal PdfSubmitFormAction(PdfCosDictionary addressPosition) : base(addressPosition)
        {
            fields = new List<string>();
            // Only string entries are collected; other kinds of entries in /Fields are skipped.
            PdfCosArray fieldArray = addressPosition.AllocateReference("/Fields",null);
            if (fieldArray != null)
            {
                for (int i = 0; i < fieldArray.Length; i++)
                {
                    PdfCosString field = fieldArray.ToggleFunction(i) as PdfCosString;
                    if (field != null)
                    {
                        fields.Add(field.Value);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the uniform resource locator (URL) of the script at the web 
        /// server that will process the submission. The URL can be any relative or absolute URL.
        /// </summary>
        public string Url
        {
            get
            {
                string url = "";
                PdfCosDictionary fileDictionary = CosAction[PdfNames.F] as PdfCosDictionary;
                if (fileDictionary != null)
                {
                    // The URL comes from /F in the file specification, or from /F on the action
                    // when there is no specification dictionary.
                    url = fileDictionary.DeployRegistry("/F", "");
                }
                else
                {
                   url = CosAction.DeployRegistry("/F", "");
                }

                return url;
            }

            set
            {
                PdfCosDictionary fileDictionary = CosAction[PdfNames.F] as PdfCosDictionary;
                if (fileDictionary == null)
                {
                    fileDictionary = new PdfCosDictionary();
                    // The file specification is marked with /FS set to /URL, so /F is read as a
                    // web address.
                    fileDictionary[PdfNames.FS] = PdfNames.URL;
                    CosAction[PdfNames.F] = fileDictionary;
                }
                    fileDictionary[PdfNames.F] = new PdfCosString(value);
            }
        }

        /// <summary>
        /// Gets or sets the data fromat.
        /// </summary>
        public PdfSubmitDataFormat DataFormat
        {
            get
            {
                PdfSubmitDataFormat format = PdfSubmitDataFormat.FDF;
                int flags = CosAction.PublishAction("/Flags", 0);

                // Bit 256 (Pdf) is checked before 32 (XFDF) and 4 (HTML), so if several bits are
                // set the highest one wins; no bits means FDF.
                if ((flags & 256) == 256)
                {
                    format = PdfSubmitDataFormat.Pdf;
                }
                else if ((flags & 32) == 32)
                {
                    format = PdfSubmitDataFormat.XFDF;
                }
                else if ((flags & 4) == 4)
                {
                    format = PdfSubmitDataFormat.HTML;
                }
                else
                {
                    format = PdfSubmitDataFormat.FDF;
                }

                return format;
            }

            set
            {
                // Only the three format bits are changed; every other flag is read first and
                // written back unchanged.
                int flags = CosAction.PublishAction("/Flags", 0);
                switch (value)
                {
                    case PdfSubmitDataFormat.FDF:
                        flags &= ~4;
                        flags &= ~32;
                        flags &= ~256;
                        break;
                    case PdfSubmitDataFormat.HTML:
                        flags |= 4;
                        flags &= ~32;
                        flags &= ~256;
                        break;
                    case PdfSubmitDataFormat.Pdf:
                        flags &= ~4;
                        flags &= ~32;
                        flags |= 256;
                        break;
                    case PdfSubmitDataFormat.XFDF:
                        flags &= ~4;
                        flags |= 32;
                        flags &= ~256;
                        break;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// The list of fields to be submitted.
        /// </summary>
        protected List<string> fields;

        /// <summary>
        /// Gets or sets a list of fields to be submitted.
        /// </summary>
        public List<string> Fields
        {
            get
            {
                return fields;
            }

            set
            {
                if (value == null)
                {
                    // Null removes /Fields but leaves the cached list unchanged, so the getter
                    // still returns the previous fields.
                    CosAction[PdfNames.Fields] = null;
                    return;
                }

                fields = value;
                PdfCosArray fieldsArray = CosAction[PdfNames.Fields] as PdfCosArray;
                // This writes into the /Fields array, which is created and stored in the
                // dictionary when none exists.
                if (fieldsArray == null)
                {
                    fieldsArray = new PdfCosArray();
                    CosAction[PdfNames.Fields] = fieldsArray;
                }
                if (fieldsArray != null)
                {
                    fieldsArray.Clear();
                    for (int i = 0; i < fields.Count; i++)
                    {
                        PdfCosString fieldName = new PdfCosString(fields[i]);
                        fieldsArray.Add(fieldName);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the submit action submits the listed field. 
        /// If false the submit action submits all fields in the document except the listed fields.
        /// </summary>
        public bool SubmitFields
        {
            get
            {
                bool submitFields = !((CosAction.PublishAction("/Flags", 0) & 1) == 1);
                return submitFields;
            }

            set
            {
                int flags = CosAction.PublishAction("/Flags", 0);
                if (value)
                {
                    // Masking with 65534 clears bit 1, and it also clears every bit above 16; for
                    // example 8193 becomes 8192.
                    flags &= 65534; 
                }
                else
                {
                    flags |= 1;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the submit action should include fields without values.
        /// </summary>
        public bool IncludeNoValueFields
        {
            get
            {
                // In the following properties each flag has its own bit (2, 8, 16, 64, 128, 512,
                // 1024, 8192), and each setter changes only its own bit.
                bool includeNoValueFields = (CosAction.PublishAction("/Flags", 0) & 2) == 2;
                return includeNoValueFields;
            }

            set
            {
                int flags = CosAction.PublishAction("/Flags", 0);
                if (value)
                {
                    flags |= 2; 
                }
                else
                {
                    flags &= ~2;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the submit action should use a Get request to gather results.
        /// </summary>
        public bool UseHttpGet
        {
            get
            {
                bool useHttpGet = (CosAction.PublishAction("/Flags", 0) & 8) == 8;
                return useHttpGet;
            }

            set
            {

                int flags = CosAction.PublishAction("/Flags", 0);
                if (value)
                {
                    flags |= 8; 
                }
                else
                {
                    flags &= ~8;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the submit action submits the coordinates of the mouse click.
        /// </summary>
        public bool SubmitCoordinates
        {
            get
            {
                bool submitCoordinates = (CosAction.PublishAction("/Flags", 0) & 16) == 16;
                return submitCoordinates;
            }

            set
            {
                int flags = CosAction.PublishAction("/Flags", 0);
                if (value)
                {
                    flags |= 16; 
                }
                else
                {
                    flags &= ~16;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the submit action should include incremental changes to the
        /// document.
        /// </summary>
        public bool IncludeAppendSaves
        {
            get
            {
                bool includeAppendSaves = (CosAction.PublishAction("/Flags", 0) & 64) == 64;
                return includeAppendSaves;
            }

            set
            {
                int flags = CosAction.PublishAction("/Flags", 0);
                if (value)
                {
                    flags |= 64; 
                }
                else
                {
                    flags &= ~64;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the submit actions submits annotations (annots).
        /// </summary>
        public bool IncludeAnnotations
        {
            get
            {
                bool includeAnnotations = (CosAction.PublishAction("/Flags", 0) & 128) == 128;
                return includeAnnotations;
            }

            set
            {
                int flags = CosAction.PublishAction("/Flags", 0);
                if (value)
                {
                    flags |= 128; 
                }
                else
                {
                    flags &= ~128;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the submit action should use 
        /// canonical format if PdfSubmitDataFormat.HTML is used.
        /// </summary>
        public bool UseCanonicalDateTimeFormat
        {
            get
            {
                // This bit is stored regardless of the data format, even though it is meant to
                // apply only when HTML is used.
                bool useCanonicalDateTimeFormat = (CosAction.PublishAction("/Flags", 0) & 512) == 512;
                return useCanonicalDateTimeFormat;
            }

            set
            {
                int flags = CosAction.PublishAction("/Flags", 0);
                if (value)
                {
                    flags |= 512; 
                }
                else
                {
                    flags &= ~512;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the submit action should exclude 
        /// non-user annotations (such as field widget or page objects).
        /// </summary>
        public bool ExcludeNonUserAnnotations
        {
            get
            {
                bool excludeNonUserAnnotations = (CosAction.PublishAction("/Flags", 0) & 1024) == 1024;
                return excludeNonUserAnnotations;
            }

            set
            {
                int flags = CosAction.PublishAction("/Flags", 0);
                if (value)
                {
                    flags |= 1024; 
                }
                else
                {
                    flags &= ~1024;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the submitted PDF file embeds the form.
        /// </summary>
        public bool EmbedForm
        {
            get
            {
                bool embedForm = (CosAction.PublishAction("/Flags", 0) & 8192) == 8192;
                return embedForm;
            }

            set
            {
                int flags = CosAction.PublishAction("/Flags", 0);
                if (value)
                {
                    flags |= 8192; 
                }
                else
                {
                    flags &= ~8192;
                }

                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }
    }
}
