/*
 * SMTP connection settings: server, port, auth method, security type, credentials, timeout in
 * seconds and retry limit, with Validate reporting problems as a Result.
 */
using PriraTor.Configuration.Models;
using FluentResults;

namespace PriraTor.Core.Email;

public interface ISmtpConnectionOptions
{
    string Server { get; }
    int Port { get; }
    EmailAuthMethods AuthMethod { get; }
    EmailSecurityTypes SecurityType { get; }
    string Username { get; }
    string Password { get; }
    int TimeoutSeconds { get; }
    int MaxRetries { get; }
    Result Validate();
}
