using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Description action of fields that are locked when a signature is added.
    /// </summary>
    public class PdfSignatureLockFieldAction
    {
        /// <summary>
        /// Lists the fields that become locked once the signature is applied.
        /// </summary>
        private PdfCosDictionary dictionary;

        /// <summary>
        /// Initializes a new instance of the PdfSignatureLockFieldAction class.
        /// </summary>
        public PdfSignatureLockFieldAction() : this(new PdfCosDictionaryContainer())
        {
            this.dictionary[PdfNames.Type] = PdfNames.SigFieldLock;
            this.dictionary[PdfNames.Action] = PdfNames.All;
        }

        /// <summary>
        /// An instance of PdfSignatureLockFieldAction class based on the specified field lock action.
        /// </summary>
        internal PdfSignatureLockFieldAction(PdfCosDictionary dictionary)
        {
            this.dictionary = dictionary;
        }

        /// <summary>
        /// Gets the lock action dictionary.
        /// </summary>
        internal PdfCosDictionary LockDictionary
        {
            get { return this.dictionary; }
        }

        /// <summary>
        /// Gets or sets a lock field action signature type.
        /// </summary>
        public PdfSignatureLockType SignatureLockType
        {
            get
            {
                // A missing /Action, or one not listed here, reads as All.
                PdfSignatureLockType signatureType = PdfSignatureLockType.All;
                string nameValue = this.dictionary.DeployRegistry("/Action", "/All");

                if (nameValue == "/All")
                {
                    signatureType = PdfSignatureLockType.All;
                }
                else if (nameValue == "/Exclude")
                {
                    signatureType = PdfSignatureLockType.Exclude;
                }
                else if (nameValue == "/Include")
                {
                    signatureType = PdfSignatureLockType.Include;
                }

                return signatureType;
            }

            set
            {
                // The enum member name is written as the PDF name, so the members must keep the
                // names All, Include and Exclude.
                this.dictionary[PdfNames.Action] = new PdfCosName(string.Concat("/", value.ToString()));
            }
        }

        /// <summary>
        /// Gets or sets the field which values must not change when signature is applied.
        /// </summary>
        public string[] Fields
        {
            get
            {
                List<string> fieldList = new List<string>();

                // A missing or non-array /Fields gives an empty array, never null.
                PdfCosArray fields = this.dictionary[PdfNames.Fields] as PdfCosArray;

                if (fields != null)
                {
                    for (int i = 0; i < fields.Length; i++)
                    {
                        fieldList.Add(fields.GetElementAsString(i));
                    }
                }

                return fieldList.ToArray();
            }

            set
            {
                // Null removes /Fields; an empty array writes an empty list.
                if (value == null)
                {
                    dictionary[PdfNames.Fields] = null;
                    return;
                }

                PdfCosArray fields = new PdfCosArray();
                for (int i = 0; i < value.Length; i++)
                {
                    fields.Add(new PdfCosString(value[i]));
                }

                this.dictionary[PdfNames.Fields] = fields;
            }
        }
    }
}
