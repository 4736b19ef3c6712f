/*
 * Declares an internal partial class with a public constructor that takes no arguments and does
 * nothing.
 */
namespace Mivoza.Pdf.NetStandard
{
    using System.Collections.Concurrent;

    internal partial class DirectoryQueue
    {
        public DirectoryQueue()
        {
        }
    }
}
