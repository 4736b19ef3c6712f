/*
 * Chooses whether an existing index makes the check pass or fail; each Description gives the
 * display text.
 */
using System.ComponentModel;
using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions;

public enum IndexValidationModes
{
    [Description("Success When Exists")] SuccessWhenExists,
    [Description("Fail When Exists")] FailWhenExists
}
