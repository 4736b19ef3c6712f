using System;
using System.Collections.Generic;

using PriraTor.Connectors.SharePoint.Library;

using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePoint2016.Library
{
    /// 
    /// This class represents a single SharePoint list which can be browsed.
    /// 
    public class SPList
    {
        /// 
        /// Initialize a new instance of the SPList class.
        /// 
        /// The List that describes this SharePoint list.
        public SPList(Microsoft.SharePoint.Client.List list_node)
        {
            // RootFolder must already be loaded on the client object, or reading it throws.
            this.Id = list_node.Id;
            this.Title = list_node.Title;
            this.Description = list_node.Description;
            // Version is always set to 1 here, not read from the list.
            this.Version = 1;
            this.RootFolder = list_node.RootFolder.Name;
        }

        public Guid Id { get; private set; }

        public String Title { get; private set; }

        public String Description { get; private set; }

        public Int32 Version { get; private set; }

        public String RootFolder { get; private set; }

        /// 
        /// Override ToString to return the title of the list for display purposes.
        /// 
        /// 
        public override string ToString()
        {
            return "List: " + this.Title;
        }
    }
}
