using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using System;
using System.Collections.Generic;

namespace Mivoza.Pdf.Actions
{
    /// <summary>
    /// Represents a reset form action.
    /// </summary>
    public class PdfResetFormAction : PdfAction
    {
        /// <summary>
        /// Initializes new instance of PDF reset form action.
        /// </summary>
        public PdfResetFormAction()
        {
            // Marks the dictionary as a reset form action; a new action starts with an empty field
            // list and no /Fields array.
            this.CosAction[PdfNames.S] = PdfNames.ResetForm;
            fields = new List<string>();
        }

        #region internal

        internal PdfResetFormAction(PdfCosDictionary addressPosition) : base(addressPosition)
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
        /// The list of fields to be resetted.
        /// </summary>
        protected List<string> fields;

        /// <summary>
        /// Gets or sets a list of fields to be resetted.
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
                if (fieldsArray == null)
                {
                    fieldsArray = new PdfCosArray();
                    CosAction[PdfNames.Fields] = fieldsArray;
                }
                // This writes the list into the /Fields array, which is created and stored in the
                // dictionary when none exists.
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
        /// Gets or sets a value indicating whether the reset action resetsthe listed field.
        /// </summary>
        public bool ResetFields
        {
            get
            {
                // Flag bit 1 set means every field except those listed; clear means only the
                // listed fields.
                bool resetFields = !((CosAction.PublishAction("/Flags", 0) & 1) == 1);
                return resetFields;
            }

            set
            {
                // All other flag bits are replaced, because the value written is exactly 0 or 1.
                int flags = value ? 0 : 1;
                CosAction[PdfNames.Flags] = new PdfCosNumber(flags);
            }
        }
    }
}
