/*
 * Reads cells out of a DataRow by column index and turns them into typed values, and holds
 * barcode, printer and viewer settings in a flat struct. Each DataRowReader getter returns the
 * caller's default when the index is negative, when the cell is empty or cannot be parsed, or when
 * reading the row throws. Those exceptions are logged through the supplied logger and are not
 * rethrown. The struct has no logic of its own, only public fields.
 */
using Drarivan.BarcodeXpressSdk;
using PriraTor.Common;
using PriraTor.DataObjects;
using PriraTor.DataObjects.Enums;
using PriraTor.Desktop.Properties;
using PriraTor.Desktop.UI.WinForms;
using PriraTor.Desktop.Utilities;
using PriraTor.Primitives.ExtensionMethods;
using PriraTor.Settings.Model;
using PriraTor.Settings.RepositoryContracts;
using PriraTor.Text;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using System;
using System.Data;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace PriraTor.Desktop.Dialogs;

internal partial class BarcodePrinting_Form : FenveTia
{
    // ReSharper disable once InconsistentNaming
    private class DataRowReader(System.Data.DataRow data_row, ILogger logger)
    {
        /// <summary>
        /// A negative index means the column is not mapped, so the default is returned without
        /// touching the row. An out-of-range index throws in the DataRow indexer; that exception is
        /// logged and the default is returned.
        /// </summary>
        public bool GetBooleanValueOrDefault(int index, bool default_value)
        {
            try
            {
                if (index > -1)
                {
                    return ToBoolean(data_row[index]?.ToString(), default_value);
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());
            }

            return default_value;
        }

        /// <summary>
        /// Only the first character counts, and case is ignored: "yes", "True" and "1" give true.
        /// Any other non-empty text, such as "No" or "0", gives false rather than the default. The
        /// default is kept for null or empty input only.
        /// </summary>
        private bool ToBoolean(string string_value, bool default_value)
        {
            try
            {
                if (string.IsNullOrEmpty(string_value))
                {
                    return default_value;
                }

                // ReSharper disable once StringLiteralTypo
                var chr = string_value.Substring(0, 1).ToUpper();
                return chr == "Y" || chr == "T" || chr == "1";
            }
            catch (Exception)
            {
                return default_value;
            }
        }

        /// <summary>
        /// A DBNull cell converts to an empty string, so it falls back to the default just as null
        /// does.
        /// </summary>
        public string GetStringValueOrDefault(int index, string default_value)
        {
            try
            {
                if (index > -1)
                {
                    if (!string.IsNullOrEmpty(data_row[index]?.ToString()))
                    {
                        return data_row[index].ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());
            }

            return default_value;
        }

        public int GetIntegerValueOrDefault(int index, int default_value)
        {
            try
            {
                if (index > -1)
                {
                    // Text such as "12.5" or "abc" fails TryParse and returns the default without
                    // logging, since no exception is thrown.
                    if (int.TryParse(data_row[index]?.ToString(), out var integer_value))
                    {
                        return integer_value;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());
            }

            return default_value;
        }

        public decimal GetDecimalValueOrDefault(int index, decimal default_value)
        {
            try
            {
                if (index > -1)
                {
                    // decimal.TryParse with no style or provider follows the current culture's
                    // separators. A failed parse returns the default without logging.
                    if (decimal.TryParse(data_row[index]?.ToString(), out var integer_value))
                    {
                        return integer_value;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.LogError(ex, ex.ToString());
            }

            return default_value;
        }
    }

    // ReSharper disable once InconsistentNaming
    internal struct BarcodeDetails_Struct
    {
        /// <summary>
        /// Because this is a struct, each assignment or by-value pass makes a copy. Changing a
        /// field on a copy leaves the original unchanged.
        /// </summary>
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
