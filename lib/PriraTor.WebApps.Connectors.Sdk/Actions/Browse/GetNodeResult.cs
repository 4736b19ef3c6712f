using System.Collections.Generic;

namespace PriraTor.WebApps.Connectors.Sdk.Actions.Browse
{
    public class GetNodeResult : ActionResult
    {
        public GetNodeResult() { }

        /// <summary>
        /// Wraps the single error in a one-element array; DisplayProperties and Node are left null.
        /// </summary>
        public GetNodeResult(StatusCodes status, string error) :
            this(status, null, null, new[] { error })
        { }

        public GetNodeResult(StatusCodes status, IEnumerable<string> errors) :
            this(status, null, null, errors)
        { }

        public GetNodeResult(StatusCodes status, IBrowseNode node) :
            this(status, null, node, null)
        { }

        public GetNodeResult(StatusCodes status, IEnumerable<NodeProperty> display_properties, IBrowseNode node) :
            this(status, display_properties, node, null)
        { }

        /// <summary>
        /// Every other constructor with arguments chains here and passes null for what it omits, so
        /// callers must expect null members.
        /// </summary>
        public GetNodeResult(StatusCodes status, IEnumerable<NodeProperty> display_properties, IBrowseNode node, IEnumerable<string> errors)
        {
            Status = status;
            DisplayProperties = display_properties;
            Node = node;
            Errors = errors;
        }

        public IEnumerable<NodeProperty> DisplayProperties { get; set; }

        public IBrowseNode Node { get; set; }
    }
}
