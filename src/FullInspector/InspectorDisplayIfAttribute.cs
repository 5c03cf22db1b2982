using System;

namespace FullInspector {
    /// <summary>
    /// Obsolete. It takes the same member name as InspectorShowIf, but unlike InspectorShowIf it
    /// cannot be placed on methods.
    /// </summary>
    [Obsolete("Please use InspectorShowIfAttribute instead")]
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class InspectorDisplayIfAttribute : Attribute {
        /// <summary>
        /// Name of the public or private method with bool return type which defines if the member
        /// should be displayed or not. It must not have arguments.
        /// </summary>
        public string ConditionalMemberName;

        public InspectorDisplayIfAttribute(string conditionalMemberName) {
            ConditionalMemberName = conditionalMemberName;
        }
    }
}
