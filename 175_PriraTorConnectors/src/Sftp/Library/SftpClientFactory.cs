/*
 * Creates an SftpClient and connects it, returning the client only when connected. On failure the
 * client is disposed and an Exception carrying the connection error message is thrown.
 */
using System;
using Microsoft.Extensions.Logging;
using Renci.SshNet;

namespace PriraTor.Connectors.Sftp.Library;

internal sealed class SftpClientFactory
{
	private readonly ILogger _logger;
	
	public SftpClientFactory( ILogger logger)
	{
		_logger = logger;
	}
	
	public SftpClient CreateAndConnectClient(ConnectionOptions parameters)
	{
		var client = new SftpClient( _logger );
		var result = client.Connect(parameters);
		if (result.IsSuccess)
		{
			return client;
		}

		client.Dispose();
		throw new Exception( result.ErrorMessage );
	}
}
