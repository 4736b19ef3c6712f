/*
 * Private helper types of KfiField_Form: a grid profile reference whose display name follows its
 * not-found flag, and int-backed enums with fixed values. Some enums have gaps in their values,
 * and some add alias members for the form's initialisers.
 */
namespace PriraTor.Desktop.Kfis.UI.WinForms
{
    internal partial class KfiField_Form: PriraTor.Desktop.UI.WinForms.FenveTia
    {
        /// <summary>
        /// DisplayName changes only through UpdateDisplayName, which the NotFound setter calls only
        /// when the flag really changes.
        /// </summary>
        private class GridProfileReference
        {
            private bool _notFound;

            public string Name { get; }

            public string Uid { get; }

            public bool NotFound
            {
                get { return _notFound; }
                set
                {
                    if (value != _notFound)
                    {
                        _notFound = value;
                        UpdateDisplayName();
                    }
                }
            }

            public string DisplayName { get; private set; } = string.Empty;

            public GridProfileReference(string name, string uid, bool not_found = false)
            {
                Name = name;
                Uid = uid;
                // Goes through the setter. With not_found true the flag changes from false and the
                // name is built there; with false the setter does nothing, so the call below
                // covers that case.
                NotFound = not_found;
                UpdateDisplayName();
            }

            private void UpdateDisplayName()
            {
                // E.g. Name "Invoices" gives "Invoices (not found)" while NotFound is true and
                // "Invoices" otherwise; a null Name gives " (not found)" or an empty string.
                DisplayName = Name + (NotFound ? " (not found)" : string.Empty);
            }
        }

        /// <summary>
        /// No_Barcode is 0, the enum's default value, so an unset field of this type reads as
        /// No_Barcode.
        /// </summary>
        private enum BarcodeTypeSelected : int
        {
            No_Barcode = 0,
            Document1_Barcode1 = 1,
            Document1_Barcode2 = 2,
            Document2_Barcode1 = 3,
            Document2_Barcode2 = 4,
            Batch1_Barcode1 = 5,
            Batch1_Barcode2 = 6,
        }

        private enum FieldDataType_Enum : int
        {
            AlphaNumeric_DataType = 0,
            Numeric_DataType = 1,
            Date_DataType = 2,
            Grid_DataType = 3,
        }

        private enum RecognitionMode_Enum : int
        {
            /// <summary>
            /// None_Mode and the alias None share 0, so they compare equal, and ToString of 0 may
            /// return either name.
            /// </summary>
            None_Mode = 0,
            BCR_Mode = 1,
            ICR_Mode = 2,
            OCR_Mode = 3,
            Discovery_Mode = 4,
            OMR_Mode = 5,
            MICR_Mode = 6,
            LineMark_Mode = 7,
            // The name the form's field initialiser uses.
            None = None_Mode,
        }

        /// <summary>
        /// The values skip 4 and 10 to 13, so they aren't contiguous positions; None at -1 lies
        /// outside every other value.
        /// </summary>
        private enum SelectedTabBackwardsCompatibility_Enum : int
        {
            Format_Tab = 0,
            Value_Tab = 1,
            Zone_Tab = 2,
            Recognition_Tab = 3,
            Enhancement_Tab = 5,
            Processing_Tab = 6,
            Output_Tab = 7,
            Automation_Tab = 8,
            Plugin_Tab = 9,
            WebDav_Tab = 14,
            Test_Tab = 15,
            AlternativeEDRMS_Tab = 16,
            GridSettings_Tab = 17,
            Exception_Tab = 18,
            Action_Tab = 19,
            // No tab selected yet (the form's field initialiser).
            None = -1,
        }

        /// <summary>
        /// The first five members are single bits. SZ_AllCharactersCS contains all of them, while
        /// SZ_CurrencyCS shares no bit with any of them.
        /// </summary>
        private enum SmartZoneCharacterSetTypes_Enum : int
        {
            SZ_LowerCaseAlphaCS = 1,
            SZ_UpperCaseAlphaCS = 2,
            SZ_DigitsCS = 4,
            SZ_PunctuationCS = 8,
            SZ_ArithmeticSymbols = 32,
            SZ_AllCharactersCS = 255,
            SZ_CurrencyCS = 272,
        }
    }
}
