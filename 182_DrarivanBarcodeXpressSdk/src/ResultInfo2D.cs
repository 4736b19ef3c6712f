/*
 * Holds the extra 2D details for one barcode result: rows and columns detected, rows, columns and
 * error correction level. The constructor zeroes each field. FillResult then asks the native
 * worker for each value in turn, writing it straight into the private field through an out
 * argument. A nonzero return code goes to ErrorHandler.HandleBarcodeError. If that call returns,
 * filling goes on with the next field and the method still reports Status_OK.
 */
using System.ComponentModel;

namespace Drarivan.BarcodeXpressSdk;

public class ResultInfo2D
{
	/// <summary>
	/// Every getter reports 0 until FillResult has run.
	/// </summary>
	public ResultInfo2D()
	{
		this.rowsDetected = 0;
		this.columnsDetected = 0;
		this.rows = 0;
		this.columns = 0;
		this.errorCorrectionLevel = 0;
	}

	public int RowsDetected => this.rowsDetected;
	public int ColumnsDetected => this.columnsDetected;
	public int Rows => this.rows;
	public int Columns => this.columns;
	public int ErrorCorrectionLevel => this.errorCorrectionLevel;

    private int rowsDetected;
    private int columnsDetected;
    private int rows;
    private int columns;
    private int errorCorrectionLevel;

    [EditorBrowsable(EditorBrowsableState.Never)]
    internal BarcodeStatus FillResult(nint BarcodeId, int index)
    {
        var returnCode = WorkerImports.WorkerGetResult2DRowsDetected(BarcodeId, index, out rowsDetected);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        returnCode = WorkerImports.WorkerGetResult2DColumnsDetected(BarcodeId, index, out columnsDetected);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        returnCode = WorkerImports.WorkerGetResult2DRows(BarcodeId, index, out this.rows);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        returnCode = WorkerImports.WorkerGetResult2DColumns(BarcodeId, index, out columns);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

        returnCode = WorkerImports.WorkerGetResult2DErrorCorrectionLevel(BarcodeId, index, out this.errorCorrectionLevel);

        if (returnCode != 0)
        {
            ErrorHandler.HandleBarcodeError(returnCode);
        }

		return BarcodeStatus.Status_OK;
    }
}
