/*
 * Copies the name and id of a workflow association, plus its description, base id and association
 * data when those properties were loaded; properties that were not loaded stay null or Guid.Empty.
 */
using System;
using Microsoft.SharePoint.Client.Workflow;

namespace PriraTor.Connectors.SharePointOnline.Client
{
    public class SpWorkflowAssociation
    {
        public SpWorkflowAssociation(WorkflowAssociation workflowAssociation)
        {
            Name = workflowAssociation.Name;
            Id = workflowAssociation.Id;

            // IsPropertyAvailable guards each read, because reading a property the client context
            // has not loaded throws.
            if (workflowAssociation.IsPropertyAvailable("Description"))
            {
                Description = workflowAssociation.Description;
            }

            if (workflowAssociation.IsPropertyAvailable("BaseId"))
            {
                BaseId = workflowAssociation.BaseId;
            }

            if (workflowAssociation.IsPropertyAvailable("AssociationData"))
            {
                AssociationData = workflowAssociation.AssociationData;
            }
        }

        public string Name { get; private set; }
        public string Description { get; private set; }
        public Guid Id { get; private set; }
        public Guid BaseId { get; private set; }
        public string AssociationData { get; private set; }
    }
}
