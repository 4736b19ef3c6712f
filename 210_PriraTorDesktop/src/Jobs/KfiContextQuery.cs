/*
 * Returns the Kfi context of a batch document's current output, or null. The current output state
 * is the first one not yet completed, or the last one when all are completed.
 */
using System.Linq;
using PriraTor.Collections.Extensions;
using PriraTor.Core.Kfis.Contexts;
using PriraTor.Desktop.Jobs.Output;
using PriraTor.Core.Documents;
using PriraTor.Core.Common.Notifications;
using PriraTor.Integrations;
using Microsoft.Extensions.Logging;

namespace PriraTor.Desktop.Jobs;

internal class KfiContextQuery
{
	public static KfiContext? GetDocumentKfiContextOrNull(BatchDocument document)
	{
		if (document.ExtendedProperties is DocumentExtendedProperties doc_props)
		{
			// obtain the active output state
			var output_state = doc_props.OutputStates?.FirstOrDefault(d => !d.Completed) ?? doc_props.OutputStates?.LastOrDefault();
			
			// The output manager registered under that state's Guid must be an OutputToKfiTarget.
			// A missing state, a missing manager or any other kind of manager gives null.
			if (output_state != null && doc_props.DocumentOutputManagers?.ValueOrDefault(output_state.Guid) is OutputToKfiTarget kfi_target)
			{
				return kfi_target.State.KfiContext;
			}
		}

		return null;
	}
}
