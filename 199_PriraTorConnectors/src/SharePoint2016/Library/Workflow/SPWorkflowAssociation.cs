/*
 * Copies the name, ID and any loaded optional fields of a client object model workflow association
 * into plain read-only properties.
 */
using System;

using Microsoft.SharePoint.Client;
using Microsoft.SharePoint.Client.Workflow;

namespace PriraTor.Connectors.SharePoint2016.Library.Workflow
{
    public class SPWorkflowAssociation
    {
        public SPWorkflowAssociation(WorkflowAssociation workflow_association)
        {
            // Name and Id are read without a check, so they must already be loaded on the client
            // object.
            this.Name = workflow_association.Name;
            this.Id = workflow_association.Id;
            // Properties that were not loaded are skipped, which leaves Description and
            // AssociationData null and BaseId as Guid.Empty.
            if (workflow_association.IsPropertyAvailable("Description"))
                this.Description = workflow_association.Description;
            if (workflow_association.IsPropertyAvailable("BaseId"))
                this.BaseId = workflow_association.BaseId;
            if (workflow_association.IsPropertyAvailable("AssociationData"))
                this.AssociationData = workflow_association.AssociationData;
        }

        public String Name { get; private set; }
        public String Description { get; private set; }
        public Guid Id { get; private set; }
        public Guid BaseId { get; private set; }
        public String AssociationData { get; private set; }
    }
}
