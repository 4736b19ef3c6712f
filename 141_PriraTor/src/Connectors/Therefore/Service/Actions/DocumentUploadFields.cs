#nullable disable

using PriraTor.Connectors.Sdk.Core;
using PriraTor.Connectors.Sdk.Service;
using PriraTor.Connectors.Sdk.Service.Actions;
using PriraTor.Connectors.Sdk.Service.Actions.Upload;
using PriraTor.Connectors.Sdk.Service.Authorisation;
using PriraTor.Connectors.Shared.Core;
using PriraTor.Connectors.Shared.Core.Csv;
using PriraTor.Connectors.Shared.Core.CustomExceptions;
using PriraTor.Connectors.Shared.Core.IO;
using PriraTor.Connectors.Therefore.Library;
using PriraTor.Connectors.Therefore.Library.Models;
using PriraTor.Connectors.Therefore.Common;
using Microsoft.Extensions.Logging;


namespace PriraTor.Connectors.Therefore.Service.Actions
{
    /// <summary>
    /// Upload settings read once from the built-in fields; each "not defined" value below is the
    /// default that LoadFields applies when the field is empty.
    /// </summary>
    internal record DocumentUploadFields 
	{
        /// <summary>
        /// The id of the category (0=not defined)
        /// </summary>
        public int CategoryId { get; init; }
        
		/// <summary>
		/// The name of the category (empty string=not defined)
		/// </summary>
        public string CategoryName { get; init; }
        
		/// <summary>
		/// The id of the parent document (-1=not defined)
		/// </summary>
        public int ParentDocument { get; init; }

		/// <summary>
		/// Document version comment (empty string=not defined)
		/// </summary>
        public string Comment { get; init; }

		/// <summary>
		/// The path of the associated CSV file containing line items data (empty string=not defined)
		/// </summary>
        public string LineItemsIndexPath { get; init; }
    }

}
