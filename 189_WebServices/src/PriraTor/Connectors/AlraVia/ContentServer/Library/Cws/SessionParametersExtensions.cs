/*
 * Derives connection settings from SessionParameters. Two flags choose the transport and the
 * authentication mode, and each service gets an endpoint address built by ToEndpointAddress from a
 * configured suffix and a base URI. The directory-services endpoint alone resolves against
 * OtdsServiceUrl, whose scheme OtdsUseHttps reads. The seven other endpoints resolve against
 * ServerAddress.
 */
using System;
using System.ServiceModel;
using PriraTor.Connectors.Sdk.Service;

namespace PriraTor.Connectors.AlraVia.ContentServer.Library.Cws
{
    internal static class SessionParametersExtensions
    {
        public static bool UseHttps(this SessionParameters session_parameters)
        {
            return session_parameters.ServerAddress?.Scheme == Uri.UriSchemeHttps;
        }
        
        /// <summary>
        /// True only when AuthenticationType equals the Windows value. Any other value gives false.
        /// </summary>
        public static bool UseWindowsAuthentication(this SessionParameters session_parameters)
        {
            return session_parameters.AuthenticationType == AuthenticationTypes.Windows;
        }

        /// <summary>
        /// Reads the directory-services URL, not ServerAddress, so the two hosts can use different
        /// schemes. A null URL gives false.
        /// </summary>
        public static bool OtdsUseHttps(this SessionParameters session_parameters)
        {
            return session_parameters.OtdsServiceUrl?.Scheme == Uri.UriSchemeHttps;
        }

        /// <summary>
        /// ToEndpointAddress decides how the suffix and the base address are joined. Every endpoint
        /// method here delegates that step to it.
        /// </summary>
        public static EndpointAddress AuthenticationEndpointAddress(this SessionParameters session_parameters)
        {
            return session_parameters.AuthenticationEndpointSuffix.ToEndpointAddress(session_parameters.ServerAddress);
        }

        /// <summary>
        /// The only endpoint built on OtdsServiceUrl. A null OtdsServiceUrl is handed to
        /// ToEndpointAddress as is.
        /// </summary>
        public static EndpointAddress OTDirectoryServicesEndpointAddress(this SessionParameters session_parameters)
        {
            return session_parameters.OTDirectoryServicesEndpointSuffix.ToEndpointAddress(session_parameters.OtdsServiceUrl);
        }

        public static EndpointAddress ContentServiceEndpointAddress(this SessionParameters session_parameters)
        {
            return session_parameters.ContentServiceEndpointSuffix.ToEndpointAddress(session_parameters.ServerAddress);
        }

        public static EndpointAddress DocumentManagementEndpointAddress(this SessionParameters session_parameters)
        {
            return session_parameters.DocumentManagementEndpointSuffix.ToEndpointAddress(session_parameters.ServerAddress);
        }

        public static EndpointAddress MemberServiceEndpointAddress(this SessionParameters session_parameters)
        {
            return session_parameters.MemberServiceEndpointSuffix.ToEndpointAddress(session_parameters.ServerAddress);
        }

        public static EndpointAddress WorkflowServiceEndpointAddress(this SessionParameters session_parameters)
        {
            return session_parameters.WorkflowServiceEndpointSuffix.ToEndpointAddress(session_parameters.ServerAddress);
        }

        public static EndpointAddress RecordsManagementEndpointAddress(this SessionParameters session_parameters)
        {
            return session_parameters.RecordsManagementEndpointSuffix.ToEndpointAddress(session_parameters.ServerAddress);
        }

        public static EndpointAddress SecurityClearanceEndpointAddress(this SessionParameters session_parameters)
        {
            return session_parameters.SecurityClearanceEndpointSuffix.ToEndpointAddress(session_parameters.ServerAddress);
        }
    }
}
