// Missing from the shipped part: written for the build from its callers. MacRomanEncoding.
namespace Mivoza.Pdf.NETStandard
{
    internal class QueueManager : BitmapManager
    {
        private static QueueManager defaultEncoding;

        internal QueueManager()
            : base(10000)
        {
        }

        /// <summary>The shared MacRomanEncoding.</summary>
        internal static new QueueManager Instance => defaultEncoding ??= new QueueManager();
    }
}
