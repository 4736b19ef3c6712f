/*
 * Base class for connector-backed fields. ConnectorSource and Settings are virtual so that
 * subclasses can override them, while the two lists of shown names are not.
 */
using System;

namespace PriraTor.WebApps.Administration.Fields.Integration
{
    public abstract class IntegrationField : Field
    {
        public virtual Guid? ConnectorSource { get; set; }
        
        public virtual SavedSetting[] Settings { get; set; }
        
        public string[] RestrictFields { get; set; }
        
        public string[] DefaultShown { get; set; }
    }
}
