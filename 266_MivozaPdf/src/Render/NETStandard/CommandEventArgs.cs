/*
 * Holds only compile-time numeric constants, with no fields, methods or logic.
 */
using System;

namespace Mivoza.Pdf.Render.NETStandard
{
    internal class CommandEventArgs
     {
        /// <summary>
        /// activeWrapper is 2^20, and addressPosition is its negative.
        /// </summary>
        internal const int addressPosition = -1048576;

        internal const int activeWrapper = 1048576;

        internal const double activeSyncObject = 2.220446049250313e-16;
        internal const double previousValues = 1.4142135623730951;
        internal const int handlerLength = 32;
        /// <summary>
        /// outputCache is Math.PI rounded to float.
        /// </summary>
        internal const float outputCache = (float)Math.PI;
        internal const int nextColor = 17;
        internal const int optionsList = 15;
        internal const int windowCache = 256;
        internal const int queryCollection = 8;
        internal const int previousLog = 256;
        internal const int parentUri = 255;
        internal const int sessionLength = 12;
        /// <summary>
        /// keywordsMap is 4096, and childHandler, one less, masks the low 12 bits.
        /// </summary>
        internal const int keywordsMap = 1 << 12;
        internal const int childHandler = (1 << 12) - 1;
    }
}
