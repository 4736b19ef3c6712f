/*
 * FrontEndBase supplies Id, Name, Alias and Heading to the front-end step settings. MergeDialog
 * adds a master item id, and MetadataCaptureFrontend adds a list of Fields.
 */
using PriraTor.WebApps.Administration.Fields;
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Indexing.Processing
{
    public abstract class FrontEndBase : IFrontEnd
    {
        /// <summary>
        /// Virtual, so derived front ends may override Id, Name and Alias.
        /// </summary>
        public virtual Guid Id { get; set; }
        public virtual string Name { get; set; }
        public virtual string? Alias { get; set; }
        public string? Heading { get; set; }
    }

    public class MergeDialog: FrontEndBase
    {
        public string MasterItemId { get; set; }
    }

    public class MetadataCaptureFrontend: FrontEndBase
    {
        public IEnumerable<Field> Fields { get; set; }
    }
}
