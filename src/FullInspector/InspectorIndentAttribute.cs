/*
 * Attribute on fields and properties whose Order, 100 by default, is exposed through
 * IInspectorAttributeOrder to rank it among other attributes.
 */
using System;

namespace FullInspector {
    /// <summary>
    /// Indents the following properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InspectorIndentAttribute : Attribute, IInspectorAttributeOrder {
        public double Order = 100;

        double IInspectorAttributeOrder.Order {
            get { return Order; }
        }
    }
}
