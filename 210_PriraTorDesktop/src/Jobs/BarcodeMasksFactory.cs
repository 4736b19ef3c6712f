/*
 * Turns a job configuration's barcode mask settings into value-mask sets for batch-header and
 * document barcodes. Each mask is built from its own starting and ending columns only when its use
 * flag is on; otherwise it is BarcodeValueMask.None. No column values are checked here, so
 * whatever the configuration holds is passed straight to BarcodeValueMask.
 */
using PriraTor.Configuration.Models;
using PriraTor.Core.Recognition.Barcode;

namespace PriraTor.Desktop.Jobs;

internal static class BarcodeMasksFactory {

    public static BatchHeaderBarcodeValueMasks CreateBatchHeaderBarcodeMasks(JobConfiguration job) {

        return new BatchHeaderBarcodeValueMasks {
            BarcodeMask1 = job.BatchHeaderUseBarcodeMask ? new BarcodeValueMask(job.BatchHeaderBarcodeMaskStartingColumn, job.BatchHeaderBarcodeMaskEndingColumn) : BarcodeValueMask.None,
            BarcodeMask2 = job.BatchHeaderUseBarcodeMask2 ? new BarcodeValueMask(job.BatchHeaderBarcodeMaskStartingColumn2, job.BatchHeaderBarcodeMaskEndingColumn2) : BarcodeValueMask.None
        };

    }

    /// <summary>
    /// Document masks cover two barcodes with two masks each, so four independent flag and column
    /// pairs are read; turning one off leaves the other three as they are.
    /// </summary>
    public static DocumentBarcodeValueMasks CreateDocumentBarcodeMasks(JobConfiguration job) {

        return new DocumentBarcodeValueMasks {
            BarcodeMask1 = job.UseBarcodeMask ? new BarcodeValueMask(job.BarcodeMaskStartingColumn, job.BarcodeMaskEndingColumn) : BarcodeValueMask.None,
            BarcodeMask2 = job.UseBarcodeMask2 ? new BarcodeValueMask(job.BarcodeMaskStartingColumn2, job.BarcodeMaskEndingColumn2) : BarcodeValueMask.None,
            Barcode2Mask1 = job.UseBarcode2Mask ? new BarcodeValueMask(job.Barcode2MaskStartingColumn, job.Barcode2MaskEndingColumn) : BarcodeValueMask.None,
            Barcode2Mask2 = job.UseBarcode2Mask2 ? new BarcodeValueMask(job.Barcode2MaskStartingColumn2, job.Barcode2MaskEndingColumn2) : BarcodeValueMask.None
        };

    }

}
