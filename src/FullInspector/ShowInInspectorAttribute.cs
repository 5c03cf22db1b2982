/*
 * Data-free marker attribute that AttributeUsage limits to fields and properties.
 */
using System;

namespace FullInspector {
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ShowInInspectorAttribute : Attribute {
    }
}
