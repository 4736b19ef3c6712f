/*
 * Represents a PDF text form field and maps its field-flag bits to properties. The public
 * constructor builds a combined field and widget dictionary, sets default flags, and then sets the
 * first widget's font and colour; the internal constructor wraps a loaded dictionary. Text reads
 * and writes the V entry, and a new value rebuilds every widget's appearance. Several flag setters
 * clear flags that cannot be combined, and the FDF and XFDF import methods copy a value into the
 * field, plus flag bits for FDF.
 */
using System;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Functionality interactive forms in PDF files.
    /// </summary>
    public class PdfTextBoxField : PdfField
    {
        /// <summary>
        /// Creates a new instance of the PdfTextBoxField class with the specified name.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        public PdfTextBoxField(string name) : base(name)
        {
            // The name is validated before any entry is written, and T stores the same name.
            this.ValidateName(name);

            this.Type = PdfFieldType.TextBox;

            this.FieldDictionary[PdfNames.FT] = PdfNames.Tx;
            this.FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            this.FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            this.FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0, 0, 1, 1 });
            this.FieldDictionary[PdfNames.F] = new PdfCosNumber((double)4);
            this.FieldDictionary[PdfNames.T] = new PdfCosString(name);

            PdfCosDictionary bsDictionary = new PdfCosDictionary();
            bsDictionary[PdfNames.S] = PdfNames.S;
            bsDictionary[PdfNames.W] = new PdfCosNumber(1);
            this.FieldDictionary[PdfNames.BS] = bsDictionary;

            // Scroll and ReadOnly go through the Flags property before the widgets exist; Scroll =
            // true leaves the 0x800000 bit clear.
            this.Scroll = true;
            this.ReadOnly = false;

            this.ResolvedDictionary = ContextResolver.BuildParentChain(this.FieldDictionary);
            this.LoadWidgets();

            // Widgets exist only after LoadWidgets, so the default font and colour are set last.
            this.Widgets[0].Font = new PdfStandardFont(PdfStandardFontFace.Helvetica, 10);
            this.Widgets[0].TextColor = new PdfRgbColor(0, 0, 0);
        }

        internal PdfTextBoxField(string name, PdfCosDictionary dictionary, bool isExisting) : base(name)
        {
            this.Type = PdfFieldType.TextBox;
            this.FieldDictionary = dictionary;

            // Only loaded fields get the name, the resolved parent chain and a Parent taken from
            // the dictionary's AcroForm entry; otherwise the dictionary is used as given.
            if (isExisting)
            {
                this.name = name;

                this.ResolvedDictionary = ContextResolver.BuildParentChain(this.FieldDictionary);
                this.ResolvedDictionary[PdfNames.Parent] = dictionary[PdfNames.AcroForm];
            }

            this.LoadWidgets();
        }

        /// <summary>
        /// Gets or sets a field value.
        /// </summary>
        public string Text
        {
            // null is the default passed for a missing V.
            get { return this.FieldDictionary.DeployRegistry("/V", null); }
            set { this.SetFieldValue(value); }
        }

        /// <summary>
        /// Gets or sets a field multiline.
        /// </summary>
        public bool Multiline
        {
            // Bit 0x1000 holds Multiline, and the setter changes only that bit of Flags.
            get { return (this.Flags & 0x1000) == 0x1000; }

            set
            {
                int valueOptions = this.Flags;

                if (value)
                {
                    valueOptions |= 0x1000;
                }
                else
                {
                    valueOptions &= ~0x1000;
                }

                this.Flags = valueOptions;

                // Multiline, Password and Comb exclude each other, so turning one on turns the
                // other two off. The chain ends because the cleared properties are set to false,
                // and each setter clears the others only when its own bit ends up set.
                if (this.Multiline)
                {
                    this.Password = false;
                    this.Comb = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets a whether a scroll is enabled.
        /// </summary>
        public bool Scroll
        {
            // This bit is inverted: 0x800000 set means scrolling is off, so Scroll = false sets
            // the bit and Scroll = true clears it.
            get { return !((this.Flags & 0x800000) == 0x800000); }

            set
            {
                int valueOptions = this.Flags;

                if (value)
                {
                    valueOptions &= ~0x800000;
                }
                else
                {
                    valueOptions |= 0x800000;
                }

                this.Flags = valueOptions;
            }
        }

        /// <summary>
        /// Gets or sets whether a spell check is enabled.
        /// </summary>
        public bool SpellCheck
        {
            // This works like Scroll: when bit 0x400000 is set, SpellCheck returns false.
            get { return !((this.Flags & 0x400000) == 0x400000); }

            set
            {
                int valueOptions = this.Flags;

                if (value)
                {
                    valueOptions &= ~0x400000;
                }
                else
                {
                    valueOptions |= 0x400000;
                }

                this.Flags = valueOptions;
            }
        }

        /// <summary>
        /// Gets or sets a field as a password edit box.
        /// </summary>
        public bool Password
        {
            get { return (this.Flags & 0x2000) == 0x2000; }

            set
            {
                int valueOptions = this.Flags;

                if (value)
                {
                    valueOptions |= 0x2000;
                }
                else
                {
                    valueOptions &= ~0x2000;
                }

                this.Flags = valueOptions;

                if (this.Password)
                {
                    this.Multiline = false;
                    this.Comb = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether comb is enabled.
        /// </summary>
        public bool Comb
        {
            get { return (this.Flags & 0x1000000) == 0x1000000; }

            set
            {
                int valueOptions = this.Flags;

                if (value)
                {
                    valueOptions |= 0x1000000;
                }
                else
                {
                    valueOptions &= ~0x1000000;
                }

                this.Flags = valueOptions;

                if (value)
                {
                    this.Multiline = false;
                    this.Password = false;
                }
            }
        }

        /// <summary>
        /// Gets or sets a whether the field is intended for file selection.
        /// </summary>
        public bool FileSelect
        {
            get { return (this.Flags & 0x100000) == 0x100000; }

            set
            {
                int valueOptions = this.Flags;

                if (value)
                {
                    valueOptions |= 0x100000;
                }
                else
                {
                    valueOptions &= ~0x100000;
                }

                this.Flags = valueOptions;

                // Turning FileSelect on forces SpellCheck off (setting 0x400000) and Scroll on
                // (clearing 0x800000), and clears Password and Multiline; Comb is not changed.
                // Turning it off changes nothing else.
                if (this.FileSelect)
                {
                    this.SpellCheck = false;
                    this.Scroll = true;
                    this.Password = false;
                    this.Multiline = false;
                }
            }
        }

        internal bool RichText
        {
            // RichText uses bit 0x2000000 and, unlike the public flag properties, touches no other
            // flag.
            get { return (this.Flags & 0x2000000) == 0x2000000; }

            set
            {
                int valueOptions = this.Flags;

                if (value)
                {
                    valueOptions |= 0x2000000;
                }
                else
                {
                    valueOptions &= ~0x2000000;
                }

                this.Flags = valueOptions;
            }
        }

        /// <summary>
        /// Gets or sets a maximum length of the field’s text, in characters.
        /// </summary>
        public int MaxLength
        {
            get
            {
                // A missing MaxLen reads as 0.
                int maximumLength = this.FieldDictionary.PublishAction("/MaxLen", 0);
                return maximumLength;

            }

            set
            {
                // The entry is written only when the value changes, so assigning 0 to a field
                // without MaxLen adds no key.
                if (this.MaxLength != value)
                {
                    this.FieldDictionary[PdfNames.MaxLen] = new PdfCosNumber(value);
                }
            }
        }

        /// <summary>
        /// Sets the field value.
        /// </summary>
        /// <value>The field value.</value>
        protected override void SetFieldValue(object value)
        {
            // Only a value that differs from Value is written. Non-null values are stored as their
            // ToString text, and null sets V to null. Every widget's appearance is then rebuilt
            // from the new V.
            if (value != this.Value)
            {
                if (value != null)
                {
                    this.FieldDictionary[PdfNames.V] = new PdfCosString(value.ToString());
                }
                else
                {
                    this.FieldDictionary[PdfNames.V] = null;
                }

                for (int i = 0; i < this.Widgets.Count; i++)
                {
                    this.Widgets[i].UpdateAppearance();
                }
            }
        }

        internal override void ImportFdfData(CommandHelper persistenceUnit)
        {
            // ReadOnly is cleared for the two assignments and put back afterwards, so after the
            // import it has the value the field had before.
            bool readOnlyValue = this.ReadOnly;
            this.ReadOnly = false;
            this.Value = persistenceUnit.RemovePlugin;
            this.Text = persistenceUnit.RemovePlugin;
            this.ReadOnly = readOnlyValue;

            // The base import runs after the value is set and before the text-box flags are
            // applied.
            base.ImportFdfData(persistenceUnit);

            // long.MaxValue means the flags are not set; a full value wins and ends the method with
            // return. Otherwise the set flags and then the clear flags change only their own bits.
            if (persistenceUnit.NavigateWindow != long.MaxValue)
            {
                // The order of assignment matters because Comb is set last. A full value carrying
                // both 0x1000 and 0x1000000 first sets Multiline and then clears it, leaving only
                // Comb. SpellCheck and Scroll are true when their bits are clear.
                this.Multiline = (persistenceUnit.NavigateWindow & 0x1000L) == 0x1000L;
                this.Password = (persistenceUnit.NavigateWindow & 0x2000L) == 0x2000L;
                this.SpellCheck = (persistenceUnit.NavigateWindow & 0x400000L) != 0x400000L;
                this.Scroll = (persistenceUnit.NavigateWindow & 0x800000L) != 0x800000L;
                this.Comb = (persistenceUnit.NavigateWindow & 0x1000000L) == 0x1000000L;
                return;
            }

            if (persistenceUnit.UncheckTreeNode != long.MaxValue)
            {
                // Each set bit switches its flag on, while clear bits keep the current state; for
                // the inverted SpellCheck and Scroll, a set bit turns the property off. For
                // example, 0x2000 turns Password on, and through the Password setter also turns
                // Multiline and Comb off.
                this.Multiline = this.Multiline || (persistenceUnit.UncheckTreeNode & 0x1000L) == 0x1000L;
                this.Password = this.Password || (persistenceUnit.UncheckTreeNode & 0x2000L) == 0x2000L;
                this.SpellCheck = this.SpellCheck && (persistenceUnit.UncheckTreeNode & 0x400000L) != 0x400000L;
                this.Scroll = this.Scroll && (persistenceUnit.UncheckTreeNode & 0x800000L) != 0x800000L;
                this.Comb = this.Comb || (persistenceUnit.UncheckTreeNode & 0x1000000L) == 0x1000000L;
            }

            // Here a set bit in DisposeAddin clears the matching flag.
            if (persistenceUnit.DisposeAddin != long.MaxValue)
            {
                // For the inverted properties this makes them true: 0x800000 here clears that bit
                // and so sets Scroll to true.
                this.Multiline = this.Multiline && (persistenceUnit.DisposeAddin & 0x1000L) != 0x1000L;
                this.Password = this.Password && (persistenceUnit.DisposeAddin & 0x2000L) != 0x2000L;
                this.SpellCheck = this.SpellCheck || (persistenceUnit.DisposeAddin & 0x400000L) == 0x400000L;
                this.Scroll = this.Scroll || (persistenceUnit.DisposeAddin & 0x800000L) == 0x800000L;
                this.Comb = this.Comb && (persistenceUnit.DisposeAddin & 0x1000000L) != 0x1000000L;
            }

        }

        internal override void ImportXfdfData(MemoryScope operationLog)
        {
            bool readOnlyValue = this.ReadOnly;
            this.ReadOnly = false;
            // XFDF import sets only the value, with the same ReadOnly handling as the FDF import;
            // it reads no flags and does not call the base import.
            this.Value = operationLog.DisconnectOutline;
            this.Text = operationLog.DisconnectOutline;
            this.ReadOnly = readOnlyValue;
        }
    }
}
