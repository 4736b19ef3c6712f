/*
 * Hidden-data check request; adds no fields to the base request.
 */
using System.Diagnostics.CodeAnalysis;

namespace PriraTor.Core.Integrations.Connectors.Commands;

internal record KfiBrowseReturnsHiddenDataRequest : ConnectorActionRequest
{
}
