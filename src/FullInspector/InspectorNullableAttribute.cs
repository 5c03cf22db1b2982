/*
 * Marker attribute with no data, for fields and properties only.
 */
using System;

namespace FullInspector {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorNullableAttribute : Attribute {
    }
}
