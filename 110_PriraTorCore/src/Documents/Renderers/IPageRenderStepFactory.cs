/*
 * Returns the sequence of render steps to use for a given target path.
 */
using System.Collections.Generic;

namespace PriraTor.Core.Documents.Renderers;

public interface IPageRenderStepFactory
{
    IEnumerable<IPageRenderStep> GetSteps(string target_path);
}
