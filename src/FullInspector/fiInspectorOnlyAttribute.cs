using System;
using UnityEngine;

namespace FullInspector {
    /// <summary>
    /// The fiInspectorOnly attribute specifies that the given type can only be serialized in the inspector.
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct | AttributeTargets.Class | AttributeTargets.Field)]
    public sealed class fiInspectorOnlyAttribute : PropertyAttribute {
    }
}
