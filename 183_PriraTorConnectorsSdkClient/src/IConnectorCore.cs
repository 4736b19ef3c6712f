/*
 * Two connector contracts. An action provider fills in its setting definitions from a context.
 * Extensions are invoked by operation name, read input parameters, write output values, and report
 * an ActionResult.
 */
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.DataAnnotations;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.Sdk.Client
{
    public interface IActionProvider
    {
        bool SettingDefinitions(IContext context, ISettings setting_definitions);
    }

    public interface IConnectorExtensions
    {
        ActionResult Invoke(IContext context, string operation_name, IExtendedParameters parameters_in,
                            IExtendedParameters values_out);
    }
}
