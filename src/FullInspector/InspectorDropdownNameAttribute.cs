using System;

namespace FullInspector {
    /// <summary>
    /// When the member would be shown as an inheritance option in the collection dropdown, it
    /// instead shows the display name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class InspectorDropdownNameAttribute : Attribute {
        public string DisplayName;

        /// <summary>
        /// Stored as given, with no check for null or empty.
        /// </summary>
        public InspectorDropdownNameAttribute(string displayName) {
            DisplayName = displayName;
        }
    }
}
