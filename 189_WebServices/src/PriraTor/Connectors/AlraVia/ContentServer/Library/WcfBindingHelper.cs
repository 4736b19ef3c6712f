/*
 * Builds the basic HTTP binding shared by the service clients. With Windows credentials the
 * security mode is Transport over HTTPS and TransportCredentialOnly over plain HTTP; without them
 * it is Transport or None with no client credential. The MTOM flag switches to streamed transfer
 * with MTOM encoding. Message, buffer and reader quotas are all raised to int.MaxValue so large
 * responses are not rejected, with 20-second open and close timeouts and 300-second send and
 * receive timeouts.
 */
using System;
using System.ServiceModel;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library;

static class WcfBindingHelper {
	public static BasicHttpBinding CreateBasicHttpBinding(bool https, bool use_windows_auth, bool use_mtom_encoding) {
		BasicHttpBinding binding;

		if (use_windows_auth) {
			if (https) {
				binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
				binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
			} else {
				binding = new BasicHttpBinding(BasicHttpSecurityMode.TransportCredentialOnly);
				binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.Windows;
			}
		} else {
			if (https) {
				binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport);
				binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
			} else {
				binding = new BasicHttpBinding(BasicHttpSecurityMode.None);
				binding.Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
			}
		}

		if (use_mtom_encoding) {
			binding.TransferMode = TransferMode.Streamed;
			binding.MessageEncoding = WSMessageEncoding.Mtom;
		}

		binding.MaxReceivedMessageSize = int.MaxValue;
		binding.MaxBufferPoolSize = int.MaxValue;
		binding.MaxBufferSize = int.MaxValue;
		binding.ReaderQuotas.MaxDepth = int.MaxValue;
		binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
		binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
		binding.ReaderQuotas.MaxBytesPerRead = int.MaxValue;
		binding.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;
		binding.OpenTimeout = TimeSpan.FromSeconds(20);
		binding.ReceiveTimeout = TimeSpan.FromSeconds(300);
		binding.SendTimeout = TimeSpan.FromSeconds(300);
		binding.CloseTimeout = TimeSpan.FromSeconds(20);

		return binding;
	}

	/// <summary>
	/// The form the content server client calls: allowTransfers builds the binding for file content (MTOM, streamed),
	/// as use_mtom_encoding does.
	/// </summary>
	public static BasicHttpBinding CreateBasicHttpBinding(bool https, bool use_windows_auth, bool? allowTransfers = null) {
		// Only true turns on MTOM; null and false both build the plain text binding.
		return CreateBasicHttpBinding(https, use_windows_auth, allowTransfers == true);
	}
}
