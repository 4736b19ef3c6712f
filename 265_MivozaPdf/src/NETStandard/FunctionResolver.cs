/*
 * Holds five settable values typed IconSettings, StoreSerializer, uint, double and int, with no
 * logic of its own. The constructor leaves every property at its default.
 */
namespace Mivoza.Pdf.NETStandard
{
    class FunctionResolver
    {
        internal FunctionResolver( )
        {
        }

        internal IconSettings DisconnectOutline
        {
            get;
            set;
        }

        internal StoreSerializer SortGroup
        {
            get;
            set;
        }

        internal uint DeployDatabase
        {
            get;
            set;
        }

        internal double EnableBookmark
        {
            get;
            set;
        }

        internal int DisconnectDomain
        {
            get;
            set;
        }
    }
}
