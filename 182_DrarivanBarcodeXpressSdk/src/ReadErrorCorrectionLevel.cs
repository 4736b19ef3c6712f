using Drarivan.Common;

namespace Drarivan.BarcodeXpressSdk
{
    ///<summary>
    /// Level of Error Correction supported by the PDF417 code type.
    ///</summary>
    public enum PDF417ErrorCorrectionLevel
    {
        ///<summary>
        /// Find all error rates.
        ///</summary>
        ErrorCorrectionAuto = -1,
        /// <summary>
        /// Level 0 (Detection Only - no recovery possible)
        /// </summary>
        ErrorCorrection0 = 0,
        /// <summary>
        /// Level 1 (Detection and recovery of up to 1 erasure or 0 errors)
        /// </summary>
        ErrorCorrection1 = 1,
        ///<summary>
        /// Level 2 (Detection and recovery of up to 3 erasures or 1 errors)
        ///</summary>
        ErrorCorrection2 = 2,
        ///<summary>
        /// Level 3 (Detection and recovery of up to 7 erasures or up to 3 errors)
        ///</summary>
        ErrorCorrection3 = 3,
        /// <summary>
        /// Level 4 (Detection and recovery of up to 15 erasures or up to 4 errors)
        /// </summary>
        ErrorCorrection4 = 4,
        ///<summary>
        /// Level 5 (Detection and recovery of up to 31 erasures or up to 5 errors)
        ///</summary>
        ErrorCorrection5 = 5,
        ///<summary>
        /// Level 6 (Detection and recovery of up to 63 erasures or up to 8 errors)
        ///</summary>
        ErrorCorrection6 = 6,
        /// <summary>
        /// Level 7 (Detection and recovery of up to 127 erasures or up to 13 errors)
        /// </summary>
        ErrorCorrection7 = 7,
        ///<summary>
        /// Level 8 (Detection and recovery of up to 255 erasures or up to 16 errors)
        ///</summary>
        ErrorCorrection8 = 8,
    }

    ///<summary>
    /// Level of Error Correction supported by the QR Code type.
    ///</summary>
    public enum QRCodeErrorCorrectionLevel
    {
        ///<summary>
        /// Automatically detect the error correction level.
        ///</summary>
        ErrorCorrectionAuto = -1,
        /// <summary>
        /// Low Level (recovery of up to 7% of the total message data.)
        /// </summary>
        ErrorCorrectionL = 0,
        /// <summary>
        /// Medium Level (recovery of up to 15% of the total message data.)
        /// </summary>
        ErrorCorrectionM = 1,
        /// <summary>
        /// Quarter Level (recovery of up to 25% of the total message data.)
        /// </summary>
        ErrorCorrectionQ = 2,
        /// <summary>
        /// High Level (recovery of up to 30% of the total message data.)
        /// </summary>
        ErrorCorrectionH = 3
    }
}
