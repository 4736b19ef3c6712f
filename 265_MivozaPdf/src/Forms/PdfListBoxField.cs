/*
 * Builds a list box form field in one of two ways: new, with a merged field-and-widget dictionary
 * and a default Helvetica 10 black font, or around an existing dictionary from a document, whose
 * items and selection PopulateField then loads. The multi-select setting is one bit of the
 * inherited Flags. FDF import maps incoming values to item indexes and then merges the Sort and
 * CommitOnSelectionChange bits.
 */
using System;
using System.Collections.Generic;
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// Provides a list of selectable items. 
    /// </summary>
    public class PdfListBoxField : PdfListField
    {
        /// <summary>
        /// Creates a new instance of the list box field.
        /// </summary>
        /// <param name="name">The name of the field.</param>
        public PdfListBoxField(string name)
            : base(name)
        {
            ValidateName(name);
            this.Type = PdfFieldType.ListBox;

            // One dictionary serves as both the choice field and its widget annotation, so field
            // keys and annotation keys are written side by side.
            this.FieldDictionary[PdfNames.FT] = PdfNames.Ch;
            this.FieldDictionary[PdfNames.Type] = PdfNames.Annot;
            this.FieldDictionary[PdfNames.Subtype] = PdfNames.Widget;
            // A unit-size placeholder rectangle at the origin.
            this.FieldDictionary[PdfNames.Rect] = new PdfCosArray(new double[] { 0.0, 0.0, 1.0, 1.0 });
            this.FieldDictionary[PdfNames.F] = new PdfCosNumber(4);
            this.FieldDictionary[PdfNames.T] = new PdfCosString(name);
            // An empty Opt array must exist before any item is added, because the item collection
            // inserts into it without a null check.
            this.FieldDictionary[PdfNames.Opt] = new PdfCosArray();

            PdfCosDictionary bsDictionary = new PdfCosDictionary();
            bsDictionary[PdfNames.S] = PdfNames.S;
            bsDictionary[PdfNames.W] = new PdfCosNumber(1.0);
            this.FieldDictionary[PdfNames.BS] = bsDictionary;

            this.ResolvedDictionary = ContextResolver.BuildParentChain(this.FieldDictionary);
            
            base.LoadWidgets();

            // Widgets[0] assumes LoadWidgets produced at least one widget; UpdateAppearance later
            // reads this Font and TextColor for the DA string and the drawn text.
            this.Widgets[0].Font = new Graphics.PdfStandardFont(Graphics.PdfStandardFontFace.Helvetica, 10.0);
            this.Widgets[0].TextColor = new Graphics.PdfRgbColor(0, 0, 0);
        }

        internal PdfListBoxField(string fieldName, PdfCosDictionary fieldDictionary, bool assignName)
            : base(fieldName)
        {
            this.Type = PdfFieldType.ListBox;

            // Documents may omit Opt, so an empty array is stored to give the item collection and
            // PopulateField an array to work on.
            PdfCosArray optArray = fieldDictionary[PdfNames.Opt] as PdfCosArray;
            if (optArray == null)
            {
                optArray = new PdfCosArray();
                fieldDictionary[PdfNames.Opt] = optArray;
            }

            this.FieldDictionary = fieldDictionary;

            // The name is taken and the parent chain resolved only when assignName is true;
            // otherwise neither is set here.
            if (assignName == true )
            {
                this.name = fieldName;
                this.ResolvedDictionary = ContextResolver.BuildParentChain(this.FieldDictionary);
            }
            
            base.LoadWidgets();

            this.PopulateField();
        }

        /// <summary>
        /// Indicates wether the multiple selection is allowed.
        /// </summary>
        public bool MultiSelect
        {
            get
            {
                // Tests a single bit of Flags; the setter reads Flags, changes that bit and writes
                // the result back, so all other bits survive.
                return (this.Flags & 0x200000) == 0x200000;
            }

            set
            {
                int flags = this.Flags;

                if (value)
                {
                    flags |= 0x200000;
                }
                else
                {
                    flags &= ~0x200000;
                }

                this.Flags = flags;
            }
        }

        internal override void ImportFdfData(CommandHelper data)
        {
            // ReadOnly is lifted for the import because the ConnectPackage setter ignores writes
            // on read-only fields, and it is restored before the base import runs.
            bool readOnly = this.ReadOnly;
            this.ReadOnly = false;

            // With no value array, the single value is matched by item value. Otherwise each
            // incoming value is looked up and unknown ones are dropped, and the selection changes
            // only if at least one matched.
            if (data.ConnectDatabase == null)
            {
                this.ConnectPackage = data.RemovePlugin;
            }
            else
            {
                List<int> selectedIndexes = new List<int>();

                int itemIndex = -1;
                for (int i = 0; i < data.ConnectDatabase.Length; i++)
                {
                    itemIndex = this.queryCollection.IndexOfValue(data.ConnectDatabase[i]);
                    if (itemIndex != -1)
                    {
                        selectedIndexes.Add(itemIndex);
                    }
                }

                if (selectedIndexes.Count > 0)
                {
                    this.SelectedIndexes = selectedIndexes.ToArray();
                }
            }

            this.ReadOnly = readOnly;

            base.ImportFdfData(data);

            // long.MaxValue marks a flag word as absent. NavigateWindow replaces both bits and
            // returns, so DisposeAddin is not applied. Otherwise UncheckTreeNode can only set the
            // bits and DisposeAddin can only clear them. The masks are the same bits that Sort and
            // CommitOnSelectionChange test.
            if (data.NavigateWindow != long.MaxValue)
            {
                this.Sort = ((data.NavigateWindow & 524288) == 524288);
                this.CommitOnSelectionChange = ((data.NavigateWindow & 67108864) == 67108864);
                return;
            }
            else if (data.UncheckTreeNode != long.MaxValue)
            {
                this.Sort = this.Sort || ((data.UncheckTreeNode & 524288) == 524288);
                this.CommitOnSelectionChange = this.CommitOnSelectionChange || ((data.UncheckTreeNode & 67108864) == 67108864);
            }

            if (data.DisposeAddin != long.MaxValue)
            {
                this.Sort = this.Sort && !((data.DisposeAddin & 524288) == 524288);
                this.CommitOnSelectionChange = this.CommitOnSelectionChange && !((data.DisposeAddin & 67108864) == 67108864);
            }
        }
    }
}
