/*
 * Signals a missing or unusable OAuth authorisation; CreateClient catches it and reports
 * VerificationNeeded.
 */
using System;

namespace PriraTor.Connectors.iManageWork;

internal class ClientUnauthorisedException : Exception
{
    public ClientUnauthorisedException(string message) : base(message)
    {

    }
}
