/*
 * Chooses whether an empty result counts as success or as an error.
 */
using PriraTor.Connectors.VelviNix.Ecm.Settings;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions;

enum EmptyResultHandlingOptions
{
    ReturnSuccess,
    ReturnError
}
