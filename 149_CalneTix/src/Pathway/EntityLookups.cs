/*
 * Provides a fixed, read-only catalogue of Pathway lookups. Each entry records a display name, a
 * module code, an entity name and a primary-key name. The static constructor builds all 15 entries
 * once and assigns each to its named property inside the list initializer, so Items and the named
 * properties share the same instances. Some entries repeat another's entity and key and differ
 * only in name and module code. Licensing matches Applications, and Water Billing and Debtors both
 * match Assessments.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CalneTix.Pathway
{
    /// <summary>
    /// An immutable description of one lookup. The getter-only properties are set only by the
    /// public constructor, and the private parameterless constructor leaves all four of them null.
    /// </summary>
    public class EntityLookupDetails
    {
        private EntityLookupDetails()
        { }

        /// <summary>
        /// Arguments are mapped by position: code goes to ModuleId, entity to EntityName and tpk to
        /// PrimaryKeyName. For example, Parcels gets ModuleId "LPA", EntityName "LPAPARC" and
        /// PrimaryKeyName "TPKLPAPARC".
        /// </summary>
        public EntityLookupDetails(string name, string code, string entity, string tpk)
        {
            Name = name;
            ModuleId = code;
            EntityName = entity;
            PrimaryKeyName = tpk;
        }

        public string Name { get; }

        public string ModuleId { get; }

        public string EntityName { get; }

        public string PrimaryKeyName { get; }
    }


    public static class EntityLookups
    {
        static EntityLookups()
        {
            // Each parenthesised assignment evaluates to the instance it stores, and that instance
            // becomes the list element. Items therefore follows this order. ModuleId is not
            // unique: "LPA" appears three times, for Properties, Street/Suburbs and Parcels.
            Items = new List<EntityLookupDetails>()
            {
                (NamesAndAddresses = new EntityLookupDetails("Names and Addresses", "CNA", "CNAIDTY", "TPKCNAIDTY")),
                (AnimalControl = new EntityLookupDetails("Animal Control", "LAN", "LANANML", "TPKLANANML")),
                (Applications = new EntityLookupDetails("Applications", "LAP", "LAPAPPL", "TPKLAPAPPL")),
                (Licensing = new EntityLookupDetails("Licensing", "LLC", "LAPAPPL", "TPKLAPAPPL")),
                (Properties = new EntityLookupDetails("Properties", "LPA", "LPAPROP", "TPKLPAPROP")),
                (StreetsAndSuburbs = new EntityLookupDetails("Street/Suburbs", "LPA", "LPASTSB", "TPKLPASTSB")),
                (Parcels = new EntityLookupDetails("Parcels", "LPA", "LPAPARC", "TPKLPAPARC")),
                (Assessments = new EntityLookupDetails("Assessments", "LRA", "LRAASSM", "TPKLRAASSM")),
                (WaterBilling = new EntityLookupDetails("Water Billing", "LWB", "LRAASSM", "TPKLRAASSM")),
                (Debtors = new EntityLookupDetails("Debtors", "LDR", "LRAASSM", "TPKLRAASSM")),
                (CustomerRequests = new EntityLookupDetails("Customer Requests", "ACR", "ACRREQU", "TPKACRREQU")),
                (Bookings = new EntityLookupDetails("Bookings", "ABK", "ABKRQHD", "TPKABKRQHD")),
                (Infringements = new EntityLookupDetails("Infringements", "LIF", "LIFINFR", "TPKLIFINFR")),
                (Inspections = new EntityLookupDetails("Inspections", "LIN", "LININSP", "TPKLININSP")),
                (Registers = new EntityLookupDetails("Registers", "CRG", "CRGNTRY", "TPKCRGNTRY"))
            }.AsReadOnly();
        }

        /// <summary>
        /// AsReadOnly stops callers from adding, removing or replacing entries, and the entries
        /// themselves cannot be changed.
        /// </summary>
        public static ReadOnlyCollection<EntityLookupDetails> Items { get; }

        public static EntityLookupDetails NamesAndAddresses { get; }

        public static EntityLookupDetails AnimalControl { get; }

        public static EntityLookupDetails Applications { get; }

        public static EntityLookupDetails Licensing { get; }

        public static EntityLookupDetails Properties { get; }

        public static EntityLookupDetails StreetsAndSuburbs { get; }

        public static EntityLookupDetails Parcels { get; }

        public static EntityLookupDetails Assessments { get; }

        public static EntityLookupDetails WaterBilling { get; }

        public static EntityLookupDetails Debtors { get; }

        public static EntityLookupDetails CustomerRequests { get; }

        public static EntityLookupDetails Bookings { get; }

        public static EntityLookupDetails Infringements { get; }

        public static EntityLookupDetails Inspections { get; }

        public static EntityLookupDetails Registers { get; }
    }
}
