/*
 * Holds a list of named key and value placeholders; the list starts empty, so it is non-null
 * unless a caller sets it to null.
 */
using System;
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Infrastructure.Models.GlobalPlaceholders
{
    public class GlobalPlaceholder
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class GlobalPlaceholderConfiguration
    {
        public List<GlobalPlaceholder> GlobalPlaceholders { get; set; } = new List<GlobalPlaceholder>();
    }
}
