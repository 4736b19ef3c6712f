using Drarivan.Common;

namespace Drarivan.BarcodeXpressSdk
{
    /// <summary>
    /// Size of QR Code symbol supported by the QR Code type.
    /// </summary>
    public enum QRCodeSizes
    {
        /// <summary>
        /// Automatically detect the size of the QR Code symbol
        /// </summary>
        AutoRowsAndColumns = -1,
        /// <summary>
        /// Number of rows and columns is 21.
        /// </summary>
        Rows21Columns21 = 21,
        /// <summary>
        /// Number of rows and columns is 25.
        /// </summary>
        Rows25Columns25 = 25,
        /// <summary>
        /// Number of rows and columns is 29
        /// </summary>
        Rows29Columns29 = 29,
        /// <summary>
        /// Number of rows and columns is 33
        /// </summary>
        Rows33Columns33 = 33,
        /// <summary>
        /// Number of rows and columns is 37
        /// </summary>
        Rows37Columns37 = 37,
        /// <summary>
        /// Number of rows and columns is 41
        /// </summary>
        Rows41Columns41 = 41,
        /// <summary>
        /// Number of rows and columns is 45
        /// </summary>
        Rows45Columns45 = 45,
        /// <summary>
        /// Number of rows and columns is 49
        /// </summary>
        Rows49Columns49 = 49,
        /// <summary>
        /// Number of rows and columns is 53
        /// </summary>
        Rows53Columns53 = 53,
        /// <summary>
        /// Number of rows and columns is 57
        /// </summary>
        Rows57Columns57 = 57,
        /// <summary>
        /// Number of rows and columns is 61.
        /// </summary>
        Rows61Columns61 = 61,
        /// <summary>
        /// Number of rows and columns is 65.
        /// </summary>
        Rows65Columns65 = 65,
        /// <summary>
        /// Number of rows and columns is 69.
        /// </summary>
        Rows69Columns69 = 69,
        /// <summary>
        /// Number of rows and columns is 73.
        /// </summary>
        Rows73Columns73 = 73,
        /// <summary>
        /// Number of rows and columns is 77.
        /// </summary>
        Rows77Columns77 = 77,
        /// <summary>
        /// Number of rows and columns is 81.
        /// </summary>
        Rows81Columns81 = 81,
        /// <summary>
        /// Number of rows and columns is 85.
        /// </summary>
        Rows85Columns85 = 85,
        /// <summary>
        /// Number of rows and columns is 89.
        /// </summary>
        Rows89Columns89 = 89,
        /// <summary>
        /// Number of rows and columns is 93.
        /// </summary>
        Rows93Columns93 = 93,
        /// <summary>
        /// Number of rows and columns is 97.
        /// </summary>
        Rows97Columns97 = 97,
        /// <summary>
        /// Number of rows and columns is 101.
        /// </summary>
        Rows101Columns101 = 101,
        /// <summary>
        /// Number of rows and columns is 105.
        /// </summary>
        Rows105Columns105 = 105,
        /// <summary>
        /// Number of rows and columns is 109.
        /// </summary>
        Rows109Columns109 = 109,
        /// <summary>
        /// Number of rows and columns is 113.
        /// </summary>
        Rows113Columns113 = 113,
        /// <summary>
        /// Number of rows and columns is 117.
        /// </summary>
        Rows117Columns117 = 117,
        /// <summary>
        /// Number of rows and columns is 121.
        /// </summary>
        Rows121Columns121 = 121,
        /// <summary>
        /// Number of rows and columns is 125.
        /// </summary>
        Rows125Columns125 = 125,
        /// <summary>
        /// Number of rows and columns is 129.
        /// </summary>
        Rows129Columns129 = 129,
        /// <summary>
        /// Number of rows and columns is 133.
        /// </summary>
        Rows133Columns133 = 133,
        /// <summary>
        /// Number of rows and columns is 137.
        /// </summary>
        Rows137Columns137 = 137,
        /// <summary>
        /// Number of rows and columns is 141.
        /// </summary>
        Rows141Columns141 = 141,
        /// <summary>
        /// Number of rows and columns is 145.
        /// </summary>
        Rows145Columns145 = 145,
        /// <summary>
        /// Number of rows and columns is 149.
        /// </summary>
        Rows149Columns149 = 149,
        /// <summary>
        /// Number of rows and columns is 153.
        /// </summary>
        Rows153Columns153 = 153,
        /// <summary>
        /// Number of rows and columns is 157.
        /// </summary>
        Rows157Columns157 = 157,
        /// <summary>
        /// Number of rows and columns is 161.
        /// </summary>
        Rows161Columns161 = 161,
        /// <summary>
        /// Number of rows and columns is 165.
        /// </summary>
        Rows165Columns165 = 165,
        /// <summary>
        /// Number of rows and columns is 169.
        /// </summary>
        Rows169Columns169 = 169,
        /// <summary>
        /// Number of rows and columns is 173.
        /// </summary>
        Rows173Columns173 = 173,
        /// <summary>
        /// Number of rows and columns is 177.
        /// </summary>
        Rows177Columns177 = 177,
    }
}
