// Missing from the shipped part: written for the build from its callers.
using Mivoza.Pdf.Core;
using Mivoza.Pdf.Core.Cos;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Forms
{
    /// <summary>
    /// A choice field shown as a drop-down list (/Ch with the combo flag). Items, selection and
    /// value come from PdfListField, as for the list box.
    /// </summary>
    public partial class PdfComboBoxField : global::Mivoza.Pdf.Forms.PdfListField
    {
        /// <summary>Wraps a combo box field read from a file, in the list box's order of loading.</summary>
        internal PdfComboBoxField(string fieldName, PdfCosDictionary fieldDictionary, bool assignName)
            : base(fieldName)
        {
            this.Type = PdfFieldType.ComboBox;

            if (!(fieldDictionary[PdfNames.Opt] is PdfCosArray))
            {
                fieldDictionary[PdfNames.Opt] = new PdfCosArray();
            }

            this.FieldDictionary = fieldDictionary;

            if (assignName)
            {
                this.name = fieldName;
                this.ResolvedDictionary = ContextResolver.BuildParentChain(this.FieldDictionary);
            }

            base.LoadWidgets();
            this.PopulateField();
        }
    }
}
