using System;

namespace FullInspector {
    /// <summary>
    /// Marks a collection as collapsed by default.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorCollapsedFoldoutAttribute : Attribute {
    }
}
