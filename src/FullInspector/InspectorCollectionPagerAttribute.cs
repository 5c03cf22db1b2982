using System;

namespace FullInspector {
    /// <summary>
    /// How a collection is paged in the inspector; AlwaysHide shows it without pages.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorCollectionPagerAttribute : Attribute {
        public bool AlwaysHide;
    }
}
