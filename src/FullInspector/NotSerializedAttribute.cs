/*
 * Marker attribute without data, allowed only on fields and properties.
 */
using System;

namespace FullInspector {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class NotSerializedAttribute : Attribute {
    }
}
