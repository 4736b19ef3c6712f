/*
 * Snapshot of a SharePoint list's id, title, description and root folder name, copied once at
 * construction; Version is always 1.
 */
using System;
using Microsoft.SharePoint.Client;

namespace PriraTor.Connectors.SharePointOnline.Client
{
    public class SpList
    {
        public SpList(List listNode)
        {
            Id = listNode.Id;
            Title = listNode.Title;
            Description = listNode.Description;
            Version = 1;

            // Reads RootFolder.Name, so the root folder must already be loaded by the client
            // context.
            RootFolder = listNode.RootFolder.Name;
        }

        public Guid Id { get; private set; }
        public string Title { get; private set; }
        public string Description { get; private set; }
        public int Version { get; private set; }
        public string RootFolder { get; private set; }

        public override string ToString()
        {
            return "List: " + Title;
        }
    }
}
