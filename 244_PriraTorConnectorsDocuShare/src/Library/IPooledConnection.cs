using System;

namespace PriraTor.Connectors.DocuShare.Library;

/// <summary>
/// A logged-in client lent by the ConnectionPool; disposing it hands it back.
/// </summary>
internal interface IPooledConnection : IDisposable
{
    IWebClient Instance { get; }

    ConnectionParams Parameters { get; }

    bool IsInUse { get; set; }

    DateTime CreatedAt { get; }

    DateTime ExpiresAt { get; }

    bool IsDisposed { get; }

    void Close();
}
