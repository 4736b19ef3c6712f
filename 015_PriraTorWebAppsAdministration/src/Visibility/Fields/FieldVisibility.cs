/*
 * Defines the base of field visibility rules: a fixed TypeId per subclass, a fresh Guid per
 * instance, and separate actions and skip flags for success and failure. XmlInclude lists the
 * query and comparison subclasses so they can be serialized through the base.
 */
using System;
using System.Xml.Serialization;

namespace PriraTor.WebApps.Administration.Visibility.Fields
{
    [XmlInclude(typeof(QueryFieldVisibility))]
    [XmlInclude(typeof(ComparisonFieldVisibility))]
    public abstract class FieldVisibility
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public abstract string TypeId { get; }

        public string Name { get; set; }
        public bool Enabled { get; set; }

        public FieldVisiblityAction SuccessfulAction { get; set; }

        public bool SkipIfSuccessful { get; set; }

        public FieldVisiblityAction FailureAction { get; set; }
        public bool SkipIfFailure { get; set; }
        public bool AdvancedMode { get; set; } = false;
    }
}
