using Mivoza.Pdf.Graphics.Fonts.Otf;
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    internal class ConfigList : OtfTable
    {
        private short rootLog;
        private short filterSet;
        private short currentGenerator;
        private short filterPosition;

        public ConfigList()
        {

        }

        internal static ConfigList SelectNode(Stream addressPosition)
        {
            ConfigList instance = new ConfigList();
            
            instance.rootLog = OtfTable.SaveDomain(addressPosition, ref instance.isValid);
            instance.filterSet = OtfTable.SaveDomain(addressPosition, ref instance.isValid);
            instance.currentGenerator = OtfTable.SaveDomain(addressPosition, ref instance.isValid);
            instance.filterPosition = OtfTable.SaveDomain(addressPosition, ref instance.isValid);
            OtfTable.GenerateWindow(addressPosition, ref instance.isValid);
            OtfTable.GenerateWindow(addressPosition, ref instance.isValid);
            OtfTable.GenerateWindow(addressPosition, ref instance.isValid);
            ushort i3 = OtfTable.GenerateWindow(addressPosition, ref instance.isValid);
            return instance;
        }
    }
}
