/*
 * Runs one output item of a given type for a bundle into an output directory. The contravariant
 * type parameter lets a runner for a base item type stand in for derived ones.
 */
using System.IO.Abstractions;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.Pages.Forms;
using PriraTor.WebApps.Administration.Pages.Forms.OutputItems;
using PriraTor.WebApps.Bundle;

namespace PriraTor.WebApps.Forms.Output.Items;

public interface IOutputItemRunner<in TItemType> where TItemType : IOutputItem
{
    Task Run(IDirectoryInfo outputDirectory, TItemType itemType, IBundle submission, CancellationToken cancellationToken);
}
