/*
 * Collects FTP mode, proxy and credential settings and keeps a flattened copy in
 * InternetOptionsData for internal callers. FillData copies the proxy address and credentials into
 * that copy whenever either property is assigned or Update is called.
 */
using System;
using System.Net;

namespace Drarivan.ImagXpressSdk;

public class InternetOptions
{
    /// <summary>
    /// FtpMode reads and writes this directly; the other three fields are refreshed only from the
    /// proxy and credential objects.
    /// </summary>
    internal InternetOptionsData _data;
    private NetworkCredential _networkCredentials = new NetworkCredential();
    private WebProxy _proxySettings = new WebProxy();

    public InternetOptions()
    {
        InitializeData();
        FillData();
    }

    private void InitializeData()
    {
        _data.ftpMode = FtpMode.Active;
        _data.proxyServer = string.Empty;
        _data.userName = string.Empty;
        _data.password = string.Empty;
    }

    /// <summary>
    /// Needed after changing the WebProxy or NetworkCredential objects in place, since only
    /// assigning the properties refreshes the copy.
    /// </summary>
    internal void Update()
    {
        FillData();
    }

    private void FillData()
    {
        Uri proxyAddress = _proxySettings?.Address;
        if (proxyAddress != null) { 
            // Authority keeps host and port and drops the scheme and path.
            _data.proxyServer = proxyAddress.Authority;
        }
        else { 
            _data.proxyServer = string.Empty;
        }
        // A null credential object, as after assigning null, clears the user name and password.
        if (_networkCredentials != null)
        {
            _data.userName = _networkCredentials.UserName;
            _data.password = _networkCredentials.Password;
        }
        else
        {
            _data.userName = string.Empty;
            _data.password = string.Empty;
        }
    }

    internal InternetOptionsData Data => _data;

    public FtpMode FtpMode
    {
        get => _data.ftpMode;
        set => _data.ftpMode = value;
    }

    public WebProxy ProxySettings
    {
        get => _proxySettings;
        set
        {
            _proxySettings = value;
            FillData();
        }
    }

    public NetworkCredential NetworkCredentials
    {
        get => _networkCredentials;
        set
        {
            _networkCredentials = value;
            FillData();
        }
    }

}
