/*
 * Obsolete marker for fields and properties whose warning points to InspectorNullable instead.
 */
using System;

namespace FullInspector {
    [Obsolete("Please use [InspectorNullable] instead of [InspectorNotDefaultConstructed]")]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorNotDefaultConstructedAttribute : Attribute {
    }
}
