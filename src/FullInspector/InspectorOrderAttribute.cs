using System;
using System.Reflection;
using FullSerializer.Internal;

namespace FullInspector {
    /// <summary>
    /// InspectorOrderAttribute allows you to change the order that fields are displayed in the
    /// inspector. The order uses a double, allowing you to very easily insert a field at any
    /// position in the inspector simply by selecting a number that is in-between two other
    /// attributes.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class InspectorOrderAttribute : Attribute {
        public double Order;

        public InspectorOrderAttribute(double order) {
            Order = order;
        }

        public static double GetInspectorOrder(MemberInfo memberInfo) {
            var attr = fsPortableReflection.GetAttribute<InspectorOrderAttribute>(memberInfo);
            if (attr != null) {
                return attr.Order;
            }
            // Unmarked members get double.MaxValue, so they sort after marked ones. Fields at 1
            // and 2 plus an unmarked field show as 1, 2, then the unmarked field.
            return double.MaxValue;
        }
    }
}
