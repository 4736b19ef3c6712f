/*
 * A delegate that builds an IEcmClient from a logger.
 */
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.VelviNix.Ecm.Library;

delegate IEcmClient ClientFactoryDelegate(ILogger logger);
