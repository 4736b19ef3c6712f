/*
 * Represents a PDF signature form field whose single dictionary holds both field and widget
 * entries. The public constructor builds that dictionary from scratch. The internal one wraps a
 * loaded dictionary and turns its Lock entry into a lock action and its V entry, for three known
 * SubFilter values, into a computed signature. Setting Signature or LockFieldAction writes the
 * matching dictionary entry back, and Signature also regenerates the first widget's appearance
 * through CreateAppearance.
 */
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
        /// <summary>
        /// Kept in step with the V entry by the Signature setter. It is null when the field is
        /// unsigned or when V has another SubFilter.
        /// </summary>
        private PdfBaseDigitalSignature signature;
        /// <summary>
        /// Kept in step with the Lock entry by the LockFieldAction setter.
        /// </summary>
        private PdfSignatureLockFieldAction lockFieldAction;

        /// <summary>
        /// Initialisiert eine neue Instanz der PdfSignatureField-Klasse.
        /// </summary>
        /// <param name="name">Der Name des Formularfeldes.</param>
        public PdfSignatureField(string name) : base(name)
        {
            this.ValidateName(name);

            this.Type = PdfFieldType.Signature;

            // Field keys and widget annotation keys go into the same dictionary: FT and T describe
            // the field, while Type, Subtype, Rect, F and BS describe the annotation.
            this.FieldDictionary[PdfNames.FT] = PdfNames.Sig;
            this.FieldDictionary[PdfNames.T] = new PdfCosString(name);
            this.FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            this.FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            this.FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            this.FieldDictionary[PdfNames.F] = new PdfCosNumber((double)4);

            PdfCosDictionary borderStyle = new PdfCosDictionary();
            borderStyle[PdfNames.S] = PdfNames.S;
            borderStyle[PdfNames.W] = new PdfCosNumber(1);
            this.FieldDictionary[PdfNames.BS] = borderStyle;

            // The widget is built from the same dictionary, so it must exist before LoadWidgets
            // runs.
            this.ResolvedDictionary = ContextResolver.BuildParentChain(this.FieldDictionary);
            this.LoadWidgets();
        }

        /// <summary>
        /// Creates a new instance of PdfSignatureField from an existing source object.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        internal PdfSignatureField(string name, PdfCosDictionary dictionary, bool isExisting) : base(name)
        {
            this.Type = PdfFieldType.Signature;
            this.FieldDictionary = dictionary;

            // Unlike the public constructor, this one adds no name validation and no default
            // entries; the loaded dictionary is used as it is, and only loaded fields get a
            // resolved parent chain.
            PdfCosDictionary lockDictionary = this.FieldDictionary[PdfNames.Lock] as PdfCosDictionary;

            if (lockDictionary != null)
            {
                this.lockFieldAction = new PdfSignatureLockFieldAction(lockDictionary);
            }

            if (isExisting)
            {
                this.ResolvedDictionary = ContextResolver.BuildParentChain(this.FieldDictionary);
            }

            PdfCosDictionary sigVDictionary = this.FieldDictionary[PdfNames.V] as PdfCosDictionary;

            if (sigVDictionary != null)
            {
                string subFilterString = sigVDictionary.GetKeyValueAsString(PdfNames.SubFilter, string.Empty);

                // SubFilter is compared with its leading slash. Any other value, or a missing
                // SubFilter, leaves signature null.
                if (subFilterString == "/adbe.pkcs7.detached" ||
                    subFilterString == "/adbe.pkcs7.sha1" ||
                    subFilterString == "/ETSI.CAdES.detached")
                {
                    this.signature = new PdfComputedDigitalSignature(sigVDictionary);
                }
            }

            this.LoadWidgets();
        }

        /// <summary>
        /// Gets or sets a digital signature.
        /// </summary>
        public PdfBaseDigitalSignature Signature
        {
            get { return this.signature; }

            set
            {
                this.signature = value;

                // Assigning null sets V to null; otherwise the signature's SortGroup dictionary
                // becomes V. The appearance is rebuilt in both cases.
                if (this.signature == null)
                {
                    this.FieldDictionary[PdfNames.V] = null;
                }
                else
                {
                    this.FieldDictionary[PdfNames.V] = this.signature.SortGroup;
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
                this.lockFieldAction = value;

                // Unlike Signature, changing the lock does not rebuild any appearance.
                if (this.lockFieldAction == null)
                {
                    this.FieldDictionary[PdfNames.Lock] = null;
                }
                else
                {
                    this.FieldDictionary[PdfNames.Lock] = this.lockFieldAction.LockDictionary;
                }
            }
        }

        /// <summary>
        /// Create appearance of the signature.
        /// </summary>
        protected internal override void CreateAppearance()
        {
            // Only the first widget is refreshed. Without a signature its normal appearance is
            // cleared; with one, PdfSignatureWidget.UpdateAppearance redraws it from the
            // signature's details.
            PdfSignatureWidget widget = this.Widgets[0] as PdfSignatureWidget;

            if (this.signature == null)
            {
                widget.NormalAppearance = null;
            }
            else
            {
                widget.UpdateAppearance();
            }
        }
    }
}
