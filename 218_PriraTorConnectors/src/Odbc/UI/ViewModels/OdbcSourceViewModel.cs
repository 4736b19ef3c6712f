/*
 * One row of the ODBC data source list, holding the server and driver names the presenter copies
 * from each system data source.
 */
using PriraTor.UI.Wpf.Framework;

namespace PriraTor.Connectors.Odbc.UI.ViewModels
{
    internal class OdbcSourceViewModel :
        ObservableObject
    {
        private string _serverName;
        private string _driverName;

        public string ServerName
        {
            get => _serverName;
            set => SetProperty(ref _serverName, value);
        }

        public string DriverName
        {
            get => _driverName;
            set => SetProperty(ref _driverName, value);
        }
    }
}
