/*
 * Reads typed values from a DataRow by column index with fallbacks, and declares the value type
 * that holds one barcode's print and layout settings. Each DataRowReader getter returns the
 * caller's default when the index is negative, the cell text is empty or unparsable, or the read
 * throws. Exceptions from the read are logged and not rethrown.
 */
using Drarivan.BarcodeXpressSdk;
using PriraTor.Desktop.UI.WinForms;
using Microsoft.Extensions.Logging;
using System;
using System.Data;

namespace PriraTor.Desktop.Barcodes.UI.WinForms;

internal partial class BarcodePrinting_Form : FenveTia
{
    #region DataRowParsers
    /// <summary>
    /// Wraps one row and a logger so callers can pull several columns without their own error
    /// handling; a negative index stands for "column not present".
    /// </summary>
    private class DataRowReader
    {
        private readonly DataRow _dataRow;

        private readonly ILogger _logger;

        public DataRowReader(DataRow data_row, ILogger logger)
        {
            _dataRow = data_row;
            _logger = logger;
        }

        public bool GetBooleanValueOrDefault(int index, bool default_value)
        {
            try
            {
                // An out-of-range index makes the row indexer throw, which is caught below,
                // logged, and answered with the default.
                if (index > -1)
                {
                    return ToBoolean(_dataRow[index]?.ToString(), default_value);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return default_value;
        }

        /// <summary>
        /// Only the first character decides: "yes", "True" and "1" give true, but "No" or "x" give
        /// false, not the default. Only null or empty text yields the default.
        /// </summary>
        private bool ToBoolean(string string_value, bool default_value)
        {
            try
            {
                if (string.IsNullOrEmpty(string_value)) return default_value;

                // Uppercasing lets lowercase "y" or "t" match too.
                var value = string_value[..1].ToUpper();
                return value == "Y"
                    || value == "T"
                    || value == "1";
            }
            catch (Exception)
            {
                return default_value;
            }
        }

        public string GetStringValueOrDefault(int index, string default_value)
        {
            try
            {
                if (index > -1)
                {
                    // A DBNull cell renders as an empty string, so nulls fall through to the
                    // default like empty text.
                    if (!string.IsNullOrEmpty(_dataRow[index]?.ToString()))
                    {
                        return _dataRow[index].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return default_value;
        }

        public int GetIntegerValueOrDefault(int index, int default_value)
        {
            try
            {
                if (index > -1)
                {
                    // A DBNull cell gives empty text, which fails to parse, so the default is
                    // returned with nothing logged; "12.5" fails the same way.
                    if (int.TryParse(_dataRow[index]?.ToString(), out int value))
                        return value;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return default_value;
        }

        public decimal GetDecimalValueOrDefault(int index, decimal default_value)
        {
            try
            {
                if (index > -1)
                {
                    // Parsing follows the current culture, so "1,5" and "1.5" can read differently
                    // on different machines.
                    if (decimal.TryParse(_dataRow[index]?.ToString(), out decimal value))
                        return value;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("{ex}", ex);
            }

            return default_value;
        }
    }
    #endregion

    /// <summary>
    /// Being a struct, assigning or passing it copies every field, so changes to a copy do not
    /// reach the original.
    /// </summary>
    internal struct BarcodeDetails_Struct
    {
        public string BarcodeName;
        public int BarcodeHeight;
        public string BarcodeValue;
        public string BarcodeSuffix;
        public int BarcodeFontSize;
        public BarcodeType BarcodeType;
        public int BarcodeValueGap;
        public int BarcodeBarSize;
        public string BarcodeHeader;
        public int Barcode2DWidth;
        public int Barcode2DColumns;
        public int Barcode2DRows;
        public int Barcode2DErrorCorrection;
        public string PrinterName;
        public bool PrintVertically;
        public int PrinterXOffset;
        public int PrinterYOffset;
        public int Copies;
        public bool Increment;
        public bool FormFeed;
        public bool AttachAsAnnotation;
        public int ViewerXOffset;
        public int ViewerYOffset;
        public string ModuloValue;
        public string ModuloWeightingMask;
        public bool DelayPrinting;
        public decimal DelayValue;
        public decimal PercentWidthOfPage;
        public string Checksum;
    }
}
