/*
 * Attribute that holds tooltip text for a field, property or method, assigned by its single
 * constructor.
 */
using System;

namespace FullInspector {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorTooltipAttribute : Attribute {
        public string Tooltip;

        public InspectorTooltipAttribute(string tooltip) {
            Tooltip = tooltip;
        }
    }
}
