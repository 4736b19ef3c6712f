/*
 * Exception for an unmatched company file, embedding the searched id or name.
 */
using System;

namespace PriraTor.Connectors.MyobAccountRight.Library;

internal class CompanyFileNotFoundException : Exception
{
    public CompanyFileNotFoundException( string description )
    : base( $"Could not find company file {description}" )
    {
    }
}
