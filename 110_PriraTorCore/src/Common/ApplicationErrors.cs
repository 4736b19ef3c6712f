/*
 * Sorts exceptions from three SDKs and the runtime into three counters: out-of-memory, write-file
 * and unrecoverable errors. ProcessException picks a handler by exception type, and each handler
 * picks a counter from a result code, error number, message or subtype. Every out-of-memory path
 * goes through OnOutOfMemoryDetected, which also raises OutOfMemoryError. The counters are also
 * kept in one list so that IsDirty and Reset act on all of them at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drarivan.BarcodeXpressSdk;
using Drarivan.ImagXpressSdk;
using Drarivan.ScanFixXpressSdk;
using Result = Drarivan.ImagXpressSdk.Result;
using OutOfMemoryException = System.OutOfMemoryException;

namespace PriraTor.Core.Common;

public class ApplicationErrors
{
    public event EventHandler OutOfMemoryError;

    public OICounter OutOfMemoryErrors { get; } = new OICounter();
    public OICounter WriteFileErrors { get; } = new OICounter();
    public OICounter UnrecoverableErrors { get; } = new OICounter();

    /// <summary>
    /// Holds the same three counter instances as the properties, added in the constructor. A new
    /// counter must be added here too, or IsDirty and Reset will skip it.
    /// </summary>
    readonly List<OICounter> _errorCounters = new List<OICounter>();

    public ApplicationErrors()
    {
        _errorCounters.Add( OutOfMemoryErrors );
        _errorCounters.Add( WriteFileErrors );
        _errorCounters.Add( UnrecoverableErrors );
    }

    public bool IsDirty
    {
        get { return _errorCounters.Any( i => i.IsDirty ); }
        // Setting IsDirty writes the value to every counter, while reading it is true as soon as
        // any one counter is dirty.
        set { _errorCounters.ForEach( i => i.IsDirty = value ); }
    }

    public void Reset()
    {
        _errorCounters.ForEach( i => i.Reset() );
    }

    /// <summary>
    /// Only the exception's own type is tested, and the first matching branch wins. Null, and any
    /// type not listed, leaves every counter unchanged.
    /// </summary>
    public void ProcessException( Exception ex )
    {
        if( ex == null )
            return;

        if( ex is ImagXpressException iex )
        {
            ProcessImagXpressException( iex );
        }
        else if( ex is ScanFixException fex )
        {
            ProcessScanFixXpressException( fex );
        }
        else if( ex is BarcodeException bex )
        {
            ProcessBarcodeXpressException( bex );
        }
        else if( ex is System.OutOfMemoryException )
        {
            OnOutOfMemoryDetected();
        }
    }

    void ProcessImagXpressException( ImagXpressException ex )
    {
        // Result values other than these two are ignored.
        switch( ex.Result )
        {
            case Result.OutOfMemory:
                OnOutOfMemoryDetected();
                break;
            case Result.WriteFile:
                WriteFileErrors.Increment();
                break;
        }
    }

    void ProcessScanFixXpressException( ScanFixException ex )
    {
        // Error number 14301, or a message containing the phrase in any letter case, counts as
        // unrecoverable. A null message is treated as empty so that Contains cannot throw.
        if( ex.Number == 14301 || ( ex.Message ?? string.Empty ).Contains( "internal execution error", StringComparison.InvariantCultureIgnoreCase ) )
        {
            UnrecoverableErrors.Increment();
        }
    }

    void ProcessBarcodeXpressException( BarcodeException ex )
    {
        if( ex is InternalErrorException || ex is InvalidLicenseException )
        {
            UnrecoverableErrors.Increment();
        }
        else if( ex is Drarivan.BarcodeXpressSdk.OutOfMemoryException )
        {
            OnOutOfMemoryDetected();
        }
    }

    void OnOutOfMemoryDetected()
    {
        // The counter is raised before the event, so handlers already see the new total.
        OutOfMemoryErrors.Increment();

        OutOfMemoryError?.Invoke( this, EventArgs.Empty );
    }
}
