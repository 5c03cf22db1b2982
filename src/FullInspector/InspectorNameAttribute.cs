/*
 * Attribute that carries a display name for a field, property or method, set through its
 * constructor.
 */
using System;

namespace FullInspector {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorNameAttribute : Attribute {
        public string DisplayName;

        public InspectorNameAttribute(string displayName) {
            DisplayName = displayName;
        }
    }
}
