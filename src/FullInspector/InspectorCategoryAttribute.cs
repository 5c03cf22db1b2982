/*
 * Attribute that places a field, property or method in a named inspector category; one member may
 * carry several.
 */
using System;

namespace FullInspector {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = true)]
    public sealed class InspectorCategoryAttribute : Attribute {
        public string Category;

        public InspectorCategoryAttribute(string category) {
            Category = category;
        }
    }
}
