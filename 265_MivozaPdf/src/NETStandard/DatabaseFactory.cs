/*
 * Holds three dotted numeric string constants, one of them private, and an empty constructor.
 */
namespace Mivoza.Pdf.NetStandard
{
    internal class DatabaseFactory
    {
        private const string NETStandard10 = "11.0.1";
        internal const string NETProduct11 = "11.0.1.1";
        internal const string Uwp = "11.0.1";

        public DatabaseFactory()
        {
        }
    }
}
