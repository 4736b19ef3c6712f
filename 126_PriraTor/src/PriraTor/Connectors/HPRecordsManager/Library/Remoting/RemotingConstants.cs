/*
 * Builds the named-pipe service and endpoint addresses, and the matching command-line argument,
 * that link a host process to one client process id. The endpoint is the service address, which
 * ends in a slash, followed by OBJECT_URI. For id 1234 the argument is --ClientProcessId=1234.
 */
namespace PriraTor.Connectors.HPRecordsManager.Library.Remoting
{
    public static class RemotingConstants
    { 
        public const string OBJECT_URI = "Client";
        public const string SERVER_PROCESS_NAME = @"PriraTor Connector Service Host";
        
        public static string GetServiceAddress(int client_process_id)
        {
            return string.Format("net.pipe://localhost/PriraTor/ClientProcessId={0}/HPRecordsManager/", client_process_id);
        }

        public static string GetEndpointAddress(int client_process_id)
        {
            return GetServiceAddress(client_process_id) + OBJECT_URI;
        }

        public static string GetCommandLineArguments(int client_process_id)
        {
            return string.Format(@"--ClientProcessId={0}", client_process_id);
        }
    }
}
