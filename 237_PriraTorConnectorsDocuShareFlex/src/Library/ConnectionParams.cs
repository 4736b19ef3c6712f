/*
 * Holds the values needed to reach a server and compares two such sets.
 */
namespace PriraTor.Connectors.DocuShare.Flex.Library;

public class ConnectionParams
{
    public string Server { get; set; }

    public string Domain { get; set; }

    public string Username { get; set; }

    public string Password { get; set; }

    public string ProxyAddress { get; set; }

    /// <summary>
    /// True only when all five strings match exactly and case-sensitively, with two nulls counting
    /// as equal; connection_info must not be null, since its properties are read directly.
    /// </summary>
    public bool EqualTo(ConnectionParams connection_info)
    {
        var result = true;

        result = result && this.Server == connection_info.Server &&
                           this.Domain == connection_info.Domain &&
                           this.Username == connection_info.Username &&
                           this.Password == connection_info.Password &&
                           this.ProxyAddress == connection_info.ProxyAddress;

        return result;
    }
}
