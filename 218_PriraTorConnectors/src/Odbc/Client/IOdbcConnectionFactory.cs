/*
 * Opens an ODBC connection from connection settings and returns it with its connection string;
 * UploadDocument treats a null connection as a failed upload.
 */
using System.Data.Odbc;
using PriraTor.Connectors.Sdk.Client;

namespace PriraTor.Connectors.Odbc.Client;

internal interface IOdbcConnectionFactory
{
	/// <summary>
	/// Opens the ODBC connection
	/// </summary>
	/// <param name="context"></param>
	/// <param name="connection_settings"></param>
	/// <returns></returns>
	(OdbcConnection connection, string connection_string) OpenConnection(IContext context, ISettings connection_settings);
}
