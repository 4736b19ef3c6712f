/*
 * Exception carrying the fixed message "Archive not initialised".
 */
using System;

namespace PriraTor.Connectors.Archiver.Library;

internal class ArchiveNotInitialisedException : Exception
{
    internal ArchiveNotInitialisedException()
        : base("Archive not initialised")
    {
    }
}
