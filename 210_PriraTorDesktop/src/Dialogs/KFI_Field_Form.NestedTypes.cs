using PriraTor.Desktop.Controls;

namespace PriraTor.Desktop.Dialogs
{
    internal partial class KFI_Field_Form : UI.WinForms.FenveTia
    {
        private class GridProfileReference
        {
            private bool _notFound;
            public string DisplayName { get; private set; }
            public string Name { get; }
            public string Uid { get; }
            public bool NotFound
            {
                get => _notFound;
                set
                {
                    if (value != _notFound)
                    {
                        _notFound = value;
                        UpdateDisplayName();
                    }
                }
            }

            public GridProfileReference(string name, string uid, bool not_found = false)
            {
                Name = name;
                Uid = uid;
                NotFound = not_found;
                UpdateDisplayName();
            }

            private void UpdateDisplayName()
            {
                DisplayName = Name + (NotFound ? " (not found)" : string.Empty);
            }
        }

        private enum BarcodeTypeSelected
        {
            No_Barcode,

            Document1_Barcode1,
            Document1_Barcode2,

            Document2_Barcode1,
            Document2_Barcode2,

            Batch1_Barcode1,
            Batch1_Barcode2
        }

        private enum FieldDataType_Enum
        {
            AlphaNumeric_DataType,
            Numeric_DataType,
            Date_DataType,
            Grid_DataType
        }

        private enum RecognitionMode_Enum
        {
            None_Mode,
            BCR_Mode,
            ICR_Mode,
            OCR_Mode,
            Discovery_Mode,
            OMR_Mode,
            MICR_Mode,
            LineMark_Mode
        }

        private enum SelectedTabBackwardsCompatibility_Enum
        {
            Format_Tab,
            Value_Tab,
            Zone_Tab,
            Recognition_Tab,
            Enhancement_Tab = 5,
            Processing_Tab,
            Output_Tab,
            Automation_Tab,
            Plugin_Tab,
            WebDav_Tab = 14,
            Test_Tab,
            AlternativeEDRMS_Tab,
            GridSettings_Tab,
            Exception_Tab,
            Action_Tab
        }

        private enum SmartZoneCharacterSetTypes_Enum
        {
            SZ_LowerCaseAlphaCS = 1,
            SZ_UpperCaseAlphaCS = 2,
            SZ_DigitsCS = 4,
            SZ_PunctuationCS = 8,
            SZ_ArithmeticSymbols = 32,
            SZ_AllCharactersCS = 255,
            SZ_CurrencyCS = 272
        }
    }
}
