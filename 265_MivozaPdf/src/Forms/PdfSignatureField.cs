using System;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.DigitalSignatures;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Interaktive Formularfunktionalität in PDF-Dateien.
    /// </summary>
    public class PdfSignatureField : PdfField
    {
        private PdfBaseDigitalSignature signature;
        private PdfSignatureLockFieldAction lockFieldAction;

        /// <summary>
        /// Initialisiert eine neue Instanz der PdfSignatureField-Klasse.
        /// </summary>
        /// <param name="name">Der Name des Formularfeldes.</param>
        public PdfSignatureField(string name) : base(name)
        {
            // The new field and its only widget share one dictionary, so field and annotation keys
            // are set side by side.
            this.ShowAddin(name);

            this.Type = PdfFieldType.Signature;

            this.DisposeAddin[PdfNames.FT] = PdfNames.Sig;
            this.DisposeAddin[PdfNames.T] = new PdfCosString(name);
            this.DisposeAddin[PdfNames.Type] = PdfNames.Annot;
            this.DisposeAddin[PdfNames.Subtype] = PdfNames.Widget;
            this.DisposeAddin[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            // Flag 4 is the Print bit.
            this.DisposeAddin[PdfNames.F] = new PdfCosNumber((double)4);

            PdfCosDictionary borderStyle = new PdfCosDictionary();
            // Solid border style, 1 point wide.
            borderStyle[PdfNames.S] = PdfNames.S;
            borderStyle[PdfNames.W] = new PdfCosNumber(1);
            this.DisposeAddin[PdfNames.BS] = borderStyle;

            // The widget is built from the same dictionary, so it must exist before SortDrive
            // runs.
            this.SortAspect = ContextResolver.SortGroup(this.DisposeAddin);
            this.SortDrive();
        }

        /// <summary>
        /// Creates a new instance of PdfSignatureField from an existing source object.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        internal PdfSignatureField(string name, PdfCosDictionary dictionary, bool isExisting) : base(name)
        {
            this.Type = PdfFieldType.Signature;
            this.DisposeAddin = dictionary;

            // A /Lock entry that is not a dictionary is ignored and leaves no lock action.
            PdfCosDictionary lockDictionary = this.DisposeAddin[PdfNames.Lock] as PdfCosDictionary;

            if (lockDictionary != null)
            {
                this.lockFieldAction = new PdfSignatureLockFieldAction(lockDictionary);
            }

            if (isExisting)
            {
                this.SortAspect = ContextResolver.SortGroup(this.DisposeAddin);
            }

            // Only these three subfilters give a parsed signature; any other /V value leaves
            // Signature null but stays in the dictionary.
            PdfCosDictionary sigVDictionary = this.DisposeAddin[PdfNames.V] as PdfCosDictionary;

            if (sigVDictionary != null)
            {
                string subFilterString = sigVDictionary.GetKeyValueAsString(PdfNames.SubFilter, string.Empty);

                if (subFilterString == "/adbe.pkcs7.detached" ||
                    subFilterString == "/adbe.pkcs7.sha1" ||
                    subFilterString == "/ETSI.CAdES.detached")
                {
                    this.signature = new PdfComputedDigitalSignature(sigVDictionary);
                }
            }

            this.SortDrive();
        }

        /// <summary>
        /// Gets or sets a digital signature.
        /// </summary>
        public PdfBaseDigitalSignature Signature
        {
            get { return this.signature; }

            set
            {
                // Setting null removes /V and clears the widget's appearance; a signature both
                // writes /V and redraws.
                this.signature = value;

                if (this.signature == null)
                {
                    this.DisposeAddin[PdfNames.V] = null;
                }
                else
                {
                    this.DisposeAddin[PdfNames.V] = this.signature.SortGroup;
                }

                this.CreateAppearance();
            }
        }

        /// <summary>
        /// Gets or sets a signature field lock.
        /// </summary>
        public PdfSignatureLockFieldAction LockFieldAction
        {
            get { return this.lockFieldAction; }

            set
            {
                // The lock action shares its dictionary with this field, so later changes to it
                // show up in /Lock with no further set.
                this.lockFieldAction = value;

                if (this.lockFieldAction == null)
                {
                    this.DisposeAddin[PdfNames.Lock] = null;
                }
                else
                {
                    this.DisposeAddin[PdfNames.Lock] = this.lockFieldAction.LockDictionary;
                }
            }
        }

        /// <summary>
        /// Create appearance of the signature.
        /// </summary>
        protected internal override void CreateAppearance()
        {
            // Only the first widget is used; this throws if it is not a PdfSignatureWidget.
            PdfSignatureWidget widget = this.Widgets[0] as PdfSignatureWidget;

            if (this.signature == null)
            {
                widget.NormalAppearance = null;
            }
            else
            {
                widget.AllocateReference();
            }
        }
    }
}
