using System;

namespace FullInspector {
    /// <summary>
    /// Also allowed on methods, unlike InspectorDisplayIf. The name is not checked when the
    /// attribute is built.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorShowIfAttribute : Attribute {
        /// <summary>
        /// Name of the public or private method with bool return type, which defines if the
        /// member should be
        /// displayed or not. It must not have arguments.
        /// </summary>
        public string ConditionalMemberName;

        public InspectorShowIfAttribute(string conditionalMemberName) {
            ConditionalMemberName = conditionalMemberName;
        }
    }
}
